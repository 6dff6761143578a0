/*
 * Keeps a blocking collider and pathfinding graph closed until a power-grid node at (nodeRow,
 * nodeCol) turns on, then opens the door for every peer. After the level starts and the grid is
 * ready, the server registers the node as a sink and sends its view ID to all peers through the
 * buffered SetNodes call. On the server, Update watches that node, and the linked checkpoint's
 * node when one is set. Once both are on, it sends the buffered Open call, and Open raises the
 * objective counter on the server.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (NetworkView))]
public class CheckpointStation : MonoBehaviour
{
	public int nodeRow; public int nodeCol;
	public PowerNode poweringNode;
	
	public AstarManager graphUpdaterOpen;
	public AstarManager graphUpdaterClose;
	
	public DoorHandler doorHandler;
	
	public CheckpointStation linkedCheckpoint;
	
	public Collider blockPathingCollider;
	
	public string objectiveVariableKey = "CheckpointsRaised";
	
	bool isOpen;

	public virtual void Awake ()
	{
		StartCoroutine(AwakeRoutine());
	}
	
	public virtual IEnumerator AwakeRoutine ()
	{
		// Disabled until the level starts, so that only the server turns it back on; clients leave
		// it off.
		if(blockPathingCollider)
			blockPathingCollider.enabled = false;
		
		while(!LevelManager.levelManager || !LevelManager.levelManager.levelStarted)
			yield return null;
		
		while(!PowerGridManager.powerGridManager.gridReady)
			yield return null;
		
		if(Network.isServer)
		{
			if(blockPathingCollider)
				blockPathingCollider.enabled = true;
			
			if(graphUpdaterClose)
				graphUpdaterClose.RescanGraph(2);
			
			if(doorHandler)
				doorHandler.SetScenery(false);
			
			PowerGridManager.powerGridManager.SetSink(nodeRow, nodeCol);
			poweringNode = PowerGridManager.powerGridManager.GetNode(nodeRow, nodeCol);
			
			networkView.RPC("SetNodes", RPCMode.AllBuffered, poweringNode.networkView.viewID);
		}
	}
	
	[RPC]
	public virtual void SetNodes (NetworkViewID nvid)
	{
		if(nvid == NetworkViewID.unassigned)
			return;
		
		GameObject nodeObject = NetworkView.Find(nvid).gameObject;
		
		if(nodeObject.GetComponent(typeof(PowerNode)))
			poweringNode = (PowerNode)nodeObject.GetComponent(typeof(PowerNode));
	}
	
	[RPC]
	public virtual void Open ()
	{
		isOpen = true;
		
		if(doorHandler)
			doorHandler.SetScenery(true);
		
		if(Network.isServer)
		{
			if(blockPathingCollider)
				blockPathingCollider.enabled = false;
			
			if(graphUpdaterOpen)
				graphUpdaterOpen.RescanGraph(2);
			
			Variables.variables.ModifyAdd(objectiveVariableKey, 1);
		}
	}
	
	public virtual void Update ()
	{
		if(Network.isServer && !isOpen && poweringNode && poweringNode.isOn)
		{
			// With a link, both nodes must be powered; otherwise the check repeats next frame.
			if(linkedCheckpoint && !linkedCheckpoint.poweringNode.isOn)
				return;
			
			// Set before the RPC so the following frames do not send Open again.
			isOpen = true;
			
			networkView.RPC("Open", RPCMode.AllBuffered);
		}
	}
}
