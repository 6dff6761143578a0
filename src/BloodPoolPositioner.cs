/*
 * Keeps a child particle emitter off for emissionDelay seconds after start, then turns it on,
 * while each frame copying the follow target's X and Z onto this object.
 */
using UnityEngine;
using System.Collections;

public class BloodPoolPositioner : MonoBehaviour
{	
	public Transform followTarget;
	public float emissionDelay;
	
	// Use this for initialization
	IEnumerator Start ()
	{
		ParticleEmitter partEmit = GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter;
		if (partEmit)
		{
			partEmit.emit = false;
			yield return new WaitForSeconds(emissionDelay);
			partEmit.emit = true;
		}
	}
	
	void Update ()
	{
		if (followTarget)
		{
			// Y is left unchanged, so the object tracks the target horizontally at its own height.
			Vector3 positionX = transform.position;
			positionX.x = followTarget.position.x;
			transform.position = positionX;
			Vector3 positionZ = transform.position;
			positionZ.z = followTarget.position.z;
			transform.position = positionZ;
		}
	}
}
