/*
 * Delays a pathfinding graph rebuild: RescanGraph sets a deadline, and Update, once the time
 * passes it, runs one scan or graph update on this object.
 */
using UnityEngine;
using Pathfinding;

[System.Serializable()]
public class AstarManager : MonoBehaviour {

private float rescanTime = 0;
private bool rescan = false;

public AstarManager() {
}

public virtual void Start(){
}

public virtual void Update() {
	if(rescan && Time.time > rescanTime) {
		rescan = false;
		
		if(GetComponent<AstarPath>()) {
			GetComponent<AstarPath>().Scan();
		}
		else if (GetComponent<GraphUpdateScene>()) {
			GetComponent<GraphUpdateScene>().Apply();
		}
	}
}

/// <summary>
/// A later call replaces any pending deadline.
/// </summary>
public virtual void RescanGraph(float delay) {
	rescanTime = Time.time + delay;
	rescan = true;
}
}
