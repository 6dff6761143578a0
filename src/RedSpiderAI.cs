/*
 * Controls a red spider enemy. Once it sees a player-controlled enemy, it targets the living
 * avatar with the least health plus shields, fires Q toward it and calls in more meteors the lower
 * its own health falls. One frame later it attacks the closest enemy.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof (CharacterSkill))]
public class RedSpiderAI : EnemyAI
{
	public EffectLaunchBullet meteor1;
	public EffectLaunchBullet meteor2;
	public EffectLaunchBullet meteor3;
	private CharacterSkill skills;

	public override IEnumerator AwakeRoutine ()
	{
		skills = (CharacterSkill)GetComponent(typeof(CharacterSkill));
		yield break;
	}

	public override IEnumerator EnemyAcquisitionRoutine (Array enemies)
	{
		GameObject target = null;
		foreach (var _enemy in enemies) {
			var enemy = (GameObject)_enemy;
			if (enemy.GetComponent(typeof(CharacterInput))) {
				status.maxLevel = 0;
				// Only avatars whose health plus shields is below 10000 can be chosen, and the
				// search runs again for each enemy that has CharacterInput.
				var health = 10000;
				target = null;
				foreach (GameObject playerObject in LevelManager.levelManager.GetAllAliveAvatars()) {
					if(playerObject) {
						var playerStatus = (CharacterStatus)playerObject.GetComponent(typeof(CharacterStatus));
						if (playerStatus && (playerStatus.health + playerStatus.shields < health)) {
							health = (int)(playerStatus.health + playerStatus.shields);
							target = playerObject;
						}
					}
				}
			}
		}
		if (target != null && skills.ActiveSkillAvailable(0)) {
			var targetPoint = target.transform.position - transform.position;
			targetPoint.y = 0;
			// Aims at a ground point 100 units out along the flattened direction to the target.
			targetPoint = transform.position + 100 * targetPoint.normalized;
			targetPoint.y = 0;
			skills.AIExecuteSkill(SkillSet.Q, targetPoint, null);
			// Example: at 40% of max health, meteor1 fires, then meteor2 fires 0.5 seconds later;
			// below 30%, meteor3 follows after another 0.5 seconds.
			if (status.health < 0.6f * status.maxHealth) {
				StartCoroutine(meteor1.Activate(target.transform.position, null, gameObject, 0));
				if (status.health < 0.45f * status.maxHealth) {
					yield return new WaitForSeconds(0.5f);
					StartCoroutine(meteor2.Activate(target.transform.position, null, gameObject, 0));
					if (status.health < 0.3f * status.maxHealth) {
						yield return new WaitForSeconds(0.5f);
						StartCoroutine(meteor3.Activate(target.transform.position, null, gameObject, 0));
					}
				}
			}
		}
		yield return null;
		StartCoroutine(status.CommandAttackTarget(FindClosestEnemy(enemies)));
	}
}
