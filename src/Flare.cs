using UnityEngine;

[RequireComponent (typeof (TimedSelfDestruct))]
public class Flare : MonoBehaviour
{
	public float timeStart;
	
	// Use this for initialization
	void Awake ()
	{
		// Once lifeSpan has passed from here, Update strips the rigidbody and collider every
		// frame.
		timeStart = Time.time;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// oscillate light intensities
		light.intensity = 7 + 0.3f * Mathf.Sin(20 * 2 * Mathf.PI * Time.time);
		
		// handle callback after time limit
		if (Time.time > timeStart + (GetComponent(typeof(TimedSelfDestruct)) as TimedSelfDestruct).lifeSpan)
		{
			// remove rigidbody and collider components
			Destroy(rigidbody);
			Destroy(collider);
		}
	}
}
