/*
 * Works out a shake duration and magnitude, optionally scaled by effect level, and asks every peer
 * to shake the main camera through an RPC.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : EffectClass
{
	public float duration				=				1;
	public float magnitude 				=				1;
	public bool levelMultipliesDuration;
	public bool levelMultipliesMagnitude;
	
	public override IEnumerator Activate (Vector3 _location, GameObject target, GameObject owner, int effectLevel)
	{
		float newDuration;
		float newMagnitude;
		
		// The multiplier is effectLevel plus the inherited levelBoost: duration 1, level 2 and
		// boost 0 give a 2 second shake.
		if (levelMultipliesDuration)
			 newDuration =	duration 	* (effectLevel + levelBoost);
		else
			 newDuration = 	duration;
		
		if (levelMultipliesMagnitude)
			 newMagnitude = magnitude 	* (effectLevel + levelBoost);
		else
			newMagnitude = magnitude;
		
		Camera.main.networkView.RPC("StartShake", RPCMode.All, newDuration, newMagnitude);
		// An empty enumerator ends the coroutine at once, since all the work is the RPC call.
		return new object[0].GetEnumerator();
	}
	
	public override void Activate ()
	{
		// Passes level 0, so any multiplied value depends on levelBoost alone.
		StartCoroutine(Activate(transform.position, null, null, 0));
	}
}
