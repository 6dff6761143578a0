/*
 * Drives a sword's legacy Animation component. Awake starts a looping idle clip and prepares the
 * attack clips, CharAttackStart restarts one attack by index and blends into it, and Die removes
 * the animation and hands the body to physics. Awake must run first so that empty attack slots
 * already fall back to the idle clip.
 */
using System;
using UnityEngine;

public class FlyingSword : MonoBehaviour
{
	public AnimationClip idleAnimation;
	public AnimationClip[] attackAnimation = new AnimationClip[4];
	public float idleAnimationSpeed = 1;
	public float[] attackAnimationSpeed = new float[4];
	private Animation anim;
	private float animTimer;
	
	public void Awake()
	{
		anim = GetComponent(typeof(Animation)) as Animation;
		if(anim && idleAnimation && anim[idleAnimation.name])
		{
			anim[idleAnimation.name].speed = idleAnimationSpeed;
			anim[idleAnimation.name].wrapMode = WrapMode.Loop;
			anim.CrossFade(idleAnimation.name);
		}
		// An empty array becomes one idle slot, so index 0 stays valid for CharAttackStart.
		if(attackAnimation.Length <= 0)
		attackAnimation = new AnimationClip[] { idleAnimation };
		else
		{
			for(int i = 0; i < attackAnimation.Length; i++)
			{
				if(!attackAnimation[i])
				attackAnimation[i] = idleAnimation;
				// Slots holding the idle clip, or every slot when no Animation exists, are skipped
				// so the idle loop keeps its settings.
				if(!anim || attackAnimation[i] == idleAnimation)
				continue;
				
				anim[attackAnimation[i].name].wrapMode = WrapMode.ClampForever;
				anim[attackAnimation[i].name].speed = 1f;
			}
		}
	}
	
	public void CharAttackStart(int index)
	{
		if (!anim || index >= attackAnimation.Length || !attackAnimation[index])
		return;
		
		// At speed 1 the clip length is its duration, e.g. Time.time 10 plus a 2 s clip gives 12.
		animTimer = Time.time + anim[attackAnimation[index].name].length;
		anim.Rewind(attackAnimation[index].name);
		anim.CrossFade(attackAnimation[index].name);
	}
	
	public void Update () 
	{

	}
	
	public void Die(System.Object sourceLocation)
	{
		if(anim) Destroy(anim);
		// Turning off kinematic lets gravity and collisions move the sword.
		if(rigidbody) rigidbody.isKinematic = false;
	}
}
