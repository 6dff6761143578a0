using UnityEngine;

// An area that tells its own object and its targets with UnitInArea when a unit comes into it
// (state 1) or leaves it (state 0).
[System.Serializable]
public class PresenceTrigger : MonoBehaviour
{
	public GameObject[] targets = new GameObject[0];
	
	public virtual void OnTriggerEnter(Collider other)
	{
		SendPresence(1, other);
	}
	
	public virtual void OnTriggerExit(Collider other)
	{
		SendPresence(0, other);
	}
	
	public virtual void SendPresence(int state, Collider other)
	{
		// Only objects with a CharacterStatus count as units; everything else is ignored.
		if (!other.GetComponent(typeof(CharacterStatus)))
			return;
		
		StateTrigger trig = new StateTrigger(state, other.gameObject);
		
		// DontRequireReceiver lets this object and its targets lack a UnitInArea handler. Null
		// targets are skipped.
		SendMessage("UnitInArea", trig, SendMessageOptions.DontRequireReceiver);
		foreach (GameObject target in targets)
		{
			if (target)
				target.SendMessage("UnitInArea", trig, SendMessageOptions.DontRequireReceiver);
		}
	}
}
