/*
 * Wraps a GenericTimer as a component. It sends TimerExpired once after a countdown started by
 * SetTimer drops below zero, and can show the rounded value on a text mesh kept over the unit's X
 * and Z.
 */
using UnityEngine;

public class DoomTimer : MonoBehaviour
{
	public GameObject unit;
	public TextMesh timerTextMesh;
	
	private GenericTimer timer;
	private bool timerRunning;
	public bool showTimer;
	
	public DoomTimer ()
	{
		timer = new GenericTimer();
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// timerRunning limits the message to one send per SetTimer call, and DontRequireReceiver
		// avoids an error when nothing handles it.
		if (timerRunning && GetValue() < 0)
		{
			timerRunning = false;
			SendMessage("TimerExpired", SendMessageOptions.DontRequireReceiver);
		}
		if (timerTextMesh)
		{
			if (!showTimer)
				timerTextMesh.text = "";
			else
			{
				// RoundToInt rounds to the nearest integer, so 2.6 shows as 3.
				timerTextMesh.text = "" + Mathf.RoundToInt(GetValue());
				if (unit)
				{
					Vector3 positionX = timerTextMesh.transform.position;
					positionX.x = unit.transform.position.x;
					timerTextMesh.transform.position = positionX;
					Vector3 positionZ = timerTextMesh.transform.position;
					positionZ.z = unit.transform.position.z;
					timerTextMesh.transform.position = positionZ;
				}
			}
		}
	}
	
	public virtual void SetTimer (float duration)
	{
		timer.SetTimer(duration);
		timerRunning = true;
	}
	
	public virtual void SetStopWatch (bool shouldClear)
	{
		timer.SetStopWatch(shouldClear);
	}
	
	public virtual void Pause (bool shouldPause)
	{
		timer.Pause(shouldPause);
	}
	
	public virtual float GetValue ()
	{
		return timer.GetValue();
	}
	
	public virtual float GetTimerValue ()
	{
		return timer.GetTimerValue();
	}
	
	public virtual float GetStopWatchValue ()
	{
		return timer.GetStopWatchValue();
	}
}
