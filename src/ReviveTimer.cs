/*
 * Shows a countdown text above a target or at a point while a persistent revive source is
 * unlocked. Each frame, Update polls revivePersistent: while it is unlocked, Update copies its end
 * time and pushes expireTimer one second ahead. Once it has stayed locked for more than a second,
 * the text is put back under this object and hidden. Activate and AppearanceRPC show the text and
 * place it in one of two ways: it is parented 3 units above a target, or it is set at a world
 * position. In both cases its yaw is zeroed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ReviveTimer : EffectClass
{
	public TextMesh timerText; //the gameobject that has a TextMesh component to display timer info
	public float reviveDuration=30.00f; //longest revive time the timer will show
	public PersistentManager revivePersistent;

	private float reviveTimer; //when the timer ends
	private float expireTimer;
	
	public override void Awake ()
	{
		timerText.active = false;
		expireTimer = 0;
		reviveTimer = -1;
    }
	
	public override void Update ()
	{
		if(revivePersistent.unlocked){
			// The result is compared with Time.time below, so it is treated as an end time, not a
			// length.
			reviveTimer = revivePersistent.GetDurationTimer();
			expireTimer = (Time.time + 1.00f);
		}
		
		if(timerText.active){
			// The text stays up for one second after the last unlocked frame.
			if(Time.time>expireTimer){
				timerText.transform.parent = transform;
				timerText.transform.localPosition = Vector3.zero;
				timerText.active = false;
				reviveTimer = -1;
			}
			else{
				// Shows remaining seconds rounded up and clamped to 0..reviveDuration; for
				// example, 12.3 s left displays 13, and 45 s left with the default duration
				// displays 30.
				timerText.text = string.Empty+Mathf.CeilToInt(Mathf.Clamp((reviveTimer-Time.time),0,reviveDuration));
			}
		}
	}
	
	
	public override IEnumerator Activate (Vector3 _location, GameObject target, GameObject owner, int effectLevel)
	{
		timerText.active = true;
		if(target){
			timerText.transform.parent = target.transform;
			timerText.transform.localPosition = new Vector3(0,3,0);
			
			// Only yaw is cleared, and pitch and roll keep their values.
			Quaternion tempRot = timerText.transform.rotation;
			Vector3 tempRotEuler = tempRot.eulerAngles;
			tempRotEuler.y = 0;
			tempRot.eulerAngles = tempRotEuler;
			
			timerText.transform.rotation = tempRot;	
		}
		else{
			timerText.transform.position = _location;	
			
			Quaternion tempRot = timerText.transform.rotation;
			Vector3 tempRotEuler = tempRot.eulerAngles;
			tempRotEuler.y = 0;
			tempRot.eulerAngles = tempRotEuler;
			
			timerText.transform.rotation = tempRot;			
		}
		yield break;
	}	
	/// <summary>
	/// Hides the base parameterless Activate and shows the text at this object's own position, with
	/// no target.
	/// </summary>
	public new void Activate (){
		StartCoroutine(Activate(transform.position, null, null, 0));
	}
	
	[RPC]
	public override void AppearanceRPC (Vector3 location, NetworkViewID targetNVID) {
	 	timerText.active = true;
		// An unassigned ID means there is no target, so the text is set at the given world
		// location.
		if (targetNVID == NetworkViewID.unassigned){
			timerText.transform.position = location;
			
			Quaternion tempRot = timerText.transform.rotation;
			Vector3 tempRotEuler = tempRot.eulerAngles;
			tempRotEuler.y = 0;
			tempRot.eulerAngles = tempRotEuler;
			
			timerText.transform.rotation = tempRot;	
		}
		else{
			NetworkView target = NetworkView.Find(targetNVID);
			if (target){
				timerText.transform.parent = target.transform;
				timerText.transform.localPosition = new Vector3(0,3,0);
				
				Quaternion tempRot = timerText.transform.rotation;
				Vector3 tempRotEuler = tempRot.eulerAngles;
				tempRotEuler.y = 0;
				tempRot.eulerAngles = tempRotEuler;
				
				timerText.transform.rotation = tempRot;		
			}
			else{
				timerText.transform.position = location;	
				
				Quaternion tempRot = timerText.transform.rotation;
				Vector3 tempRotEuler = tempRot.eulerAngles;
				tempRotEuler.y = 0;
				tempRot.eulerAngles = tempRotEuler;
				
				timerText.transform.rotation = tempRot;		
			}
		}
	}	
}
