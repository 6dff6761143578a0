/*
 * Shows a muzzle renderer and light for a given duration and, when animate is set, jitters their
 * scale and rotation each frame while shown. Each fire call is passed on to a chained muzzle and
 * any MinigunSpin under it.
 */
using System;
using UnityEngine;

public class MuzzleAnimate : MonoBehaviour
{
	public bool animate;
	public bool alwaysOn;
	public MuzzleAnimate chainedMuzzleRef;
	private float turnOffTime;
	private Vector3 scale;
	
	public void Start()
	{
		if(alwaysOn)
		MuzzleFire(100000);
		else
		TurnOff();
		
		// Base scale for the jitter; Update multiplies it by 0.8 to 1.3 each frame.
		scale = transform.localScale;
	}
	
	public void MuzzleFire(float duration)
	{	
		turnOffTime = Time.time + duration;
		if(renderer) renderer.enabled = true;
		if(light) light.enabled = true;
		if(chainedMuzzleRef)
		{
			chainedMuzzleRef.MuzzleFire(duration);
			if(chainedMuzzleRef.GetComponentInChildren(typeof(MinigunSpin)))
			(chainedMuzzleRef.GetComponentInChildren(typeof(MinigunSpin))as MinigunSpin).SpinMinigun(duration);
		}
	}
	
	public void Update () 
	{	
		if(Time.time > turnOffTime)
		TurnOff();
		else if(renderer && renderer.enabled && animate)
		{
			transform.localScale = (scale * UnityEngine.Random.Range(0.8f, 1.3f));
			var rot = UnityEngine.Random.Range(0f, 90f);
			var tRot = transform.localEulerAngles; tRot.z = rot;
			transform.localEulerAngles = tRot;
		}
	}
	
	public void TurnOff()
	{	
		// alwaysOn muzzles stay visible, even when Update calls this after the time runs out.
		if(!alwaysOn)
		{
			if(light) light.enabled = false;
			if(renderer) renderer.enabled = false;
		}
	}
}
