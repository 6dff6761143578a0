/*
 * Builds a rows-by-cols grid of networked power nodes on the server and provides lookup and role
 * assignment by row and column. Awake spawns each node at a spaced offset from this transform and
 * stores it in an array of row arrays. It then tells each node its neighbours through buffered
 * AssignNode calls and sets gridReady, which other components wait on before calling SetSink and
 * GetNode. Clients skip building and report ready at once, relying on the network-instantiated
 * nodes and the buffered calls.
 */
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

public class PowerGridManager : MonoBehaviour
{
	[System.NonSerialized]
	public static PowerGridManager powerGridManager;
	
	public GameObject nodePrefab;
	
	public int rows = 1;
	public int cols = 1;
	
	public float xSpacing = 12;
	public float ySpacing = 12;
	
	[HideInInspector]
	public Array grid;
	
	[HideInInspector]
	public bool gridReady;
	
	public virtual void Awake ()
	{
		powerGridManager = this;
		
		if(Network.isClient)
		{
			gridReady = true;
			return;
		}
			
		gridReady = false;
		
		// Rows are UnityScript Arrays holding PowerNode references; a slot stays empty when the
		// spawned object lacks a PowerNode or its NetworkView.
		grid = new Array(rows);
		
		// Paired with the levelGenLoaded increment after wiring, bracketing grid generation in the
		// level-load counters.
		NetworkLevelLoad.networkLevelLoad.levelGenUnloaded += 1;
		
		for(int r = 0; r < rows; r++)
		{
			grid[r] = new Array(cols);
			
			Array row = grid[r] as Array;
			
			for(int c = 0; c < cols; c++)
			{
				// Column c steps along local x and row r along negative local z; with spacing 12,
				// node (2, 1) sits at local (12, 0, -24).
				GameObject go = (GameObject)Network.Instantiate(nodePrefab, transform.position + transform.TransformDirection(new Vector3(xSpacing * c, 0, -ySpacing * r)), transform.rotation, 0);
				go.transform.parent = transform;
				
				PowerNode nodeScript = (PowerNode) go.GetComponent(typeof(PowerNode));
				
				if(nodeScript && nodeScript.networkView)
					row[c] = nodeScript;
			}
		}
		
		for(int r = 0; r < rows; r++)
		{
			Array row = grid[r] as Array;
			
			Array rowup = null;
			Array rowdown = null;
			
			if(r+1 < rows)
				rowup = grid[r+1] as Array;
			else
				rowup = grid[r] as Array;
			
			if(r > 0)
				rowdown = grid[r-1] as Array;
			else
				rowdown = grid[r] as Array;
			
			for(int c = 0; c < cols; c++)
			{
				if(row[c] as PowerNode)
				{
					PowerNode node = row[c] as PowerNode;
					
					// Neighbour slots: 0 is column c-1, 2 is column c+1, 3 is row r+1 and 1 is row
					// r-1; edge nodes get only the sides that exist.
					if(c >= 1)
						node.networkView.RPC("AssignNode", RPCMode.AllBuffered, 0, (row[c-1] as PowerNode).networkView.viewID);
					if(c <= cols-2)
						node.networkView.RPC("AssignNode", RPCMode.AllBuffered, 2, (row[c+1] as PowerNode).networkView.viewID);
					if(r+1 < rows)
						node.networkView.RPC("AssignNode", RPCMode.AllBuffered, 3, (rowup[c] as PowerNode).networkView.viewID);
					if(r > 0)
						node.networkView.RPC("AssignNode", RPCMode.AllBuffered, 1, (rowdown[c] as PowerNode).networkView.viewID);
				}
			}
		}
		
		NetworkLevelLoad.networkLevelLoad.levelGenLoaded += 1;
		
		gridReady = true;
	}
	
	public virtual void OnDrawGizmos ()
	{
		// Drawing in local space makes each cube match a node's spawn offset.
		Gizmos.matrix = transform.localToWorldMatrix;
		
		for(int r = 0; r < rows; r++)
		{
			for(int c = 0; c < cols; c++)
			{
				Gizmos.color = new Color(1, 0, 1, 0.5f);
				Gizmos.DrawCube(new Vector3(xSpacing * c, 0, -ySpacing * r), new Vector3(4, 4, 4));
				
				Gizmos.color = new Color(0, 1, 1, 0.5f);
				Gizmos.DrawCube(new Vector3(xSpacing * c, 0, -ySpacing * r), new Vector3(0.25f, 5f, 0.25f));
			}
		}
	}
	
	public virtual bool SetSource (int r, int c)
	{
		if(Network.isClient)
			return false;
		
		// Returns false on clients and for rows or columns past the grid or without a node;
		// otherwise the node becomes a source and is switched on.
		if(grid is Array && r < grid.length && grid[r] != null)
		{
			Array row = grid[r] as Array;
			
			if(row != null && c < row.length && row[c] as PowerNode)
			{
				PowerNode node = row[c] as PowerNode;
				
				node.isSource = true;
				
				node.TurnOn(true);
				
				return true;
			}
		}
		
		return false;
	}
	
	public virtual bool SetSink (int r, int c)
	{
		if(grid is Array && r < grid.length && grid[r] != null)
		{
			Array row = grid[r] as Array;
			
			if(c < row.length && row[c] as PowerNode)
			{
				PowerNode node = row[c] as PowerNode;
				
				node.networkView.RPC("SetSink", RPCMode.AllBuffered);
				
				return true;
			}
		}
		
		return false;
	}
	
	public virtual PowerNode GetNode (int r, int c)
	{
		if(grid is Array && r < grid.length && grid[r] != null)
		{
			Array row = grid[r] as Array;
			
			if(c < row.length && row[c] as PowerNode)
			{
				PowerNode node = row[c] as PowerNode;
				
				return node;
			}
		}
		
		return null;
	}
}
