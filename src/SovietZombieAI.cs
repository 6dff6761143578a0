/*
 * Controls a zombie enemy that attacks the closest enemy, casts Q at whoever attacks it and casts
 * W on itself while its health is below 40%.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof (CharacterSkill))]
public class SovietZombieAI : EnemyAI
{
	private CharacterSkill skills;

	public override IEnumerator AwakeRoutine ()
	{
		skills = (CharacterSkill)GetComponent(typeof(CharacterSkill));
		// Waits frame by frame for a weapon, because the stalk distance is set 2 units inside the
		// weapon's range.
		while (!status.GetWeapon()) {
			yield return null;
		}
		stalkDistance = status.GetWeapon().range - 2;
		stalkMinDistance = 8.0f;
	}

	public override void UpdateRoutine()
	{
		if (status.health < 0.4f * status.maxHealth) {
			skills.AIExecuteSkill(SkillSet.W, transform.position, gameObject);
		}
	}
	
	public override IEnumerator EnemyAcquisitionRoutine (Array enemies)
	{
		StartCoroutine(status.CommandAttackTarget(FindClosestEnemy(enemies)));
		yield break;
	}
	
	public override void AIUnderAttack (GameObject attacker)
	{
		skills.AIExecuteSkill(SkillSet.Q, attacker.transform.position, null);
	}
}
