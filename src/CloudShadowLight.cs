/*
 * Randomly darkens and restores a light to look like passing cloud shadows. Every checkPeriod
 * seconds a random roll may flip the dark state, and Transition starts a color blend that Update
 * runs over transitionTime seconds.
 */
using UnityEngine;

[RequireComponent (typeof (Light))]
public class CloudShadowLight : MonoBehaviour
{
	// transition values
	public float transitionTime		=	3;
	private float transitionTimer;
	
	// potential transition values
	public float checkPeriod		=	10;
	private float checkTimer;
	public float cloudChance 		= 	0.3f;
	
	// color values
	public Color colorLight;
	public Color colorDark;
	
	// status
	private bool isDark;
	
	void Update ()
	{
		// random potential cloud cover check
		if (Time.time > checkTimer + checkPeriod)
		{
			checkTimer = Time.time;
			// Going dark needs a roll below cloudChance and clearing needs one above it, so with
			// 0.3 a light check darkens 30% of the time and a dark check clears 70% of the time.
			if (!isDark && Random.value < cloudChance)
				Transition(true);
			else if (isDark && Random.value > cloudChance)
				Transition(false);
		}
		
		// color transition
		if (Time.time < transitionTimer)
			if (isDark)
				light.color = Color.Lerp(colorLight, colorDark, (Time.time - transitionTimer + transitionTime) / transitionTime);
			else
				light.color = Color.Lerp(colorDark, colorLight, (Time.time - transitionTimer + transitionTime) / transitionTime);
	}
	
	public virtual void Transition (bool makeDark)
	{
		isDark = makeDark;
		transitionTimer = Time.time + transitionTime;
	}
}
