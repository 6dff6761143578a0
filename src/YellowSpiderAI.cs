/*
 * Targets the furthest player-controlled enemy with locked skills and sends any mirage phantom
 * after it, then attacks the closest enemy one frame later. The phantom's health is kept at the
 * spider's health ratio, and once its timer expires a switch hides both units and may swap their
 * positions.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent (typeof (CharacterSkill))]
public class YellowSpiderAI : EnemyAI{

	public EffectCreate mirageCreateEffect;
	public GameObject phantomSwitchPrefab;
	private CharacterSkill skills;
	private float phantomSwitchTimer;

	//Gets references.
	public override IEnumerator AwakeRoutine(){
		skills = GetComponent(typeof(CharacterSkill)) as CharacterSkill;
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override IEnumerator EnemyAcquisitionRoutine(Array enemies){
		GameObject furthestEnemy = null;
		int distance = 0;
		foreach (object _enemy in enemies){
			GameObject enemy = _enemy as GameObject; //Typecasting.
			if (enemy.GetComponent(typeof(CharacterInput))){//If the character is controlled by a player input...
				status.maxLevel = 0;
				//Check which char is furthest.
				if ((enemy.transform.position - transform.position).sqrMagnitude > distance){
					distance = (int)(enemy.transform.position - transform.position).sqrMagnitude;
					furthestEnemy = enemy;
				}
			}
		}
		// With no player-controlled enemy the skills are aimed at the spider's own position with a
		// null target.
		AttemptLockedSkills(furthestEnemy ? furthestEnemy.transform.position : transform.position, furthestEnemy);
		
		//If mirage has been created, then match its health and set it to attack too.
		if (mirageCreateEffect.createdArray.length > 0 && (mirageCreateEffect.createdArray[0] as Object)){
			//Typecast.
			GameObject phantom = mirageCreateEffect.createdArray[0] as GameObject;
			CharacterStatus phantomStatus = phantom.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
			if (phantomStatus){
				// Matches health ratio, not value: at 50/100 with a phantom max of 200 the phantom
				// gets 100.
				phantomStatus.health = ((status.health / status.maxHealth) * phantomStatus.maxHealth);
				if (Time.time > phantomSwitchTimer)
					StartCoroutine(PhantomSwitch(phantom));
				StartCoroutine(phantomStatus.CommandAttackTarget(furthestEnemy));
			}
		}
		
		yield return null;
		
		StartCoroutine(status.CommandAttackTarget(FindClosestEnemy(enemies)));
	}

	public IEnumerator PhantomSwitch(GameObject phantom){
		// Pushing the timer 60 s ahead first stops another switch from starting while this one
		// runs; it is reset to 5–20 s after the switch.
		phantomSwitchTimer = Time.time + 60f;
		
		PhantomSwitchPrepare(gameObject, true);
		PhantomSwitchPrepare(phantom, true);
	
		yield return new WaitForSeconds(1.0f);
		
		//Switch.
		if (Random.value > 0.5f){
			Vector3 tempPos = phantom.transform.position;
			phantom.transform.position = transform.position;
			transform.position = tempPos;
		}
	
		yield return new WaitForSeconds(1.0f);
		
		PhantomSwitchPrepare(gameObject, false);
		PhantomSwitchPrepare(phantom, false);		
		
		phantomSwitchTimer = Time.time + Random.Range(5f, 20f);
	}
	
	/// <summary>
	/// Plays the switch effect at the unit's position on every peer, then roots it, disables its
	/// child weapons, makes it invulnerable and hides it, or reverses all of these when disappear
	/// is false.
	/// </summary>
	public void PhantomSwitchPrepare(GameObject unit, bool disappear){
		networkView.RPC("PhantomSwitchRPC", RPCMode.All, unit.transform.position);
		(unit.GetComponent(typeof(CharacterMover)) as CharacterMover).rooted = disappear;
		Component[] weapons = unit.GetComponentsInChildren(typeof(Weapon));
		foreach (Weapon weapon in weapons){
			weapon.disabled = disappear;
		}
		(unit.GetComponent(typeof(CharacterStatus)) as CharacterStatus).invulnerable = disappear;
		if (disappear)
			unit.networkView.RPC("HidePlayer", RPCMode.All);
		else
			unit.networkView.RPC("ShowPlayer", RPCMode.All);
	}
	
	[RPC]
	public void PhantomSwitchRPC(Vector3 location){
		Instantiate(phantomSwitchPrefab, location, Quaternion.identity);
	}

}
