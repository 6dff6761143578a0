/*
 * Controls a legion enemy that, on acquiring enemies, casts W at its own position. If an enemy
 * player is found, it attacks that player and aims Q at a barrage target. FindBestBarrageTarget
 * picks the slowest nearby enemy and prefers an avatar, and the routine aims ahead of that target
 * when it moves roughly the way it faces.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof (CharacterSkill))]
public class LegionAI : EnemyAI
{
	private CharacterSkill skills;
	
	public override IEnumerator AwakeRoutine ()
	{
		skills = (CharacterSkill)GetComponent(typeof(CharacterSkill));
		yield break;
	}

	public override IEnumerator EnemyAcquisitionRoutine (Array enemies)
	{
		GameObject closestEnemy = FindClosestEnemyPlayer(enemies);
		skills.AIExecuteSkill(SkillSet.W, transform.position, null);
		if (closestEnemy)
		{
			StartCoroutine(status.CommandAttackTarget(closestEnemy));
			GameObject bestTarget = FindBestBarrageTarget(enemies);
			var position = new Vector2(transform.position.x, transform.position.z);
			var targetPoint = new Vector2(bestTarget.transform.position.x, bestTarget.transform.position.z);
			// This range check measures only the horizontal plane, out to 15 units.
			if ((position - targetPoint).sqrMagnitude < Mathf.Pow(15.0f, 2))
			{
				if (bestTarget.GetComponent(typeof(CharacterMover)) != null)
				{
					var enemyVelocity = new Vector2(((CharacterMover) bestTarget.GetComponent(typeof(CharacterMover))).velocity.x, ((CharacterMover) bestTarget.GetComponent(typeof(CharacterMover))).velocity.z);
					var enemyLook = new Vector2(bestTarget.transform.TransformDirection(Vector3.forward).x, bestTarget.transform.TransformDirection(Vector3.forward).z);
					var enemyVect = targetPoint - position;
					// The aim leads the target only when its velocity is within 30 degrees of its
					// facing; for example, velocity (2, 0) in the facing direction moves the point
					// 6 units ahead.
					if (Vector2.Angle(enemyVelocity, enemyLook) < 30)
					{
						targetPoint += 3 * enemyVelocity;
					}
				}
				yield return null;
				skills.AIExecuteSkill(SkillSet.Q, new Vector3(targetPoint.x, 0, targetPoint.y), null);
			}
			else
			{
				StartCoroutine(status.CommandAttackTarget(closestEnemy));
			}
		}
	}

	/// <summary>
	/// Among enemies within 15 units that have a CharacterMover, keeps the one with the lowest
	/// squared speed, which it stores truncated to an int. Falls back to enemies[0] when no enemy
	/// qualifies.
	/// </summary>
	public virtual GameObject FindBestBarrageTarget(Array enemies)
	{
		var velocity = 9999;
		var target = (GameObject)enemies[0];
		GameObject avatarTarget = null;
		for (var i = 0; i < enemies.length; i++)
		{
			var pTarget = (GameObject)enemies[i];
			if ((transform.position - pTarget.transform.position).sqrMagnitude < Mathf.Pow(15.0f, 2))
			{
				if (pTarget.GetComponent(typeof(CharacterMover)) != null)
				{
					if (((CharacterMover) pTarget.GetComponent(typeof(CharacterMover))).velocity.sqrMagnitude < velocity)
					{
						velocity = (int)((CharacterMover) pTarget.GetComponent(typeof(CharacterMover))).velocity.sqrMagnitude;
						target = pTarget;
						if (pTarget.GetComponent(typeof(CharacterStatus)) && ((CharacterStatus) pTarget.GetComponent(typeof(CharacterStatus))).isAvatar)
						{
							// This is set only when an avatar is the slowest enemy so far, and it
							// is returned instead of the final slowest enemy.
							avatarTarget = pTarget;
						}
					}
				}
			}
		}
		return avatarTarget ? avatarTarget : target;
	}
}
