/*
 * Builds out a generated room: Awake adds it to a shared count of unloaded level pieces. Its child
 * walls and its doodad and blood spawn points are gathered right away if standAlone, or otherwise
 * after the InitializeRoom RPC. They are sorted by position so every peer indexes them the same
 * way. Start sets up lights locally and waits for that gathering. On anything but a client it then
 * picks doodads and wall panel layouts and sends them as buffered RPCs by index, so all peers
 * apply the same choices, and it counts the room as loaded.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
public class CustomRoom : MonoBehaviour
{
	/// <summary>
	/// When set, Awake gathers the room's children itself; otherwise gathering waits for the
	/// InitializeRoom RPC.
	/// </summary>
	public bool standAlone;
	
	public bool noDoors;
	public bool noWindows;
	/// <summary>
	/// Start rolls 0–1 per wall: below weightsDoor gives a door, below weightsDoor + weightsWindow
	/// a window, else solid. With 0.15 and 0.35, a roll of 0.3 gives a window and 0.6 gives solid.
	/// </summary>
	public float weightsDoor = 0.15f;
	public float weightsWindow = 0.35f;
	public GameObject lightTrigger;
	public float lightIntensity = 0.4f;
	public LightMode lightMode = LightMode.Auto;
	public float lightDestructionChance = 0.3f;
	
	public bool randomDoodads = true;
	public DoodadType doodadType = DoodadType.CityRoom;
	public float doodadSpawnChance = 0.5f;
	
	public float bloodSpawnChance;
	public float bloodAmountMax;
	public float bloodScaleMax;
	
	//Destroyable wall props
	public GameObject bottomLeftWall;
	public GameObject bottomRightWall;
	public GameObject leftCorner;
	public GameObject bottomCorner;
	public GameObject rightCorner;
	
	/// <summary>
	/// Set only at the end of AcquireRoomComponents; Start and the RPC coroutines spin on it so
	/// they never index the arrays before they are filled.
	/// </summary>
	bool componentsAcquired;
	
	Array walls = new Array();
	Array doodadSpawnLocations = new Array();
	Array bloodSpawnLocations = new Array();
	
	public virtual void Awake ()
	{
		NetworkLevelLoad.networkLevelLoad.levelGenUnloaded += 1;
		if (standAlone)
			StartCoroutine(AcquireRoomComponents());
	}
	
	public virtual IEnumerator Start ()
	{
		// Each light is destroyed or dimmed with local random numbers that are not sent over the
		// network.
		var lightArray = GetComponentsInChildren(typeof(Light));
		for (int i=0; i < lightArray.Length; i++)
			if (Random.Range(0f, 1f) < lightDestructionChance)
				Destroy(((Light)lightArray[i]).gameObject);
			else
				((Light)lightArray[i]).intensity = lightIntensity;
			
		switch(lightMode)
		{
		case LightMode.AlwaysOff:
			if (lightTrigger)
				Destroy(lightTrigger);
		break;
					
		case LightMode.AlwaysOn:							
			if (lightTrigger)
			{
				// AlwaysOn keeps the trigger object but disables every Behaviour on it.
				var enabledComponents = lightTrigger.GetComponents(typeof(Behaviour));
				for (int i=0; i < enabledComponents.Length; i++)
					((Behaviour)enabledComponents[i]).enabled = false;
			}
			
			var remainingLights = GetComponentsInChildren(typeof(Light));
			for (int i=0; i < remainingLights.Length; i++)
				if (((Light)remainingLights[i]).GetComponent(typeof(LightHandler)))
				{
					((LightHandler)((Light)remainingLights[i]).GetComponent(typeof(LightHandler))).SetSwitch(new StateTrigger(0, null));
					((LightHandler)((Light)remainingLights[i]).GetComponent(typeof(LightHandler))).EnablePresenceTrigger(false);
				}
		break;
		
		case LightMode.Auto:
		break;
		}
		
		// Nothing below may run until the walls and spawn points have been gathered and sorted.
		while (!componentsAcquired)
			yield return null;
		
		// Blood is chosen per peer with local random numbers and is not sent by RPC.
		for (int i=0; i < bloodSpawnLocations.length; i++)
		{
			if ((Transform)bloodSpawnLocations[i] && Random.Range(0f, 1f) < bloodSpawnChance)
				SpawnBlood((int)Random.Range(1f, bloodAmountMax), ((Transform)bloodSpawnLocations[i]).position);
		}
		
		// Only a non-client makes the random doodad and wall choices; other peers receive them
		// through buffered RPCs.
		if ( !Network.isClient )
		{
			if (randomDoodads && doodadSpawnLocations.length > 0)
			{
				for (int i=0; i < doodadSpawnLocations.length; i++)
				{
					if ((Transform)doodadSpawnLocations[i] && Random.Range(0f, 1f) < doodadSpawnChance)
					{						
						// A 0–1 ratio is sent instead of an index; each peer scales it by its own
						// library length in SpawnDoodad.
						var doodadIndexRatio = Random.Range(0f, 1f);
						networkView.RPC("SpawnDoodad", RPCMode.AllBuffered, i, doodadIndexRatio);
					}
				}
			}
			
			// Sent after the SpawnDoodad calls so the spawn-point markers are removed once doodads
			// are queued.
			networkView.RPC("DeleteDoodadLocations", RPCMode.AllBuffered);
			
			// A room without walls still counts as loaded before the coroutine ends.
			if (walls.length <= 0)
			{
				NetworkLevelLoad.networkLevelLoad.levelGenLoaded += 1;
				yield break;
			}
			// Marks walls that already have a layout so the weighted loop below skips them.
			var placedLocations = new bool[walls.length];
			for (int i=0; i < placedLocations.Length; i++)
				placedLocations[i] = false;
			
			if (!noDoors)
			{
				//Define a wall to be an entrance
				var doorNum = Random.Range(0, walls.length);
				var iterate = doorNum;
				// If the chosen entry is missing, the first existing wall becomes the door. If
				// none is found, iterate keeps doorNum and every wall is marked placed, so no wall
				// gets a layout.
				if (!(doorNum < walls.length && (CustomWall)walls[doorNum] && ((CustomWall)walls[doorNum]).GetComponent(typeof(CustomWall))))
				{
					for (int i=0; i < walls.length; i++)
						if ((CustomWall)walls[i])
						{
							iterate = i;
							break;
						}
					if (iterate == doorNum)
						for (int i=0; i < placedLocations.Length; i++)
							placedLocations[i] = true;
					else
					{
						SetDoor(iterate);
						placedLocations[iterate] = true;
					}
				}
				else
				{
					SetDoor(iterate);
					placedLocations[iterate] = true;
				}
			}
			
			for (int i=0; i < placedLocations.Length; i++)
			{
				if (placedLocations[i]) continue;
				
				var weighting = Random.Range(0f, 1f);
				
				if (weighting < weightsDoor && !noDoors)
					SetDoor(i);
				else if (weighting < (weightsDoor + weightsWindow) && !noWindows)
					SetWindow(i);
				else
					SetSolid(i);
			}
			
			NetworkLevelLoad.networkLevelLoad.levelGenLoaded += 1;
			// Waits one frame so the buffered wall RPCs can run before the object is toggled.
			yield return null;
			
			//This is done so the collider can properly reupdate itself
			gameObject.SetActive(false);
			gameObject.SetActive(true);
		}
	}
	
	//Used to hook in destroying the bottom half of a room
	[RPC] public virtual IEnumerator InitializeRoom (bool destroyBL, bool destroyBR, NetworkViewID nvid)
	{
		if (destroyBL)
			DestroyBottomLeft();
		if (destroyBR)
			DestroyBottomRight();
		if (nvid != NetworkViewID.unassigned)
		{
			var parentView = NetworkView.Find(nvid);
			if (parentView)
				transform.parent = parentView.transform;
		}
		
		// Waiting one frame lets the Destroy calls above take effect, so removed walls are not
		// collected as children.
		yield return null;
		StartCoroutine(AcquireRoomComponents());
	}
	
	/// <summary>
	/// Only direct children are scanned. Walls are found by their CustomWall component, and the two
	/// marker objects by name, whose own children become spawn points. Each list is then ordered by
	/// repeated selection of the largest x*1000 + z.
	/// </summary>
	public virtual IEnumerator AcquireRoomComponents ()
	{		
		var tempWalls = new Array();
		var tempDoodads = new Array();
		var tempBlood = new Array();
		
		walls = new Array();
		doodadSpawnLocations = new Array();
		bloodSpawnLocations = new Array();
		
		foreach (Transform child in transform)
		{	
			if (child.GetComponent(typeof(CustomWall)))
				tempWalls.Add(child);
			else if (child.gameObject.name == "SpawnDoodad")
				// For each Doodad spawn location, add each GameObject
				// under it into the array.
				for (int i=0; i < child.childCount; i++)
					tempDoodads.Add(child.GetChild(i));
			else if (child.gameObject.name == "SpawnBlood")
				// For each Blood spawn location, add each GameObject
				// under it into the array.
				for (int i=0; i < child.childCount; i++)
					tempBlood.Add(child.GetChild(i));
		}
		
		yield return null;
		
		// Selection sort, largest key first. A wall at x=2, z=5 (2005) comes before one at x=1,
		// z=9 (1009).
		while (tempWalls.length > 0)
		{
			int index = -1;
			// Starting at int.MinValue lets the first candidate always win the comparison.
			int hashTracker = int.MinValue;
			
			//Add all the walls, but sort them by their transform's XZ components. Used to keep them consistent across all clients.
			for (var i=0; i < tempWalls.length; i++)
			{
				var wallHash = ((((Transform)tempWalls[i]).transform.position.x * 1000) + ((Transform)tempWalls[i]).transform.position.z);
				if (wallHash > hashTracker)
				{
					hashTracker = (int)wallHash;
					index = i;
				}
			}
			
			// If no candidate was selected the loop stops instead of spinning forever.
			if (index < tempWalls.length && index >= 0 && (Transform)tempWalls[index] && ((Transform)tempWalls[index]).GetComponent(typeof(CustomWall)))
			{
				walls.Add(((Transform)tempWalls[index]).GetComponent(typeof(CustomWall)));
				tempWalls.RemoveAt(index);
			}
			else break;
		}
		
		while (tempDoodads.length > 0)
		{
			int index = -1;
			int hashTracker = int.MinValue;
			
			//Add all the doodads, but sort them by their transform's XZ components. Used to keep them consistent across all clients.
			for (var i=0; i < tempDoodads.length; i++)
			{
				var doodadHash = ((((Transform)tempDoodads[i]).transform.position.x * 1000) + ((Transform)tempDoodads[i]).transform.position.z);
				if (doodadHash > hashTracker)
				{
					hashTracker = (int)doodadHash;
					index = i;
				}
			}
			
			if (index < tempDoodads.length && index >= 0 && (Transform)tempDoodads[index])
			{
				doodadSpawnLocations.Add(((Transform)tempDoodads[index]).transform);
				tempDoodads.RemoveAt(index);
			}
			else break;
		}
		
		while (tempBlood.length > 0)
		{
			int index = -1;
			int hashTracker = int.MinValue;
			
			//Add all the blood locations, but sort them by their transform's XZ components. Used to keep them consistent across all clients.
			for (var i=0; i < tempBlood.length; i++)
			{
				var bloodHash = ((((Transform)tempBlood[i]).transform.position.x * 1000) + ((Transform)tempBlood[i]).transform.position.z);
				if (bloodHash > hashTracker)
				{
					hashTracker = (int)bloodHash;
					index = i;
				}
			}
						
			if (index < tempBlood.length && index >= 0 && (Transform)tempBlood[index])
			{
				bloodSpawnLocations.Add(((Transform)tempBlood[index]).transform);
				tempBlood.RemoveAt(index);
			}
			else break;
		}
		
		componentsAcquired = true;
	}
	
	//Alternative, three prefab sized convenience door function
	public virtual void SetDoor (int wallNum)
	{
		// Builds a three-panel wall with a door in the middle. Cases 0–2 make Solid-Door-Solid
		// half the time, and noWindows forces case 1.
		if (wallNum > walls.length || !(CustomWall)walls[wallNum]) return;
				
		var chance = (noWindows)? 1: Random.Range(0, 6);

		switch(chance)
		{
			case 0:
			case 1:
			case 2:
				SetWall(wallNum, CustomWallType.Solid, CustomWallType.Door, CustomWallType.Solid);
				break;
			case 3:
				SetWall(wallNum, CustomWallType.Window, CustomWallType.Door, CustomWallType.Solid);
				break;
			case 4:
				SetWall(wallNum, CustomWallType.Solid, CustomWallType.Door, CustomWallType.Window);
				break;
			case 5:
				SetWall(wallNum, CustomWallType.Window, CustomWallType.Door, CustomWallType.Window);
				break;
			default:
				SetWall(wallNum, CustomWallType.Solid, CustomWallType.Door, CustomWallType.Solid);
				break;	
		}
	}
	
	//Alternative, three prefab sized convenience window function
	public virtual void SetWindow (int wallNum)
	{
		if (wallNum > walls.length || !(CustomWall)walls[wallNum]) return;
		if (!((CustomWall)walls[wallNum]).GetComponent(typeof(CustomWall))) return;
		
		// Six equally likely layouts, each with at least one window.
		var chance = Random.Range(0, 6);
		
		switch(chance)
		{				
			case 0:
				SetWall(wallNum, CustomWallType.Window, CustomWallType.Solid, CustomWallType.Solid);
				break;
			case 1:
				SetWall(wallNum, CustomWallType.Solid, CustomWallType.Window, CustomWallType.Solid);
				break;
			case 2:
				SetWall(wallNum, CustomWallType.Solid, CustomWallType.Solid, CustomWallType.Window);
				break;
			case 3:
				SetWall(wallNum, CustomWallType.Window, CustomWallType.Window, CustomWallType.Window);
				break;
			case 4:
				SetWall(wallNum, CustomWallType.Window, CustomWallType.Window, CustomWallType.Solid);
				break;
			case 5:
				SetWall(wallNum, CustomWallType.Solid, CustomWallType.Window, CustomWallType.Window);
				break;
			default:
				SetWall(wallNum, CustomWallType.Solid, CustomWallType.Window, CustomWallType.Solid);
				break;	
		}
	}
	
	//Alternative, no different from previous but included for intuition
	public virtual void SetSolid (int wallNum)
	{
		if (wallNum > walls.length || !(CustomWall)walls[wallNum]) return;
		
		SetWall(wallNum, CustomWallType.Solid, CustomWallType.Solid, CustomWallType.Solid);			
	}
	
	//The magic that sets walls.
	public virtual void SetWall (int wallNum, CustomWallType panelL, CustomWallType panelM, CustomWallType panelR)
	{
		var intL = (int)panelL;
		var intM = (int)panelM;
		var intR = (int)panelR;
		networkView.RPC("SetWallRPC", RPCMode.AllBuffered, wallNum, intL, intM, intR);
	}
	
	[RPC] public virtual IEnumerator SetWallRPC (int wallNum, int panelL, int panelM, int panelR)
	{
		// A buffered call can arrive before the walls are gathered, so it waits.
		while (!componentsAcquired)
			yield return null;
			
		// An index past the gathered walls is ignored.
		if (walls.length <= wallNum) yield break;
		
		var wall = (CustomWall)walls[wallNum];

		if (wall)
			wall.SetWall(panelL, panelM, panelR);
	}	
	
	[RPC] public virtual IEnumerator SpawnDoodad (int doodadLocationIndex, float doodadIndexRatio)
	{				
		if (!LevelDataLibrary.levelDataLibrary) yield break;
		
		while (!componentsAcquired || !LevelManager.levelManager)
			yield return null;
		
		// With a library length of 5 and a ratio of 0.73, the index is (int)3.65 = 3.
		var doodadIndex = (int)(LevelDataLibrary.levelDataLibrary.DoodadLibIndexLength((int)doodadType) * doodadIndexRatio);
		var doodad = LevelDataLibrary.levelDataLibrary.LookUpDoodad((int)doodadType, doodadIndex);
		
		// The location index refers to the sorted order, which is the same on every peer.
		Transform tf = (Transform)doodadSpawnLocations[doodadLocationIndex];
		
		if (doodad && tf)
		{
			GameObject newObject;
			newObject = (GameObject)Instantiate(doodad, tf.position, tf.rotation);
			newObject.transform.parent = transform;
		}
	}

	
	[RPC] public virtual IEnumerator DeleteDoodadLocations ()
	{
		while (!componentsAcquired || !LevelManager.levelManager)
			yield return null;
		
		// Destroys every marker object and drops the list.
		foreach (Transform tf in doodadSpawnLocations)
			Destroy(tf.gameObject);
		doodadSpawnLocations = null;
	}
	
	//Spawns a convenient blood decal on a wall.
	public virtual void SpawnBlood (int amount, Vector3 spawnLoc)
	{
		if (!LevelDataLibrary.levelDataLibrary) return;
		
		for (var i=0; i < amount; i++)
		{
			GameObject newBlood = LevelDataLibrary.levelDataLibrary.RandomBloodDecal();
			GameObject newBloodInstance = (GameObject)Instantiate(newBlood, spawnLoc, transform.rotation);
			newBloodInstance.transform.parent = transform;
			// Random x and z scale between 0.2 and bloodScaleMax with y fixed at 1; local y is
			// then set to 0.05 inside the room.
			newBloodInstance.transform.localScale = new Vector3(Random.Range(0.2f, bloodScaleMax), 1, Random.Range(0.2f, bloodScaleMax));
			newBloodInstance.transform.localPosition = new Vector3(newBloodInstance.transform.localPosition.x, 0.05f, newBloodInstance.transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Both bottom variants destroy the shared bottomCorner.
	/// </summary>
	[RPC] public virtual void DestroyBottomLeft ()
	{
		Destroy(bottomLeftWall);
		Destroy(bottomCorner);
		Destroy(leftCorner);
	}
	
	[RPC] public virtual void DestroyBottomRight ()
	{
		Destroy(bottomRightWall);
		Destroy(bottomCorner);
		Destroy(rightCorner);
	}
	
	/// <summary>
	/// Waits until both level singletons exist, then maps the setting to the doodad category used
	/// by SpawnDoodad.
	/// </summary>
	public virtual IEnumerator SetDoodadType (CustomRoomSetting setting)
	{
		while (!LevelManager.levelManager || !LevelDataLibrary.levelDataLibrary)
			yield return null;
		
		doodadType = LevelDataLibrary.levelDataLibrary.SettingToDoodadType(setting);
	}
}
