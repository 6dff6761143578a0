using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent(typeof(CharacterSkill))]
public class LeapingZombieAI : EnemyAI{

	private CharacterSkill skills;

	public override IEnumerator AwakeRoutine(){
		skills = GetComponent(typeof(CharacterSkill)) as CharacterSkill;
		// Not an iterator, so it runs fully when called and returns an empty enumerator.
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override IEnumerator EnemyAcquisitionRoutine(Array enemies){
		GameObject priorityTarget = null;
		//Look for those that the zombie detects.
		foreach (object _enemy in enemies){
			GameObject enemy = _enemy as GameObject; //Typecasting.
			// The search covers all alive avatars, not just the detected ones. It is repeated once
			// for each player-controlled enemy and gives the same result each time.
			if (enemy.GetComponent(typeof(CharacterInput))){//If the character is controlled by a player input...
				status.maxLevel = 0;
				//Check which char has lowest health.
				int lowestHealth = 1000000;
				priorityTarget = null;
				GameObject _char;
				
				foreach (object __char in LevelManager.levelManager.GetAllAliveAvatars()){
					if (!(__char as Object))
						continue;
					_char = __char as GameObject;
					CharacterStatus charStatus = _char.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
					if (charStatus && (!(charStatus.health + charStatus.shields >= lowestHealth))){
						// Truncated to int. At 45.7 the stored 45 beats a later 45.2.
						lowestHealth = (int)(charStatus.health + charStatus.shields);
						priorityTarget = __char as GameObject;
					}
				}
		       
			}
		}
		//Then look for the char of the lowest health and go after it.
		if (priorityTarget)
			StartCoroutine(status.CommandAttackTarget(priorityTarget));
		else
			StartCoroutine(status.CommandAttackTarget(FindClosestEnemy(enemies)));
		
		// Skill Q is used only on the lowest-health avatar, never on the closest-enemy fallback.
		if (priorityTarget && skills)
			skills.AIExecuteSkill(SkillSet.Q, priorityTarget.transform.position, priorityTarget);
		return UnityRuntimeServices.EmptyEnumerator;
	}	
	
}
