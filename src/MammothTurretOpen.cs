/*
 * Plays an opening clip on spawn, if the Animation component holds it, and ClampForever then holds
 * its last frame.
 */
using UnityEngine;

public class MammothTurretOpen : MonoBehaviour 
{
	public AnimationClip openAnimation;
	public float openAnimationSpeed = 1;
	private Animation anim;
	
	public void Awake()
	{
		anim = GetComponent(typeof(Animation)) as Animation;
		if(anim && openAnimation && anim[openAnimation.name])
		{
			anim[openAnimation.name].speed = openAnimationSpeed;
			anim[openAnimation.name].wrapMode = WrapMode.ClampForever;
			anim.CrossFade(openAnimation.name);
		}
	}
}
