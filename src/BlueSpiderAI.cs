// Makes this enemy aim its Q skill at the farthest enemy that has a CharacterInput component,
// after trying its locked skills on itself. It then waits one frame and attacks the closest enemy.
[System.Serializable]
#pragma warning disable 168, 219
[UnityEngine.RequireComponent(typeof(CharacterSkill))]
public class BlueSpiderAI : EnemyAI
{
    private CharacterSkill skills;
    public override System.Collections.IEnumerator AwakeRoutine()
    {
        skills = (CharacterSkill)GetComponent(typeof(CharacterSkill));
        yield break;
    }
    public override System.Collections.IEnumerator EnemyAcquisitionRoutine(UnityScript.Lang.Array enemies)
    {
        UnityEngine.GameObject furthestEnemy = null;
        int distance = 0;
        foreach (object _enemy in enemies)
        {
            UnityEngine.GameObject enemy = (UnityEngine.GameObject)_enemy;
            if (enemy.GetComponent(typeof(CharacterInput)))
            {
                // Finding any such enemy sets maxLevel to 0, so EnemyAI.LevelUpRoutine's level <
                // maxLevel check cannot pass for a non-negative level.
                status.maxLevel = 0;
                // Distances are compared as squared magnitudes, so the largest one marks the
                // farthest enemy.
                if ((enemy.transform.position - transform.position).sqrMagnitude > distance)
                {
                    distance = (int)(enemy.transform.position - transform.position).sqrMagnitude;
                    furthestEnemy = enemy;
                }
            }
        }
        // Locked skills are aimed at this character's own position, with itself as the target.
        AttemptLockedSkills(this.transform.position, this.gameObject);
        if (furthestEnemy)
            skills.AIExecuteSkill(SkillSet.Q, gameObject.transform.position, furthestEnemy);
        yield return null;
        StartCoroutine_Auto(status.CommandAttackTarget(FindClosestEnemy(enemies)));
    }
    public override void Main()
	{
	}
}
