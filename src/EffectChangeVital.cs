/*
 * Loads per-level amounts and radii for a vital-changing effect from GoogleFu rows, then applies
 * one amount to a target's vital. AwakeRoutine fills amount four entries per row, from the row for
 * key and, when amount has more than four slots, from rows whose keys have an index appended.
 * EffectRoutine picks the entry for the effect level and starts ChangeVital on the target's
 * CharacterStatus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleFu;

[System.Serializable]
public class EffectChangeVital : EffectSearch{
	public float[]		amount = new float[] { 0.0f };	//Direct amount of health to add or subtract. Multiplied by -1
	public DamageType	damageType = DamageType.Explosive;			//Type of damage to apply. physical/magical/raw(no protection)
	public float		delay;				//Time to delay the damage
	public Vital		vitalChange = Vital.Damage;		//Vital to Modify. Health/Stamina/etc.

	public override IEnumerator AwakeRoutine () {
	
		GF_Effects GF_Effects_Instance = GF_Effects.Instance;
		if (GF_Effects_Instance != null && key.Length > 0){
			GF_EffectsRow myRow = GF_Effects_Instance.GetRow(key);
			if (myRow != null){
				// The first row fills amount[0..3] and radius[0..3].
				AssignGFAmount( 0, myRow);
				radius[0] = myRow._RADIUS0;
				radius[1] = myRow._RADIUS1;
				radius[2] = myRow._RADIUS2;
				radius[3] = myRow._RADIUS3;

			}else{
				Debug.Log ("couldn't find google fu row for " + gameObject.name);
			}
			// Pass 0 rewrites slots 0-3 from the same row. With six slots, row key+1 then fills
			// slots 4-5 and returns false, which stops the loop.
			if ( myRow != null && amount.Length > 4 ) {
				int index = 0;
				bool keepGoing = true;
				while ( keepGoing ) {
					
					keepGoing = AssignGFAmount( index * 4, myRow );
					index += 1;
					myRow = GF_Effects_Instance.GetRow( key + index );
					if ( myRow == null ) {
						break;
					}
				}
			}
		}
		else{ // GoogleFu is not found, revert back to editor Values
			
			if ( amount.Length <= 0 ) {
				amount = new float[1];
			}
		}

		// Empty enumerator: all work above runs at once and the routine ends without yielding.
		return new object[0].GetEnumerator();
	}

	/// <summary>
	/// Writes the row's four amounts from startIndex on and returns false at the first slot past
	/// the array end; true means all four fit.
	/// </summary>
	public virtual bool AssignGFAmount ( int startIndex, GF_EffectsRow row ) {

		int maxIndex = amount.Length;
		int index = startIndex;
		if ( index < maxIndex )
			amount[index] 		= row._AMOUNT0; 
		else return false;

		index += 1;
		if ( index < maxIndex )
			amount[index] 		= row._AMOUNT1; 
		else return false;

		index += 1;
		if ( index < maxIndex )
			amount[index] 		= row._AMOUNT2; 
		else return false;

		index += 1;
		if ( index < maxIndex )
			amount[index] 		= row._AMOUNT3; 
		else return false;

		return true;
	}
	

	
	public override IEnumerator EffectRoutine ( Vector3 location, GameObject target, GameObject owner, int effectLevel ) {

		if (amount.Length > 0){ //apply damage to all targets

			// Levels past the end reuse the last amount, e.g. level 5 with three amounts uses
			// amount[2].
			int powerIndex 	= Mathf.Clamp( effectLevel, 0, amount.Length - 1);
			CharacterStatus targetStats = target.GetComponent<CharacterStatus>();
			
			// Invulnerable targets block only negative amounts, so they can still receive positive
			// changes.
			if (targetStats && ( targetStats.health > 0 || targetStats.isDowned() ) && !(targetStats.invulnerable && amount[powerIndex] < 0 ) ){
				// A point half a unit past the target, along the direction from location to the
				// target.
				Vector3 HitOffset = (0.5f * (targetStats.transform.position - location).normalized + targetStats.transform.position);
				StartCoroutine_Auto( targetStats.ChangeVital((int)vitalChange, amount[powerIndex], owner, delay, location, HitOffset, (int)damageType ) );
			}	
			
		}
		
		yield return null;
	}
	
}
