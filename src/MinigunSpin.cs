/*
 * Rotates the object about spinAxis until a turn-off time that SpinMinigun moves forward; alwaysOn
 * sets it 9000 seconds ahead.
 */
using UnityEngine;

public class MinigunSpin : MonoBehaviour 
{
	public float speed;
	public bool alwaysOn;
	public Vector3 spinAxis = new Vector3(0, 0, 1);
	private float turnOffTime;
	
	public void Awake()
	{
		if(alwaysOn)
		SpinMinigun(9000);
		else
		turnOffTime = 0;
	}
	
	public void SpinMinigun(float duration)
	{
		turnOffTime = Time.time + duration;
	}
	
	public void Update () 
	{
		if(Time.time > turnOffTime) return;
		
		transform.Rotate(spinAxis * speed * Time.deltaTime);
	}
}
