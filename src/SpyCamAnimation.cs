/*
 * Swings the camera left, right or not at all, at random, and pulses its child light.
 */
using UnityEngine;

[System.Serializable]
public class SpyCamAnimation : MonoBehaviour
{
	private float rotateTimer;
	private float rotateSpeed;
	private Light _light;
	
	public void Start ()
	{
		_light = GetComponentInChildren(typeof(Light)) as Light;
	}
	
	public void Update ()
	{
		if (Time.time>rotateTimer){
			// Random.Range(-1,2) on ints yields -1, 0 or 1, so the next change comes after 2 to 4
			// seconds.
			rotateTimer = Time.time + 3 + Random.Range(-1,2);
			rotateSpeed = 0.2f*Mathf.RoundToInt(Random.Range(-1f,1f));
		}
		
		transform.rotation = transform.rotation*Quaternion.AngleAxis(rotateSpeed*360*Time.deltaTime, Vector3.up);
		_light.intensity = 1+(2f*Mathf.Sin(Time.time));
	}
}
