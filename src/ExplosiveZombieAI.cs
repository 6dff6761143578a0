using UnityEngine;
using System.Collections;

//The ExplosiveZombieAI class overrides and adds functionality to the base EnemyAI class, specifying behaviour of the explosive zombie prefab.
[System.Serializable]
public class ExplosiveZombieAI : EnemyAI{
   
	public AnimationClip[] walkAnimations;
	private CharacterSkill skills;  //Reference for the skill script.

	//Gets references, picks a walk animation and applies the passive skill.
	public override IEnumerator AwakeRoutine(){
		skills = GetComponent(typeof(CharacterSkill)) as CharacterSkill;
		CharacterAnimation animations = GetComponent(typeof(CharacterAnimation)) as CharacterAnimation;
		if (walkAnimations.Length > 0 && animations){
			// The float Range can return its max, so max is Length - 0.001. For Length 3 that
			// gives 0..2.999, truncated to index 0..2.
			int random = (int)Random.Range(0f, walkAnimations.Length - 0.001f);
			if (walkAnimations[random])
				animations.walkAnimation = walkAnimations[random];
		}
		// The passive skill is applied one frame after the references are taken.
		yield return null;
		skills.ApplyPassiveSkill(5);
	}
	
}
