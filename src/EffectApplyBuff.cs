using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleFu;

		
[System.Serializable]
public class EffectApplyBuff : EffectSearch {
	public BuffID[] 		buffList;				//List of all the buffs that can be applied via this effect
	public float[] 			duration = new float[] { 1.0f };		//How many seconds all of the buffs lasts for 

	/// <summary>
	/// No yield here, so the whole body runs the moment it is called. Table values overwrite the
	/// inspector ones; with no table or an empty key they stay as set.
	/// </summary>
	public override IEnumerator AwakeRoutine () {
		
		GF_Effects GF_Effects_Instance = GF_Effects.Instance;
		if (GF_Effects_Instance != null && key.Length > 0){
			GF_EffectsRow myRow = GF_Effects_Instance.GetRow(key);
			if (myRow != null){
				// radius must already hold at least four entries or these writes throw.
				radius[0] = myRow._RADIUS0;
				radius[1] = myRow._RADIUS1;
				radius[2] = myRow._RADIUS2;
				radius[3] = myRow._RADIUS3;

				AssignGFDuration(0, myRow);

			}else{
				Debug.Log ("couldn't find google fu row for " + gameObject.name);
			}

			// Longer arrays take four values per row from rows key, key1, key2 and so on. With
			// eight entries, 0-3 come from key and 4-7 from key1.
			if ( myRow != null && duration.Length > 4 ) {
				int index = 0;
				bool keepGoing = true;
				while ( keepGoing ) {
					
					keepGoing = AssignGFDuration( index * 4, myRow );
					index += 1;
					myRow = GF_Effects_Instance.GetRow( key + index );
					if ( myRow == null ) {
						break;
					}
				}
			}
		}
		else{ // GoogleFu is not found, revert back to editor Values
			if ( duration.Length <= 0 ) {
				duration = new float[1];
			}
		}

		return new object[0].GetEnumerator();
	}
	
	/// <summary>
	/// Writes up to four row values from startIndex and stops at the array end. Returns true only
	/// if all four fit.
	/// </summary>
	public virtual bool AssignGFDuration ( int startIndex, GF_EffectsRow row ) {

		int maxIndex = duration.Length;
		int index = startIndex;
		if ( index < maxIndex )
			duration[index] 	= row._DURATION0;
		else return false;

		index += 1;
		if ( index < maxIndex )
			duration[index] 	= row._DURATION1;
		else return false;

		index += 1;
		if ( index < maxIndex )
			duration[index] 	= row._DURATION2;
		else return false;

		index += 1;
		if ( index < maxIndex )
			duration[index] 	= row._DURATION3;
		else return false;

		return true;
	}
	
	public override IEnumerator EffectRoutine ( Vector3 location, GameObject target, GameObject owner, int effectLevel ) {

		if (duration.Length > 0){ //apply buffs to targets

			CharacterStatus targetStats = target.GetComponent<CharacterStatus>();
			if (targetStats && targetStats.health > 0){

				//if the location passed in has a location, calculate characters in the range and cast buff	
				int durationIndex = Mathf.Clamp( effectLevel, 0, duration.Length - 1);
				// A zero or negative duration applies no buffs.
				if (duration[durationIndex] > 0) {			
					Buff buffHolder;
					foreach(BuffID buffID in buffList){
						buffHolder = new Buff();
						buffHolder.buffID = buffID;
						buffHolder.endTime = Time.time + duration[durationIndex];
						buffHolder.level = effectLevel;
						targetStats.AddBuff(buffHolder);
					}
				}	
				
			}

		yield return null;
		}
	}
}
