/*
 * Randomizes a zombie's walk animation and which growth objects it keeps, and sometimes turns it
 * into a stalker; on acquisition it attacks the closest enemy or holds position.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class ZombieAI : EnemyAI{
   
	public float stalkChance = 0.25f;
	public AnimationClip[] walkAnimations;
	public GameObject[] growthObjects;
	/// <summary>
	/// Indices of growth objects destroyed during setup, returned as this same instance by
	/// GetGrowthArray.
	/// </summary>
	private Array growthArray = new Array();

	public override IEnumerator AwakeRoutine(){
		CharacterAnimation animations = GetComponent(typeof(CharacterAnimation)) as CharacterAnimation;
		if (walkAnimations.Length > 0 && animations){
			// Length 3 gives a float in 0–2.999, truncated to index 0, 1 or 2.
			int random = (int)Random.Range(0f, walkAnimations.Length - 0.001f);
			if (walkAnimations[random])
				animations.walkAnimation = walkAnimations[random];
		}
		
		//Limb setup.
		int randomCount = Random.Range(0,3);
		Array randoms = new Array();
		int i;
		// The integer overload draws 0, 1 or 2 picks; repeated picks are possible, so at most two
		// objects are kept.
		for (i = 0; i < randomCount; i++){
			int random = Random.Range(0,growthObjects.Length);
			randoms.Add(random);
		}
		for (i = 0; i < growthObjects.Length; i++){
			if (!growthObjects[i]){
				continue;
			}
			bool okToDestroy = true;
			for (int j = 0; j < randoms.length; j++){
				if (i == (int)randoms[j])
					okToDestroy = false;
			}
			if (okToDestroy){
				Destroy(growthObjects[i]);
				growthArray.Add(i);
			}
			else{
				growthObjects[i].active = true;
			}
		}
		
		// With the default 0.25, about one zombie in four switches to stalk mode with these fixed
		// settings.
		if (Random.value < stalkChance){
			//Set the advanced stalk stats.
			enemyAIMode = EnemyAIMode.Stalk;
			stalkBuddies = 8;
			stalkDistance = 11f;
			stalkMinDistance = 8f;
		}
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public Array GetGrowthArray(){
		return growthArray;
	}
	
	//Spy for player avatars and attack if found.
	public override IEnumerator EnemyAcquisitionRoutine(Array enemies){
		GameObject closestEnemy = FindClosestEnemy(enemies);
		if (closestEnemy)
			StartCoroutine(status.CommandAttackTarget(closestEnemy));
		else
			status.CommandHoldPosition();
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
}
