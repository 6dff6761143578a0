// Aims this character's health-locked skills at the densest group of enemies, then attacks the
// closest one. EnemyAcquisitionRoutine sends two or more enemies to GetBestTarget, which links
// enemies that stand close together and calls the recursive MaxClique search. The search returns
// the largest group in which every pair is linked, and the skills are aimed at that group's
// average position. The routine then waits one frame before issuing the attack.
[System.Serializable]
#pragma warning disable 168, 219
[UnityEngine.RequireComponent(typeof(CharacterSkill))]
public class AmaterasuAI : EnemyAI
{
    private CharacterSkill skills;
    private float cloud_diameter;
    public override System.Collections.IEnumerator AwakeRoutine()
    {
        skills = (CharacterSkill)GetComponent(typeof(CharacterSkill));
        // Two enemies count as linked when their centres are less than 10 units apart, so every
        // pair in the returned group is within that distance.
        cloud_diameter = 10.0f;
        yield break;
    }
    public override System.Collections.IEnumerator EnemyAcquisitionRoutine(UnityScript.Lang.Array enemies)
    {
        // With no enemies the skill location stays at the world origin, and with one enemy it is
        // that enemy's position.
        UnityEngine.Vector3 skillTargetLoc = new UnityEngine.Vector3(0, 0, 0);
        if (enemies.length == 1)
        {
            UnityEngine.GameObject enemy = (UnityEngine.GameObject)enemies[0];
            skillTargetLoc = enemy.transform.position;
        }
        else if (enemies.length > 1)
        {
            skillTargetLoc = GetBestTarget(enemies);
        }
        AttemptLockedSkills(skillTargetLoc, null);
        yield return null;
        StartCoroutine_Auto(status.CommandAttackTarget(FindClosestEnemy(enemies)));
    }
    public virtual UnityEngine.Vector3 GetBestTarget(UnityScript.Lang.Array enemies)
    {
        // Diagonal entries are never set, so an enemy is never linked to itself, and MaxClique
        // relies on this to keep the chosen node out of its next candidates.
        bool[,] adjacency = new bool[enemies.length, enemies.length];
        UnityScript.Lang.Array candidates = new UnityScript.Lang.Array();
        for (int i = 0; i < enemies.length; ++i)
        {
            candidates.push(i);
            UnityEngine.GameObject enemy_i = (UnityEngine.GameObject)enemies[i];
            for (int j = i + 1; j < enemies.length; ++j)
            {
                UnityEngine.GameObject enemy_j = (UnityEngine.GameObject)enemies[j];
                adjacency[i, j] = adjacency[j, i] = UnityEngine.Vector3.Distance(enemy_i.transform.position, enemy_j.transform.position) < cloud_diameter;
            }
        }
        UnityScript.Lang.Array cliquee = MaxClique(adjacency, new UnityScript.Lang.Array(), candidates);
        int count = 0;
        UnityEngine.Vector3 centroid = new UnityEngine.Vector3(0, 0, 0);
        foreach (int i in cliquee)
        {
            UnityEngine.GameObject enemy = (UnityEngine.GameObject)enemies[i];
            centroid += enemy.transform.position;
            count++;
        }
        return centroid / count;
    }
    public virtual UnityScript.Lang.Array MaxClique(bool[,] adjacency, UnityScript.Lang.Array clique, UnityScript.Lang.Array candidates)
    {
        // Nodes are tried from the end of candidates. Each is pushed onto the shared clique, and
        // its linked candidates become the next level's input. A branch is abandoned once the
        // clique plus all remaining candidates cannot beat the best found.
        UnityScript.Lang.Array best_clique = new UnityScript.Lang.Array(clique);
        for (int j = candidates.length - 1; j >= 0; j--)
        {
            if (clique.length + candidates.length <= best_clique.length)
            {
                return best_clique;
            }
            int onode = (int)candidates[j];
            clique.push(onode);
            UnityScript.Lang.Array _new_candidates = new UnityScript.Lang.Array();
            foreach (int candidate in candidates)
            {
                if (adjacency[onode, candidate])
                {
                    _new_candidates.push(candidate);
                }
            }
            if (_new_candidates.length == 0 && clique.length > best_clique.length)
            {
                best_clique = new UnityScript.Lang.Array(clique);
            }
            if (_new_candidates.length > 0)
            {
                UnityScript.Lang.Array new_clique = MaxClique(adjacency, clique, _new_candidates);
                if (new_clique.length > best_clique.length)
                    best_clique = new UnityScript.Lang.Array(new_clique);
            }
            // The pops restore the caller's clique and remove candidates[j], which is always the
            // last element. Example: with links 0-1 and 1-2, node 2 yields [2,1], then at node 1
            // the bound check 0+2 <= 2 returns [2,1].
            clique.pop();
            candidates.pop();
        }
        return best_clique;
    }
    public override void Main()
	{
	}
}
