/*
 * Loops the flailing clip at a set speed when the Animation holds it, and gives the object a
 * random rotation on each axis.
 */
using UnityEngine;

[System.Serializable]
public class ZombieGrenade : MonoBehaviour
{
	public AnimationClip flailingAnimation;
	public float flailingAnimationSpeed=1.00f;
	private Animation anim;
	
	public void Awake ()
	{
		anim = GetComponent(typeof(Animation)) as Animation;
		// The clip must be registered in the Animation, or it is neither set up nor played.
		if (anim && flailingAnimation && anim[flailingAnimation.name]){
			anim[flailingAnimation.name].speed = flailingAnimationSpeed;
			anim[flailingAnimation.name].wrapMode = WrapMode.Loop;
			anim.CrossFade(flailingAnimation.name);
		}
		
		// Each axis is set in turn through Euler angles, with each value drawn from 0 to 360
		// degrees.
		float randX = Random.Range(0.00f,360.00f);
		Quaternion tempRot = transform.rotation;
		Vector3 tempRotEuler = tempRot.eulerAngles;
		tempRotEuler.x = randX;
		tempRot.eulerAngles = tempRotEuler;
		transform.rotation = tempRot;
		float randY = Random.Range(0.00f,360.00f);
		Quaternion tempRot2 = transform.rotation;
		Vector3 tempRotEuler2 = tempRot2.eulerAngles;
		tempRotEuler2.y = randY;
		tempRot2.eulerAngles = tempRotEuler2;
		transform.rotation = tempRot2;
		float randZ = Random.Range(0.00f,360.00f);
		Quaternion tempRot3 = transform.rotation;
		Vector3 tempRotEuler3 = tempRot3.eulerAngles;
		tempRotEuler3.z = randZ;
		tempRot3.eulerAngles = tempRotEuler3;
		transform.rotation = tempRot3;
	}
	
	public void Update ()
	{
		// Asks for the crossfade again every frame, so the flailing clip returns if another clip
		// takes over.
		if (anim && flailingAnimation) anim.CrossFade(flailingAnimation.name);
	}
}
