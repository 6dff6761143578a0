/*
 * Start runs only on the server: it network-spawns security droids along shared waypoints and
 * repair droids in numbers set by difficulty. Update runs on every peer that is not a client and
 * checks once a second: it advances the patrol in lockstep, adds repair progress for civilians
 * near a search point, and sends the rounded percentage to all peers. Progress above 25 opens the
 * outer door and progress above 99 opens the inner door, each once, through RPCs run on all peers.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(NetworkView))]
public class FortressDroidManager : MonoBehaviour
{
	public GameObject securityDroidPrefab;
	public Transform[] securityDroidWaypointTransforms;
	public GameObject[] repairDroidPrefabs;
	public Transform repairDroidSpawnParent;
	public Transform repairDroidDestinationSearch;
	public TextMesh progressText;
	public DoorHandler outerDoor;
	public DoorHandler innerDoor;
	public AstarManager outerGraphOpen;
	public AstarManager outerGraphClose;
	
	/// <summary>
	/// Positions copied from securityDroidWaypointTransforms; each droid gets the whole array and
	/// starts at its own index.
	/// </summary>
	Vector3[] securityDroidWaypoints;
	UnityScript.Lang.Array securityDroidArray = new UnityScript.Lang.Array();
	float checkTimer;
	float progress;
	bool outerDoorOpened;
	bool innerDoorOpened;
	
	public IEnumerator Start ()
	{
		//Error checking
		if(!Network.isServer)
			yield break;
		
		outerGraphClose.RescanGraph(0.0f);
		//Init security droids
		securityDroidWaypoints = new Vector3[securityDroidWaypointTransforms.Length];
		int i = 0;
		foreach(Transform wpt in securityDroidWaypointTransforms)
		{
			securityDroidWaypoints[i] = wpt.position;
			i++;
		}
		
		for(int j = 0; j < securityDroidWaypoints.Length; j++)
		{
			GameObject droid = Network.Instantiate(securityDroidPrefab, securityDroidWaypoints[j], Quaternion.identity, 0) as GameObject;
			SecurityDroidPatrol patrol = droid.GetComponent(typeof(SecurityDroidPatrol)) as SecurityDroidPatrol;
			if(patrol)
			{
				patrol.SetWaypoints(securityDroidWaypoints);
				// Droid j starts from waypoint j, so the droids are spread one per waypoint along
				// the shared route.
				patrol.SetWaypointIndex(j);
				securityDroidArray.Add(patrol);
			}
		}
		
		//Init repair droids
		while(!LevelManager.levelManager || LevelManager.levelManager.spawnLocations.length <= 0)
			yield return null;
		
		
		
		// Reached only once LevelManager exists and has at least one spawn location, which the
		// random droids below index into.
		int k = 0;
		Vector3[] repairDroidStartLocations = new Vector3[repairDroidSpawnParent.childCount];
		foreach(Transform t in repairDroidSpawnParent.transform)
		{
			if(t == repairDroidSpawnParent)
				continue;
			
			repairDroidStartLocations[k] = t.position;
			k++;
		}
		
		// Difficulty splits droids between the fixed spawn points and random level spawn
		// locations: Medium 2+3, Hard 3+2, Insane 3+1, and any other difficulty 1+5.
		int repairDroidCount = 0;
		int randomDroidCount = 0;
		Difficulty diff = LevelManager.levelManager.difficulty;
		if(diff == Difficulty.Medium)
		{
			repairDroidCount = 2;
			randomDroidCount = 3;
		}
		else if(diff == Difficulty.Hard)
		{
			repairDroidCount = 3;
			randomDroidCount = 2;
		}
		else if(diff == Difficulty.Insane)
		{
			repairDroidCount = 3;
			randomDroidCount = 1;
		}
		else
		{
			repairDroidCount = 1;
			randomDroidCount = 5;
		}
			
		for(int n = 0; n < repairDroidCount; n++)
		{
			int spawnLocIndex = UnityEngine.Random.Range(0, repairDroidStartLocations.Length);
			int spawnIndex = UnityEngine.Random.Range(0, repairDroidPrefabs.Length);
			Network.Instantiate(repairDroidPrefabs[spawnIndex],repairDroidStartLocations[spawnLocIndex],Quaternion.identity,0);
		}
		
		UnityScript.Lang.Array spawnLocations = LevelManager.levelManager.spawnLocations;
		for(int n = 0; n < randomDroidCount; n++)
		{
			int spawnPointIndex = (int)Mathf.Floor(Random.Range(0,spawnLocations.length));
			Transform locObject = spawnLocations[spawnPointIndex] as Transform;
			int spawnIndex = Random.Range(0, repairDroidPrefabs.Length);
			Network.Instantiate(repairDroidPrefabs[spawnIndex],locObject.position, Quaternion.identity,0);
		}
	}
	
	public void Update ()
	{
		if(Network.isClient)
			return;
		
		// checkTimer starts at 0, so the first check runs on the first frame, and later checks
		// follow about one second apart.
		if(Time.time > checkTimer)
		{
			checkTimer = Time.time + 1.0f;

			int count = 0;
			for(int i = 0; i < securityDroidArray.length; i++)
			{
				// A destroyed droid fails this test; removing it and stepping i back keeps the
				// following element from being skipped.
				if(!(securityDroidArray[i] as SecurityDroidPatrol))
				{
					securityDroidArray.RemoveAt(i);
					i--;
					continue;
				}
				
				SecurityDroidPatrol patrol = (SecurityDroidPatrol)securityDroidArray[i];
				if(patrol.WaitingAtWaypoint())
					count++;
			}
			
			// True only when every remaining droid waits at its waypoint, so the patrol moves on
			// together; with no droids left it is also true, but the loop does nothing.
			if(count >= securityDroidArray.length)
			{
				foreach(var secDroid in securityDroidArray)
				{
					SecurityDroidPatrol patrol = (SecurityDroidPatrol)secDroid;
					patrol.FlyToNextWaypoint(40.0f);
				}
			}
			
			if(!outerDoorOpened && progress > 25.0f)
			{
				outerDoorOpened = true;
				networkView.RPC("OpenOuterDoor",RPCMode.All);
			}
			
			if(!innerDoorOpened && progress > 99.0f)
			{
				innerDoorOpened = true;
				Variables.variables.ModifyAdd("BridgeOpened",1.0f);
				networkView.RPC("OpenInnerDoor",RPCMode.All);
			}
			
			//Check for repair progresses
			var checkers = Physics.OverlapSphere(repairDroidDestinationSearch.position,15.0f,1 << LayerMask.NameToLayer("NPCHuman"));
			foreach(var check in checkers)
			{
				if(check.tag == "Civilian" && check.isTrigger && check.networkView)
				{
					// Each qualifying civilian adds 0.02 plus 0.008 per level on each check. For
					// example, one level-5 civilian adds 0.06 a second and passes 25 after about
					// 417 checks.
					progress += 0.02f + 0.008f * ((CharacterStatus)check.GetComponent(typeof(CharacterStatus))).level; 
				}
			}
			
			networkView.RPC("SyncProgress",RPCMode.All,Mathf.Clamp(Mathf.RoundToInt(progress),0,100));
		}
	}
	
	[RPC]
	public void OpenOuterDoor()
	{
		outerDoor.SetScenery(true);
		// Every peer opens the door visually; only the server rescans the open-state graph.
		if(Network.isServer)
			outerGraphOpen.RescanGraph(5.0f);
	}
	
	[RPC]
	public void OpenInnerDoor()
	{
		innerDoor.SetScenery(true);
	}
	
	[RPC]
	public void SyncProgress(int percent)
	{
		progressText.text = percent+"%";
	}
}
