/*
 * Drives a spider enemy that, on acquiring enemies, casts Q at the point where the most enemies
 * stand within one cloud diameter of each other, then casts W on the closest enemy and attacks it
 * one frame later. GetBestTarget links each pair of enemies closer than cloud_diameter and passes
 * that graph to MaxClique, then averages the positions of the largest mutually close group into
 * one point.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof (CharacterSkill))]
public class GreenSpiderAI : EnemyAI
{
	private CharacterSkill skills;
	/// <summary>
	/// Two enemies count as fitting in one Q cloud only if they are closer than this distance,
	/// which AwakeRoutine sets to 10.
	/// </summary>
	private float cloud_diameter;

	public override IEnumerator AwakeRoutine ()
	{
		skills = (CharacterSkill)GetComponent(typeof(CharacterSkill));
		cloud_diameter = 10.0f;
		yield break;
	}

	public override IEnumerator EnemyAcquisitionRoutine (Array enemies)
	{
		// With no enemies, the Q point stays at the world origin.
		var skillTargetLoc = new Vector3(0, 0, 0);
		if (enemies.length == 1) {
			var enemy = (GameObject) enemies[0];
			skillTargetLoc = enemy.transform.position;
		} else if (enemies.length > 1) {
			skillTargetLoc = GetBestTarget(enemies);
		}
		skills.AIExecuteSkill(SkillSet.Q, skillTargetLoc, gameObject);
		var enemyTarget = FindClosestEnemy(enemies);
		skills.AIExecuteSkill(SkillSet.W, enemyTarget.transform.position, enemyTarget);
		yield return null;
		StartCoroutine(status.CommandAttackTarget(enemyTarget));
	}

	public virtual Vector3 GetBestTarget(Array enemies)
	{
		var cliqueMap = new bool[enemies.length, enemies.length];
		var candidates = new Array();
		for (var i = 0; i < enemies.length; i++) {
			candidates.push(i);
			var enemy1 = (GameObject)enemies[i];
			for (var j = i+1; j < enemies.length; j++) {
				var enemy2 = (GameObject)enemies[j];
				if (Vector3.Distance(enemy1.transform.position, enemy2.transform.position) < cloud_diameter) {
					// The matrix is symmetric and its diagonal keeps the default false, so
					// MaxClique never counts an enemy as its own neighbour.
					cliqueMap[i, j] = cliqueMap[j, i] = true;
				} else {
					cliqueMap[i, j] = cliqueMap[j, i] = false;
				}
			}
		}
		var clique = MaxClique(cliqueMap, new Array(), candidates);
		var count = 0;
		var position = new Vector3(0, 0, 0);
		foreach (int i in clique) {
			var enemy = (GameObject)enemies[i];
			position += enemy.transform.position;
			count++;
		}
		// Example: enemies at x = 0, 4, 8 and 30 give the clique {0, 1, 2}, so Q lands at x = 4.
		return position / count;
	}

	/// <summary>
	/// This is a branch-and-bound search over the candidates, taken from the end. Each one is
	/// pushed onto the shared clique, the candidates are narrowed to its neighbours, and the search
	/// recurses before both arrays are popped. It stops once clique plus candidates can no longer
	/// beat the best group, and it empties the candidates array it is given.
	/// </summary>
	public virtual Array MaxClique(bool[,] adjacency, Array clique,
	                                Array candidates)
	{
		var clique_max = new Array(clique);
		for (var i = candidates.length - 1; i >= 0; i--) {
			if (clique.length + candidates.length <= clique_max.length) {
				break;
			}
			var k = (int)candidates[i];
			clique.push(k);
			var cand = new Array();
			foreach (int j in candidates) {
				if (adjacency[k, j]) {
					cand.push(j);
				}
			}
			if (cand.length == 0 && clique.length > clique_max.length) {
				clique_max = new Array(clique);
			}
			if (cand.length > 0) {
				var max = MaxClique(adjacency, clique, cand);
				if (max.length > clique_max.length) {
					clique_max = new Array(max);
				}
			}
			clique.pop();
			candidates.pop();
		}
		return clique_max;
	}
}
