/*
 * Healer-style flies pick the ally missing the most health and cast skill Q on it, falling back to
 * attacking the nearest attackable avatar.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent (typeof (CharacterSkill))]
public class RedFliesAI : EnemyAI{
   
	private CharacterSkill skills;

	public override IEnumerator AwakeRoutine(){
		skills = GetComponent(typeof(CharacterSkill)) as CharacterSkill;
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override Array SearchRoutine(){
		searchTimer = Time.time + searchPeriod + Random.Range(-0.2f, 0.2f);
		// Queries with friendMask and keeps only trigger colliders that pass
		// AllowedToAttackTarget; the result is passed to EnemyAcquisitionRoutine as the friends
		// list. The next search is set searchPeriod plus up to 0.2 s either way from now.
		Collider[] colliders = Physics.OverlapSphere(transform.position, status.attackAcquireRange, friendMask.value);
		Array enemies = new Array();
		foreach (Collider collider in colliders){
			if (collider.isTrigger && status.AllowedToAttackTarget(collider.gameObject)){
				enemies.Add(collider.gameObject);
			}
		}
		return enemies;
	}
	
	public override IEnumerator EnemyAcquisitionRoutine(Array friends){
		//Look for those that the flies detect.
		int highestMissingHealth = 0;
		GameObject priorityTarget = null;
		foreach (object _char in friends){
			GameObject friend = _char as GameObject; //Typecasting.
			//Check which char is missing the most health.
			CharacterStatus charStatus = friend.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
			// Only a strictly larger deficit replaces the best, starting from 0, so full-health
			// friends are never chosen and ties keep the first found; e.g. 100/70 (30) then 100/60
			// (40) picks the second.
			if (charStatus && (!((charStatus.maxHealth - charStatus.health) <= highestMissingHealth))){
				highestMissingHealth = (int)(charStatus.maxHealth - charStatus.health);
				priorityTarget = friend;
			}
		}
		//Then use the skill on the char missing the most health, otherwise attack the closest avatar.
		if (priorityTarget && skills && (!skills.SkillOnCooldown(SkillSet.Q))){
			Debug.Log(priorityTarget);
			skills.AIExecuteSkill(SkillSet.Q, priorityTarget.transform.position, priorityTarget);
		}
		else
			StartCoroutine(status.CommandAttackTarget(LevelManager.levelManager.FindClosestAttackableAvatar(gameObject)));
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
}
