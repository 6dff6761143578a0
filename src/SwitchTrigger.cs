using UnityEngine;

// A switch in the level: a click steps it to its next state, and it tells its own object and its
// targets with SetSwitch (a StateTrigger of the new state and the unit that used it).
[System.Serializable]
public class SwitchTrigger : MonoBehaviour
{
	public GameObject[] targets = new GameObject[0];
	public int stateCount = 2;
	public bool switchLocked;
	
	private int state;
	
	public virtual void OnMouseOver()
	{
		// This acts only on the release of either mouse button.
		if (switchLocked || !(Input.GetKeyUp(KeyCode.Mouse0) || Input.GetKeyUp(KeyCode.Mouse1)) || !LevelManager.levelManager)
			return;
		
		GameObject avatar = LevelManager.levelManager.localPlayer.avatar;
		if (avatar && avatar.networkView)
			SwitchingSequence(avatar, avatar.networkView.viewID);
	}
	
	public virtual void SwitchingSequence(GameObject user, NetworkViewID userID)
	{
		if (switchLocked)
			return;
		
		// The state cycles 0..stateCount-1; stateCount 2 gives 0, 1, 0. stateCount must be at
		// least 1.
		state = (state + 1) % stateCount;
		SendSwitch(user);
		
		// This goes to Others only, because the local copy has already applied the state.
		if (networkView)
			networkView.RPC("SwitchRPC", RPCMode.Others, state, userID);
	}
	
	[RPC]
	public virtual void SwitchRPC(int newState, NetworkViewID userID)
	{
		// The remote state is applied even when switchLocked is set. If the user cannot be found,
		// it is sent as null.
		state = newState;
		
		GameObject user = null;
		if (userID != NetworkViewID.unassigned && NetworkView.Find(userID))
			user = NetworkView.Find(userID).gameObject;
		
		SendSwitch(user);
	}
	
	public virtual void SendSwitch(GameObject user)
	{
		StateTrigger trig = new StateTrigger(state, user);
		
		SendMessage("SetSwitch", trig, SendMessageOptions.DontRequireReceiver);
		foreach (GameObject target in targets)
		{
			if (target)
				target.SendMessage("SetSwitch", trig, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual int GetState()
	{
		return state;
	}
	
	/// <summary>
	/// This sets the state without sending SetSwitch to anyone.
	/// </summary>
	public virtual void SetState(int newState)
	{
		state = newState;
	}
	
	public virtual void LockSwitch(bool shouldLock)
	{
		switchLocked = shouldLock;
	}
}
