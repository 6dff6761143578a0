/*
 * Runs a networked co-op zombie level, with most of the work done on the host. Awake builds the
 * main camera, scales the zombie spawn tables by per-difficulty modifiers and loads default
 * prefabs from Resources. SpawnLevelObjects then places quest items and gear on tagged points and
 * asks every machine to capture a minimap. StartLevel picks random prefab subsets per tier,
 * broadcasts the difficulty through StartLevelRPC and spawns each connected player's avatar. After
 * the level starts, Update on the host checks mission objectives against the shared Variables
 * table, advances missions through buffered RPCs, launches SpawnZombies waves when
 * randomSpawnTimer runs out and swaps the console message queues, while clients receive state
 * through the RPC methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Type = System.Type;

//Level - controls player spawning, item spawning, briefing, objectives, and game end conditions.
[Serializable]
[RequireComponent(typeof (NetworkView))]
public class LevelManager : MonoBehaviour
{
	/// <summary>
	/// Static handle to the running manager, assigned first thing in Awake; Start waits until it is
	/// set.
	/// </summary>
	[NonSerialized] public static LevelManager levelManager;
	public static bool displayObjectives = true;
	/// <summary>
	/// Playlist that StartLevelRPC switches to two seconds after the level starts, unless it is
	/// already the current playlist.
	/// </summary>
	public string playlistName;

	/// <summary>
	/// Entry for this machine's player; SendChat reads its name and color, and UpdatePlayerAvatar
	/// sets its avatar when the NetworkPlayer matches Network.player.
	/// </summary>
	[HideInInspector] public PlayerInfo localPlayer;

	/// <summary>
	/// Assigned in the Inspector; its contents are not read by the code in this class.
	/// </summary>
	public CustomRoomSetting customRoomSetting;

	//Level Objects
	public Camera minimapCam;
	/// <summary>
	/// Instantiated once in Awake at -1000 on every axis; its RTSCamera and Skybox components, if
	/// present, are set up right away.
	/// </summary>
	public GameObject mainCameraPrefab;
	public Material mainCameraSkybox;
	/// <summary>
	/// When true, Start switches the music to the "Lobby" playlist once the level has loaded.
	/// </summary>
	public bool useLobby = true;

	//Players
	[HideInInspector] public Difficulty difficulty = Difficulty.Easy;
	/// <summary>
	/// Set by StartLevelRPC on each machine; SpawnZombies measures elapsed level time from this
	/// value.
	/// </summary>
	[HideInInspector] public float startTime;
	/// <summary>
	/// When true, Awake replaces playerPrefab with the four named hero prefabs from Resources.
	/// </summary>
	public bool useDefaultPlayerPrefabs = true;
	/// <summary>
	/// Indexed by PlayerInfo.spec; with the default list, spec 0 is Marine, 1 Demo, 2 BlackOps and
	/// 3 Cyborg.
	/// </summary>
	public GameObject[] playerPrefab;
	/// <summary>
	/// Assigned in the Inspector; the code in this class never reads it.
	/// </summary>
	public GameObject HUDGUI;
	/// <summary>
	/// Spawn point that StartLevel passes for every player; SpawnPlayerJoin uses it only when no
	/// zombie spawn locations exist.
	/// </summary>
	public GameObject playerSpawnLocation;
	/// <summary>
	/// When set, each avatar spawned by SpawnPlayer is ordered to walk here one frame after it
	/// spawns.
	/// </summary>
	public GameObject playerWalkToLocation;
	/// <summary>
	/// Assigned in the Inspector; the code in this class never reads it.
	/// </summary>
	public bool flashlightsOn = false;

	//Items
	public bool useDefaultGearPrefabs = true;
	/// <summary>
	/// Gear spawn table; each entry's count says how many random picks from its itemPrefabs are
	/// placed by SpawnLevelObjects.
	/// </summary>
	public ItemSpawn[] items;
	/// <summary>
	/// Parallel to questItemsCount: questItems[j] is placed questItemsCount[j] times, and entries
	/// with no matching count are skipped.
	/// </summary>
	public GameObject[] questItems;
	public int[] questItemsCount;

	//Zombies
	public bool useDefaultZombiePrefabs = true;
	/// <summary>
	/// Prefab used for every basic zombie in a wave; the tiered prefabs are spawned on top of it.
	/// </summary>
	public GameObject basicZombiePrefab;

	/// <summary>
	/// Candidate prefabs for tier 1; StartLevel copies at most typeLimit of them into tier1Subset.
	/// </summary>
	public GameObject[] tier1Prefabs;
	/// <summary>
	/// One modifier per difficulty index, folded into tier1Params once by CalculateSpawnParams in
	/// Awake.
	/// </summary>
	public SpawnModifiers[] tier1ParamMods = new SpawnModifiers[4];
	/// <summary>
	/// Candidate prefabs for tier 2, filtered into tier2Subset the same way as tier 1.
	/// </summary>
	public GameObject[] tier2Prefabs;
	/// <summary>
	/// Per-difficulty modifiers for tier2Params, applied in Awake.
	/// </summary>
	public SpawnModifiers[] tier2ParamMods = new SpawnModifiers[4];
	/// <summary>
	/// Candidate boss prefabs; tier3Subset holds the ones actually used.
	/// </summary>
	public GameObject[] tier3Prefabs;
	/// <summary>
	/// Per-difficulty modifiers for the boss table, applied in Awake.
	/// </summary>
	public SpawnModifiers[] tier3ParamMods = new SpawnModifiers[4];

	/// <summary>
	/// One SpawnParams per difficulty index (0 to 3); SpawnZombies clamps the difficulty into this
	/// range, but StartLevel indexes it directly.
	/// </summary>
	SpawnParams[] tier1Params = new[]{new SpawnParams(4, 120, 1200, 0.1f, 0.3f), new SpawnParams(4, 120, 1200, 0.1f, 0.35f), new SpawnParams(4, 120, 1200, 0.2f, 0.4f), new SpawnParams(4, 120, 1200, 0.2f, 0.4f)};
	/// <summary>
	/// Tier 2 table, indexed by difficulty like tier1Params.
	/// </summary>
	SpawnParams[] tier2Params = new[]{new SpawnParams(4, 240, 1800, 0.1f, 0.2f), 	new SpawnParams(4, 240, 1800, 0.1f, 0.2f), new SpawnParams(4, 240, 1800, 0.15f, 0.25f), new SpawnParams(4, 240, 1800, 0.2f, 0.3f)};

	/// <summary>
	/// Boss table: startTime sets the first boss time, and maxTime is scaled for each later boss in
	/// SpawnZombies.
	/// </summary>
	SpawnParams[] tier3Params = new[]{new SpawnParams(0, 600, 480, 0, 0), new SpawnParams(100, 600, 480, 0, 0), new SpawnParams(100, 480, 400, 0, 0), new SpawnParams(100, 400, 360, 0, 0)};

	/// <summary>
	/// Prefabs chosen for this run by StartLevel; SpawnZombies draws tiered zombies only from these
	/// subsets.
	/// </summary>
	Array tier1Subset = new Array();
	Array tier2Subset = new Array();
	Array tier3Subset = new Array();

	/// <summary>
	/// Recounted from "BasicZombie"-tagged objects at the start of each SpawnZombies call and
	/// pushed to clients.
	/// </summary>
	[HideInInspector] public int zombieCount;
	/// <summary>
	/// Level given to every zombie in the current wave through QuickLevelUp; it grows with elapsed
	/// minutes.
	/// </summary>
	[HideInInspector] public int zombieLevel;
	/// <summary>
	/// Blocks basic, tier 1 and tier 2 spawns once reached, but not bosses; it also scales the
	/// delay between bosses.
	/// </summary>
	public int zombieCap = 100;
	/// <summary>
	/// Upper clamp for zombieLevel.
	/// </summary>
	public int zombieMaxLevel = 30;
	/// <summary>
	/// Base wave gap: the next wave waits randomSpawnPeriod - 6 + wave size seconds, so 10 with a
	/// 3-zombie wave gives 7 s.
	/// </summary>
	public float randomSpawnPeriod = 10;
	/// <summary>
	/// Multiplied into spawnIncreaseRate per difficulty in Awake; entries beyond the rate array are
	/// ignored.
	/// </summary>
	public float[] spawnIncreaseMult = new[]{1f, 1f, 1f, 1f};
	/// <summary>
	/// Multiplied into levelIncreaseRate per difficulty in Awake.
	/// </summary>
	public float[] levelIncreaseMult = new[]{1f, 1f, 1f, 1f};
	/// <summary>
	/// Basic zombies per wave gained per minute; at difficulty 3 after 20 minutes, 20 × 0.3 gives 6
	/// per wave.
	/// </summary>
	float[] spawnIncreaseRate = new[]{0.15f, 0.2f, 0.25f, 0.3f};
	/// <summary>
	/// Zombie levels gained per minute; difficulty 0 keeps zombies at level 0, and difficulty 1
	/// reaches level 10 after 40 minutes.
	/// </summary>
	float[] levelIncreaseRate = new[]{0f, 0.25f, 0.5f, 0.75f};
	/// <summary>
	/// Transforms of "SpawnZombies"-tagged objects, collected on the host; they are used both for
	/// waves and for players joining late.
	/// </summary>
	[HideInInspector] public Array spawnLocations = new Array();

	float spawnDelayEnd;
	/// <summary>
	/// Absolute Time.time after which Update starts another SpawnZombies wave.
	/// </summary>
	float randomSpawnTimer;
	/// <summary>
	/// Absolute Time.time after which the next boss may spawn; StartLevel sets it first, and each
	/// boss spawn pushes it forward.
	/// </summary>
	float bossTimer;
	/// <summary>
	/// When true, prefab subsets take the first typeLimit prefabs in list order instead of a random
	/// sample.
	/// </summary>
	bool useDeterministicSpawn = false;

	//Minimap
	[HideInInspector] public Texture minimapImage;
	/// <summary>
	/// Map size in world units; Awake derives the RTS camera bounds from it.
	/// </summary>
	public Vector2 mapBounds;

	//Chat
	[HideInInspector] public Array chatEntries = new Array();
	/// <summary>
	/// StoreChat keeps at most this many lines, newest first.
	/// </summary>
	int chatMaxLength = 5;
	/// <summary>
	/// Chat lines older than this many seconds are dropped in Update.
	/// </summary>
	float chatDeleteTime = 10;

	//Transmissions
	[HideInInspector] public TransmissionType transmissionType;
	/// <summary>
	/// Sender shown with the current transmission; set from the SendTransmission arguments.
	/// </summary>
	[HideInInspector] public string transmissionSender;
	[HideInInspector] public string transmissionText;
	[HideInInspector] public Texture transmissionPortrait;

	//Briefing
	public BriefingData[] briefingData;

	//Mission
	public Mission[] missions;
	/// <summary>
	/// Index of the current mission; MissionUpdate moving it to missions.Length or beyond ends the
	/// game.
	/// </summary>
	int missionIndex;

	/// <summary>
	/// Double buffer: AddMessage fills pendingMessages during a frame, and UpdateMessages moves
	/// that whole batch into activeMessages at the end of the frame.
	/// </summary>
	[HideInInspector] public Array pendingMessages = new Array();
	[HideInInspector] public Array activeMessages = new Array();

	//Lists all players
	[HideInInspector] public Array playerList = new Array();

	/// <summary>
	/// Gates Update's host logic; it is set by StartLevelRPC, or immediately by StartLevel on
	/// clients.
	/// </summary>
	[HideInInspector] public bool levelStarted;
	/// <summary>
	/// Start waits until this is true before it touches the music.
	/// </summary>
	[HideInInspector] public bool levelLoaded;

	public virtual void Awake()
	{
		// Assigned before anything else so that code running later in Awake and other objects can
		// reach the static handle.
		levelManager = this;
		playerList = new Array();

		//Create main camera
		var camObj = (GameObject) Instantiate(mainCameraPrefab, -1000*Vector3.one, Quaternion.identity);
		// The camera setup only runs if the prefab produced an object.
		if (camObj)
		{
			// The bounds are inset from the map: a 100×80 map gives x from 2 to 98 and y from 0 to
			// 78.
			if (camObj.GetComponent(typeof(RTSCamera)))
			{
				((RTSCamera) camObj.GetComponent(typeof(RTSCamera))).cameraBounds = new Rect(2, 0, mapBounds.x-4, mapBounds.y-2);
			}

			// Applies the level's skybox material to the new camera when it has a Skybox
			// component.
			if (camObj.GetComponent(typeof(Skybox))) ((Skybox) camObj.GetComponent(typeof(Skybox))).material = mainCameraSkybox;
		}

		//Load GoogleFu data if data found
		foreach (var item in briefingData)
		{
			// Briefing text is replaced with the English column of the GoogleFu tooltip row only
			// when the table exists and the entry has a key; otherwise the Inspector text stays.
			var googleFuBase = GoogleFu.GF_Tooltips.Instance;
			if (googleFuBase != null && item.key.Length > 0)
			{
				var row = googleFuBase.GetRow(item.key);
				if (row != null) item.text = row._ENGLISH;
			}
		}
		// The rates are scaled in place once per Awake, so the multipliers must be set before the
		// scene starts.
		for (var i = 0; i < spawnIncreaseRate.Length; i++)
			if (i < spawnIncreaseMult.Length) spawnIncreaseRate[i] = spawnIncreaseRate[i]*spawnIncreaseMult[i];
		for (var i = 0; i < levelIncreaseRate.Length; i++)
			if (i < levelIncreaseMult.Length) levelIncreaseRate[i] = levelIncreaseRate[i]*levelIncreaseMult[i];

		// Each tier table is rewritten in place, so StartLevel and SpawnZombies see the modified
		// values.
		CalculateSpawnParams(tier1Params, tier1ParamMods);
		CalculateSpawnParams(tier2Params, tier2ParamMods);
		CalculateSpawnParams(tier3Params, tier3ParamMods);

		//Load prefabs from Resources instead of through inspector if it's set that way
		if (useDefaultPlayerPrefabs) ResetPlayerToDefault();
		// Overwrites any gear prefabs assigned in the Inspector, except for "White" items.
		if (useDefaultGearPrefabs) ResetGearToDefault();
		if (useDefaultZombiePrefabs) ResetZombieToDefault();
	}

	/// <summary>
	/// Applies each difficulty's modifier to the entry with the same index: typeLimit is added, the
	/// times are multiplied and truncated, and the chances are multiplied. Example: typeLimit 4
	/// with add -1 gives 3, and startTime 120 with multiplier 1.5 gives 180. Entries with no
	/// matching modifier are left unchanged.
	/// </summary>
	public virtual void CalculateSpawnParams(SpawnParams[] spawnParam, SpawnModifiers[] spawnMod)
	{
		for (var i = 0; i < spawnParam.Length; i++)
			if (i < spawnMod.Length)
			{
				spawnParam[i].typeLimit = spawnParam[i].typeLimit + spawnMod[i].typeLimitAdd;
				// The (int) cast truncates, so 120 × 0.33 = 39.6 becomes 39.
				spawnParam[i].startTime = (int) (spawnParam[i].startTime*spawnMod[i].startTimeMult);
				spawnParam[i].maxTime = (int) (spawnParam[i].maxTime*spawnMod[i].maxTimeMult);
				spawnParam[i].chanceL = spawnParam[i].chanceL*spawnMod[i].chanceLMult;
				spawnParam[i].chanceH = spawnParam[i].chanceH*spawnMod[i].chanceHMult;
			}
	}

	/// <summary>
	/// Loads one prefab per name in fixed order, so spec indices line up with the names; a name
	/// with no matching resource leaves a null slot.
	/// </summary>
	public virtual void ResetPlayerToDefault()
	{
		//Set spec prefabs
		playerPrefab = SetDefaultList("Characters/Heroes/", new[]{"Marine", "Demo", "BlackOps", "Cyborg"});
	}

	public virtual void ResetGearToDefault()
	{
		string path = null;
		//Set item prefabs
		foreach (var item in items)
		{
			// "White" items keep their Inspector prefabs; every other colour loads the whole
			// "Items/Gear/<colour>" folder.
			if (item.color == "White") continue;
			path = "Items/Gear/" + item.color;
			item.itemPrefabs = SetDefaultList(path);
		}
	}

	/// <summary>
	/// Each tier's candidate list becomes every asset in its Resources folder.
	/// </summary>
	public virtual void ResetZombieToDefault()
	{
		//Set zombie prefabs
		tier1Prefabs = SetDefaultList("Characters/Tier1/");
		tier2Prefabs = SetDefaultList("Characters/Tier2/");
		tier3Prefabs = SetDefaultList("Characters/Tier3/");
	}

	/// <summary>
	/// Loads every asset under the folder in the order Resources returns them; the folder must hold
	/// only GameObjects, or the cast throws.
	/// </summary>
	public virtual GameObject[] SetDefaultList(string path)
	{
		var res = Resources.LoadAll(path);
		var target = new GameObject[res.Length];
		for (var i = 0; i < target.Length; i++) target[i] = (GameObject) res[i];
		return target;
	}

	/// <summary>
	/// Builds one slot per name, in list order, by loading path + name.
	/// </summary>
	public virtual GameObject[] SetDefaultList(string path, string[] list)
	{
		var target = new GameObject[list.Length];
		for (var i = 0; i < target.Length; i++) target[i] = (GameObject) Resources.Load(path + list[i]);
		return target;
	}

	/// <summary>
	/// Host-side setup: collects zombie spawn points, places quest items and then gear on
	/// "SpawnItems" points, and finally triggers the minimap capture. Clients skip all of it.
	/// </summary>
	public virtual IEnumerator SpawnLevelObjects()
	{
		if (!Network.isClient)
		{
			//load spawn locations
			var spawnLocs = GameObject.FindGameObjectsWithTag("SpawnZombies");
			// Only objects that have a Transform are added, and the Transform itself is stored,
			// not the GameObject.
			foreach (var spawn in spawnLocs) if (spawn.GetComponent(typeof(Transform))) spawnLocations.Add(spawn.GetComponent(typeof(Transform)));

			spawnDelayEnd = Time.time + 3;

			//find the locations of the objects included in the level
			var itemLocations = GameObject.FindGameObjectsWithTag("SpawnItems");
			//throw the locations in an array
			var availableLocations = new Array();
			// A working copy of the item points; removing each point once it is used keeps two
			// items from sharing a point.
			foreach (var spawn in itemLocations) availableLocations.Add(spawn);

			//spawn quest items first
			for (var j = 0; j < questItems.Length; j++)
				if (questItems[j] && j < questItemsCount.Length)
				{
					// Stops placing quest items entirely once every point is taken.
					if (availableLocations.length <= 0) break;
					for (var i = 0; i < questItemsCount[j]; ++i)
					{
						// Picks a float between 0 and length - 1 and rounds it, giving an index
						// from 0 to length - 1; with 5 points the index is between 0 and 4.
						var ranLoc = Mathf.RoundToInt(Random.Range(0f, availableLocations.length - 1));
						Network.Instantiate(questItems[j], ((GameObject) availableLocations[ranLoc]).transform.position, ((GameObject) availableLocations[ranLoc]).transform.rotation, 0);
						availableLocations.RemoveAt(ranLoc);
						if (availableLocations.length <= 0) break;
					}
				}

			for (var j = 0; j < items.Length; j++)
			{
				// Skips null entries, entries with no prefabs and entries with a zero count; quest
				// items have already claimed their points by now.
				if (items[j] == null || items[j].itemPrefabs.Length <= 0 || items[j].count <= 0) continue;
				if (availableLocations.length <= 0) break;

				//spawn items at random
				for (var i = 0; i < items[j].count; ++i)
				{
					if (availableLocations.length <= 0) break;
					// The integer Random.Range excludes its maximum, so this index is always
					// inside itemPrefabs.
					var prefabIndex = Random.Range(0, items[j].itemPrefabs.Length);
					// A null prefab slot still uses up one of the count, but it leaves the point
					// free.
					if (!items[j].itemPrefabs[prefabIndex]) continue;
					var ranLoc = Mathf.RoundToInt(Random.Range(0f, availableLocations.length - 1));
					Network.Instantiate(items[j].itemPrefabs[prefabIndex], ((GameObject) availableLocations[ranLoc]).transform.position, ((GameObject) availableLocations[ranLoc]).transform.rotation, 0);
					availableLocations.RemoveAt(ranLoc);
				}
			}
			// Waits one frame so the objects just spawned exist before the minimap is rendered.
			yield return null;
			// Buffered, so players who join later also run SetMinimap.
			networkView.RPC("SetMinimap", RPCMode.AllBuffered);
		}
	}

	//////////////////////////////////////////////StartGame////////////////////////////////////////////////////////////
	public static Array RandomAssignPrefabSubset(GameObject[] listSuper, int size, bool isDeterministic)
	{
		Array subList;
		// Deterministic mode copies the first size entries, so size must not exceed
		// listSuper.Length.
		if (isDeterministic)
		{
			subList = new Array();
			for (var i = 0; i < size; i++) subList.Add(listSuper[i]);
			return subList;
		}
		// Samples without replacement from a copy; 5 prefabs with size 3 gives 3 distinct ones,
		// size 10 gives all 5 in random order, and size 0 gives an empty subset.
		var listToSample = new Array(listSuper);
		subList = new Array();
		while (subList.length < size && listToSample.length > 0)
		{
			var toTransfer = Random.Range(0, listToSample.length);
			subList.Add(listToSample[toTransfer]);
			listToSample.RemoveAt(toTransfer);
		}
		return subList;
	}

	//////////////////////////////////////////////LevelSetup///////////////////////////////////////////////////////////
	public virtual IEnumerator Start()
	{
		while (!levelManager || !levelLoaded) yield return null;

		// Switches to the lobby music unless "Lobby" is already the current playlist.
		if (useLobby)
		{
			var playlistController = PlaylistController.Instances[0];
			if (playlistController.CurrentPlaylist == null || playlistController.CurrentPlaylist != null && playlistController.PlaylistName != "Lobby")
			{
				MasterAudio.ChangePlaylistByName("Lobby", true);
			}
		}
	}

	//Moves camera and "highlights" the required areas
	public virtual void UpdateBriefing(int newIndex)
	{
		// Indices outside briefingData are ignored, as are null entries.
		if (newIndex >= briefingData.Length || newIndex < 0) return;
		var data = briefingData[newIndex];
		if (data == null) return;
		((RTSCamera) Camera.main.GetComponent(typeof(RTSCamera))).PanCameraToLookAt(new Vector2(data.cameraLoc.position.x, data.cameraLoc.position.z));
		// Every briefing step's arrows are turned off before the selected step's arrows are turned
		// on, so only one step is highlighted at a time.
		foreach (var b in briefingData)
			for (var i = 0; i < b.arrows.Length; ++i)
				b.arrows[i].active = false;
		for (var i = 0; i < data.arrows.Length; ++i) data.arrows[i].active = true;
	}

	///////////////////////////////////////////////////////Transmissions//////////////////////////////////////////////
	[RPC]
	public virtual IEnumerator SendTransmission(string _sender, string _transmissionText, string _portraitResource, TransmissionType _type)
	{
		// Key bindings are read before any waiting; the left-button binding is what dismisses the
		// message.
		var keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
		transmissionType = _type;
		transmissionSender = _sender;
		transmissionText = _transmissionText;
		transmissionPortrait = (Texture) Resources.Load(_portraitResource);

		// InGame and ClassicNoClick return at once and leave transmissionType set. Every other
		// type waits at least half a second, then waits for the left-button key to be released
		// before clearing the type.
		switch (_type)
		{
		case TransmissionType.InGame:
		case TransmissionType.ClassicNoClick: yield break;
		case TransmissionType.Classic:
		case TransmissionType.ClassicPaused:
		default:
			//wait a minimum of half a second
			yield return new WaitForSeconds(0.5f);
			//wait now until the Ok button is pressed
			while (!Input.GetKeyUp(keyBindings[(int)InputKey.LeftButton]))
			{
				// For ClassicPaused, the host asks for a pause on every frame while it waits and
				// releases the pause after the click.
				if (_type == TransmissionType.ClassicPaused && Network.isServer) NetworkLevelLoad.networkLevelLoad.RequestPause(true);
				yield return null;
			}
			transmissionType = TransmissionType.None;
			if (_type == TransmissionType.ClassicPaused && Network.isServer) NetworkLevelLoad.networkLevelLoad.RequestPause(false);
			break;
		}
	}

	///////////////////////////////////////////////////////Chat///////////////////////////////////////////////////////
	[RPC]
	public virtual void StoreChat(string message, string name, int color)
	{
		// Records the sender, color, arrival time and text; Update later uses sendTime to expire
		// the line.
		var entry = new ChatLine();
		entry.senderName = name;
		entry.senderColor = color;
		entry.sendTime = Time.time;
		entry.chatString = message;
		// Newest lines go to the front, so trimming at chatMaxLength drops the oldest ones.
		chatEntries.Unshift(entry);
		while (chatEntries.length > chatMaxLength) chatEntries.RemoveAt(chatMaxLength);
	}

	public virtual void SendChat(String message)
	{
		// RPCMode.All, so the sender stores its own line as well.
		networkView.RPC("StoreChat", RPCMode.All, message, localPlayer.name, localPlayer.color);
		// The whole message is matched exactly against the command words; it is broadcast as chat
		// either way.
		switch (message)
		{
		//temp cheat, will work only in offline game
		case "levelup":
			// Raises every player avatar that has a CharacterStatus by one level.
			foreach (PlayerInfo player in playerList)
				if (player.avatar && player.avatar.GetComponent(typeof(CharacterStatus)))
					((CharacterStatus) player.avatar.GetComponent(typeof(CharacterStatus))).QuickLevelUp(1);
			break;
		//temp cheat, will work only in offline game
		case "revive":
			foreach (PlayerInfo player in playerList)
				if (player.avatar && player.avatar.GetComponent(typeof(CharacterStatus))) StartCoroutine(((CharacterStatus) player.avatar.GetComponent(typeof(CharacterStatus))).ChangeVital(5, 1000f, null, 0, Vector3.zero, Vector3.zero, 2));
			break;
		//temp cheat, will work only in offline game
		case "restore":
			foreach (PlayerInfo player in playerList)
				if (player.avatar && player.avatar.GetComponent(typeof(CharacterStatus)))
				{
					var characterStatus = (CharacterStatus) player.avatar.GetComponent(typeof(CharacterStatus));
					// Refills health, energy and shields to their maximums and clears skill
					// cooldowns for every avatar.
					characterStatus.health = characterStatus.maxHealth;
					characterStatus.energy = characterStatus.maxEnergy;
					characterStatus.shields = characterStatus.maxShields;
					((CharacterSkill) characterStatus.GetComponent(typeof(CharacterSkill))).RefreshAllCooldowns();
				}

			break;
		}
	}

	///////////////////////////////////////////////////////Missions///////////////////////////////////////////////////
	public virtual int GetMissionIndex()
	{
		return missionIndex;
	}

	///////////////////////////////////////////////////////Player/////////////////////////////////////////////////////
	public virtual IEnumerator StartLevel()
	{
		// Clients only mark the level as started here; on the host, levelStarted is set by
		// StartLevelRPC.
		if (Network.isClient) levelStarted = true;
		yield return null;

		// Any table with fewer than four entries is replaced with default entries, so difficulty
		// indices 0 to 3 stay valid.
		if (tier1Params.Length < 4) tier1Params = new SpawnParams[]{new SpawnParams(), new SpawnParams(), new SpawnParams(), new SpawnParams()};

		if (tier2Params.Length < 4) tier2Params = new SpawnParams[]{new SpawnParams(), new SpawnParams(), new SpawnParams(), new SpawnParams()};

		if (tier3Params.Length < 4) tier3Params = new SpawnParams[]{new SpawnParams(), new SpawnParams(), new SpawnParams(), new SpawnParams()};

		// The first boss becomes possible startTime seconds after this call; a startTime of 480
		// means 480 s from now.
		bossTimer = Time.time + tier3Params[Mathf.Clamp((int) LevelManager.levelManager.difficulty, 0, tier3Params.Length -1)].startTime;

		// Each subset's size is the tier's typeLimit for the current difficulty; a typeLimit of 0
		// leaves the tier empty, so it never spawns.
		tier1Subset = RandomAssignPrefabSubset(tier1Prefabs, tier1Params[(int) difficulty].typeLimit, useDeterministicSpawn);
		tier2Subset = RandomAssignPrefabSubset(tier2Prefabs, tier2Params[(int) difficulty].typeLimit, useDeterministicSpawn);
		tier3Subset = RandomAssignPrefabSubset(tier3Prefabs, tier3Params[(int) difficulty].typeLimit, useDeterministicSpawn);

		yield return null;
		//start the game
		var _difficulty = (int) difficulty;
		// Buffered, so late joiners also receive the difficulty and the level start.
		networkView.RPC("StartLevelRPC", RPCMode.AllBuffered, _difficulty);

		//spawn all players:

		foreach (var player in Network.connections)
			//spawn player on all clients except the server:
			if (player != Network.player) StartCoroutine(SpawnPlayer(player, playerSpawnLocation));

		//spawn player for this machine
		StartCoroutine(SpawnPlayer(Network.player, playerSpawnLocation));
	}

	[RPC]
	public virtual void SyncDifficulty(int _difficulty)
	{
		difficulty = (Difficulty) _difficulty;
	}

	//////////////////////RPCs//////////////////////
	[RPC]
	public virtual IEnumerator StartLevelRPC(int _difficulty)
	{
		// Runs on every machine: it sets the difficulty, marks the level as started, records the
		// local start time and clears the briefing arrows.
		difficulty = (Difficulty) _difficulty;

		//remove all arrows from briefing
		levelStarted = true;
		startTime = Time.time;
		foreach (var briefing in briefingData)
			foreach (var arrow in briefing.arrows)
				arrow.active = false;

		// The level music starts two seconds after the start.
		yield return new WaitForSeconds(2f);
		//Play playlist if not null.
		var playlistController = PlaylistController.Instances[0];
		if (playlistController.CurrentPlaylist == null || playlistController.CurrentPlaylist != null && playlistController.PlaylistName != playlistName)
		{
			MasterAudio.ChangePlaylistByName(playlistName, true);
		}
	}

	///////////////////////////////////////////////////////Spawn/////////////////////////////////////////////////////
	public virtual IEnumerator SpawnPlayerJoin(NetworkPlayer player)
	{
		//spawn positions
		var position = default(Vector3);

		// Tries up to 10 random zombie spawn points and keeps the first one with no team-1 player
		// within 13 units; if all 10 are taken, the last pick is used anyway.
		if (spawnLocations.length > 0)
		{
			var spawnPointIndex = (int) Mathf.Floor(Random.Range(0f, spawnLocations.length));
			for (var i = 0; i < 10; i++)
			{
				var playerArray = Physics.OverlapSphere(((Transform) spawnLocations[spawnPointIndex]).position, 13, 1 << LayerMask.NameToLayer("PlayersTeam1"));
				if (playerArray.Length > 0) spawnPointIndex = (int) Mathf.Floor(Random.Range(0f, spawnLocations.length));
				else
				{
					break;
				}
			}
			position = ((Transform) spawnLocations[spawnPointIndex]).position;
		}
		else position = playerSpawnLocation.transform.position;

		//find player in player list
		var playerInfo = FindPlayer(player);

		//spawn new player
		GameObject avatar = null;
		// The prefab is chosen by the player's spec from the list sent through AddPlayer.
		avatar = (GameObject) Network.Instantiate(playerPrefab[playerInfo.spec], position, Quaternion.identity, 0);

		//spawn message
		CreationMessage(avatar);

		//initialize stats
		avatar.networkView.RPC("InitializeStats", RPCMode.AllBuffered, player, playerInfo.name, playerInfo.color, playerInfo.gun, playerInfo.active, playerInfo.passive);

		//tell player that is joining which of the existing characters is his, and what are they called
		//this is only sent when a player joins, since at that point this information becomes relevant
		if (player != Network.player)
		{
			// A remote player's camera and HUD are set up through RPCs sent only to that player;
			// the host's own player gets direct calls.
			avatar.networkView.RPC("SyncCamera", player);
			MasterGUI.masterGUI.networkView.RPC("SetupHUD", player, avatar.networkView.viewID, playerInfo.spec, playerInfo.gun, playerInfo.active);
		}
		else
		{
			((CharacterStatus) avatar.GetComponent(typeof(CharacterStatus))).SyncCamera();
			MasterGUI.masterGUI.SetupHUD(avatar.networkView.viewID, playerInfo.spec, playerInfo.gun, playerInfo.active);
		}

		// Buffered, so every current and future machine links this player to the new avatar.
		networkView.RPC("UpdatePlayerAvatar", RPCMode.AllBuffered, player, avatar.networkView.viewID);

		//yield to make sure the status is up to date before mission start
		yield return null;
		// Waits two frames and then the end of the frame, so the avatars' stats are current before
		// levels are compared.
		yield return null;
		yield return new WaitForEndOfFrame();
		//set level
		if (avatar.GetComponent(typeof(CharacterStatus)))
		{
			// Finds the lowest level among the other players' avatars, starting from a large
			// sentinel value. Others at levels 5 and 8 give QuickLevelUp(4). If no other avatar
			// exists, the sentinel fails the < 100 test and no level-up happens.
			var level = 1000000;
			foreach (PlayerInfo playerItem in playerList)
				if (playerItem.player != player && playerItem.avatar && playerItem.avatar.GetComponent(typeof(CharacterStatus)))
				{
					var characterStatus = (CharacterStatus) playerItem.avatar.GetComponent(typeof(CharacterStatus));
					if (characterStatus.level < level)
					{
						level = ((CharacterStatus) playerItem.avatar.GetComponent(typeof(CharacterStatus))).level;
					}
				}

			// Only minimum levels under 100 are applied.
			if (level < 100) ((CharacterStatus) avatar.GetComponent(typeof(CharacterStatus))).QuickLevelUp(level - 1);

			//go straight to downed
			((CharacterStatus) avatar.GetComponent(typeof(CharacterStatus))).CommandDowned();
		}
	}

	//Spawns a player avatar at the spawn point level manager assigns.
	public virtual IEnumerator SpawnPlayer(NetworkPlayer player, GameObject spawnLocation)
	{
		// Only the host spawns avatars; on clients the coroutine ends at once.
		if (Network.isClient) yield break;
		var position = default(Vector3);
		// Falls back to this manager's position when no spawn location is given; the rotation
		// always comes from the manager.
		if (spawnLocation) position = spawnLocation.transform.position;
		else position = transform.position;

		var playerInfo = FindPlayer(player);

		//spawn new player
		GameObject avatar = null;
		// Network.Instantiate creates the avatar on every connected machine.
		avatar = (GameObject) Network.Instantiate(playerPrefab[playerInfo.spec], position, transform.rotation, 0);

		//spawn message
		CreationMessage(avatar);

		//initialize stats
		avatar.networkView.RPC("InitializeStats", RPCMode.AllBuffered, player, playerInfo.name, playerInfo.color, playerInfo.gun, playerInfo.active, playerInfo.passive);

		//tell player that is joining which of the existing characters is his, and what are they called
		//this is only sent when a player joins, since at that point this information becomes relevant
		if (player != Network.player)
		{
			avatar.networkView.RPC("SyncCamera", player);
			MasterGUI.masterGUI.networkView.RPC("SetupHUD", player, avatar.networkView.viewID, playerInfo.spec, playerInfo.gun, playerInfo.active);
		}
		else
		{
			((CharacterStatus) avatar.GetComponent(typeof(CharacterStatus))).SyncCamera();
			MasterGUI.masterGUI.SetupHUD(avatar.networkView.viewID, playerInfo.spec, playerInfo.gun, playerInfo.active);
		}

		networkView.RPC("UpdatePlayerAvatar", RPCMode.AllBuffered, player, avatar.networkView.viewID);
		// One frame later the avatar is ordered to walk to playerWalkToLocation, if one is set.
		yield return null;

		//if player has specified for this player to move to a "walk to location" after spawn do it here
		if (playerWalkToLocation) if (avatar.GetComponent(typeof(CharacterStatus))) ((CharacterStatus) avatar.GetComponent(typeof(CharacterStatus))).CommandMoveTarget(playerWalkToLocation.transform.position);
	}

	/// <summary>
	/// Chat expiry runs on every machine; objectives, spawning and the message swap run only on the
	/// host after the level starts.
	/// </summary>
	public virtual void Update()
	{
		for (var i = 0; i < chatEntries.length; i++)
		{
			var chatLine = (ChatLine) chatEntries[i];
			// Removes a chat line once it is older than chatDeleteTime seconds.
			if (Time.time - chatLine.sendTime > chatDeleteTime) chatEntries.RemoveAt(i);
		}

		//network client
		if (Network.isClient) return;
		if (!levelStarted) return;

		// The current mission is checked only while its index is inside missions and it has an
		// objectives array.
		if (missionIndex < missions.Length && missions[missionIndex] != null && missions[missionIndex].objectives != null)
			if (missions[missionIndex].objectives.Length > 0)
			{
				var successCount = 0;
				var length = missions[missionIndex].objectives.Length;
				for (var i = 0; i < length; i++)
				{
					var objective = missions[missionIndex].objectives[i];
					var completed = false;
					int reqVar;
					if (objective.conditionAmount.Length > 0)
						reqVar = (int) objective.conditionAmount[Mathf.Clamp((int) difficulty, 0, objective.conditionAmount.Length - 1)];
					else reqVar = 0;
					// The variable's stored value is converted to double and compared with reqVar;
					// a missing key always counts as not completed.
					switch (objective.conditionType)
					{
					case ObjectiveConditionType.EQ:
						if (Variables.variables.vars.ContainsKey(objective.variableKey) && Convert.ToDouble(Variables.variables.vars[objective.variableKey]) == reqVar)
							completed = true;
						else completed = false;
						break;
					case ObjectiveConditionType.LT:
						if (Variables.variables.vars.ContainsKey(objective.variableKey) && Convert.ToDouble(Variables.variables.vars[objective.variableKey]) < reqVar)
							completed = true;
						else completed = false;
						break;
					case ObjectiveConditionType.LEQ:
						if (Variables.variables.vars.ContainsKey(objective.variableKey) && Convert.ToDouble(Variables.variables.vars[objective.variableKey]) <= reqVar)
							completed = true;
						else completed = false;
						break;
					case ObjectiveConditionType.GT:
						if (Variables.variables.vars.ContainsKey(objective.variableKey) && Convert.ToDouble(Variables.variables.vars[objective.variableKey]) > reqVar)
							completed = true;
						else completed = false;
						break;
					case ObjectiveConditionType.GEQ:
						if (Variables.variables.vars.ContainsKey(objective.variableKey) && Convert.ToDouble(Variables.variables.vars[objective.variableKey]) >= reqVar)
							completed = true;
						else completed = false;
						break;
					default:
						completed = false;
						break;
					}

					// An RPC is sent only when the state flips, and completion can be lost again
					// if the variable moves back.
					if (objective.isComplete && completed == false)
					{
						objective.isComplete = false;
						networkView.RPC("ObjectiveUpdate", RPCMode.AllBuffered, i, false);
					}
					else if (!objective.isComplete)
					{
						if (completed)
						{
							objective.isComplete = true;
							networkView.RPC("ObjectiveUpdate", RPCMode.AllBuffered, i, true);
						}
					}

					// Bonus objectives never count toward requiredCount.
					if (objective.isComplete && !objective.isBonus) successCount++;
				}
				// Once enough non-bonus objectives are complete, the next mission is broadcast; a
				// mission with an empty objectives array advances at once.
				if (successCount >= missions[missionIndex].requiredCount) networkView.RPC("MissionUpdate", RPCMode.AllBuffered, missionIndex + 1);
			}
			else networkView.RPC("MissionUpdate", RPCMode.AllBuffered, missionIndex + 1);

		//random spawns
		if (Time.time > randomSpawnTimer) StartCoroutine(SpawnZombies());

		//send messages that have been in the list for a while. If a message is sent after this its sent next frame
		StartCoroutine(UpdateMessages());
	}

	/// <summary>
	/// Runs one wave at a spawn point with no players near it: several basic zombies, a possible
	/// tier 1 zombie, a rarer second tier 1 zombie, a possible tier 2 zombie, and a boss when its
	/// timer has run out. The current zombie count and level are then sent to all machines.
	/// </summary>
	public virtual IEnumerator SpawnZombies()
	{
		GameObject
			zombie = null,
			prefabChoice = null;

		var bigSpawnIndex = 0;
		// Seconds since this machine's level start.
		var timeNow = Time.time - startTime; //time since level start

		var zombieArr = GameObject.FindGameObjectsWithTag("BasicZombie");
		// This count is taken before the wave, so zombies spawned during this wave are not
		// included in it.
		zombieCount = zombieArr.Length;
		if (spawnLocations.length > 0)
		{
			//lerps towards elite prefabs
			SpawnParams[] spawnParamPointer;
			int indexPointer;
			Array subListPointer;
			//calculate basic zombie on field parameters
			var timeFraction = timeNow/60.0f;
			// Wave size is clamped to between 1 and 6.1 and then truncated, giving 1 to 6;
			// difficulty 1 after 15 minutes gives 15 × 0.2 = 3.
			var curSpawnPeriod = (int) Mathf.Clamp(timeFraction*spawnIncreaseRate[(int) difficulty], 1, 6.1f);
			// The level is clamped to between 0 and zombieMaxLevel, then truncated; a rate of 0.5
			// after 25 minutes gives level 12.
			zombieLevel = (int)Mathf.Clamp(timeFraction*levelIncreaseRate[(int) difficulty], 0, zombieMaxLevel);
			var spawnPointIndex = (int) Mathf.Floor(Random.Range(0f, spawnLocations.length));

			//pick a random location to spawn stuff
			for (var i = 0; i < 10; i++)
			{
				// Up to 10 points are tried, each rejected when a team-1 player is within 15
				// units. If all 10 are rejected, randomSpawnTimer is left unchanged and Update
				// tries again next frame.
				var playersNearSpawn = Physics.OverlapSphere(((Transform) spawnLocations[spawnPointIndex]).position, 15, 1 << LayerMask.NameToLayer("PlayersTeam1"));

				//spawn only if no players are near
				if (playersNearSpawn.Length > 0) spawnPointIndex = (int) Mathf.Floor(Random.Range(0f, spawnLocations.length));
				else
				{
					// The timer is set before the first yield, so Update does not start a second
					// wave while this one is still spawning.
					randomSpawnTimer = Time.time + randomSpawnPeriod - 6 + curSpawnPeriod;
					//spawn some random zombies
					if (zombieCount < zombieCap)
					{
						for (var j = 0; j < curSpawnPeriod; j++)
						{
							zombie = (GameObject) Network.Instantiate(basicZombiePrefab, ((Transform) spawnLocations[spawnPointIndex]).position, transform.rotation, 0);
							CreationMessage(zombie);
							var zComp = (CharacterStatus) zombie.GetComponent(typeof(CharacterStatus));
							if (zComp) zComp.QuickLevelUp(zombieLevel);
							// Zombies come in half a second apart, so a 6-zombie wave takes 3 s.
							yield return new WaitForSeconds(0.5f);
						}
						#region bigSpawn
						//spawn big zombies

						//calculate tier 1 spawn chance
						spawnParamPointer = tier1Params;
						// The difficulty is clamped to this table's range before it is used as an
						// index.
						indexPointer = Mathf.Clamp((int) difficulty, 0, spawnParamPointer.Length - 1);
						bigSpawnIndex = 0;
						subListPointer = tier1Subset;
						var curBigSpawnChance = 0f;

						// A tier spawns only after its startTime, and only when its subset is
						// non-empty and its typeLimit is positive.
						if (timeNow > spawnParamPointer[indexPointer].startTime && subListPointer.length > 0 && spawnParamPointer[indexPointer].typeLimit > 0)
						{
							// The chance rises from chanceL to chanceH as time goes from startTime
							// to maxTime; Lerp clamps, so it stays at chanceH after that. With
							// 0.1, 0.3, 120 and 1200 at 660 s, t = 0.5 and the chance is 0.2.
							curBigSpawnChance = Mathf.Lerp(spawnParamPointer[indexPointer].chanceL, spawnParamPointer[indexPointer].chanceH, (timeNow - spawnParamPointer[indexPointer].startTime)/(spawnParamPointer[indexPointer].maxTime - spawnParamPointer[indexPointer].startTime));
							if (Random.value < curBigSpawnChance)
							{
								// The index is limited to the smaller of typeLimit and the subset
								// size.
								bigSpawnIndex = Random.Range(0, Mathf.Clamp(spawnParamPointer[indexPointer].typeLimit, 0, subListPointer.length));
								prefabChoice = (GameObject) subListPointer[bigSpawnIndex];
								zombie = (GameObject) Network.Instantiate(prefabChoice, ((Transform) spawnLocations[spawnPointIndex]).position, Quaternion.identity, 0);
								CreationMessage(zombie);
								var zComp = (CharacterStatus) zombie.GetComponent(typeof(CharacterStatus));
								if (zComp) zComp.QuickLevelUp(zombieLevel);
								yield return new WaitForSeconds(0.5f);
							}
						}

						//chance of a second tier 1 spawn
						if (Random.value < curBigSpawnChance*curBigSpawnChance*curBigSpawnChance)
						{
							// A second tier 1 spawn happens with the chance cubed (0.2 gives
							// 0.008), and it is rolled whether or not the first one spawned.
							bigSpawnIndex = Random.Range(0, Mathf.Clamp(spawnParamPointer[indexPointer].typeLimit, 0, subListPointer.length));
							prefabChoice = (GameObject) subListPointer[bigSpawnIndex];
							zombie = (GameObject) Network.Instantiate(prefabChoice, ((Transform) spawnLocations[spawnPointIndex]).position, Quaternion.identity, 0);
							CreationMessage(zombie);
							var zComp = (CharacterStatus) zombie.GetComponent(typeof(CharacterStatus));
							if (zComp) zComp.QuickLevelUp(zombieLevel);
							yield return new WaitForSeconds(0.5f);
						}

						//calculate tier 2 spawn chance
						subListPointer = tier2Subset;
						spawnParamPointer = tier2Params;
						indexPointer = Mathf.Clamp((int) difficulty, 0, spawnParamPointer.Length - 1);
						bigSpawnIndex = 0;
						curBigSpawnChance = 0;
						if (timeNow > spawnParamPointer[indexPointer].startTime && subListPointer.length > 0 && spawnParamPointer[indexPointer].typeLimit > 0)
						{
							curBigSpawnChance = Mathf.Lerp(spawnParamPointer[indexPointer].chanceL, spawnParamPointer[indexPointer].chanceH, (timeNow - spawnParamPointer[indexPointer].startTime)/(spawnParamPointer[indexPointer].maxTime - spawnParamPointer[indexPointer].startTime));
							if (Random.value < curBigSpawnChance)
							{
								bigSpawnIndex = Random.Range(0, Mathf.Clamp(spawnParamPointer[indexPointer].typeLimit, 0, subListPointer.length));
								prefabChoice = (GameObject) subListPointer[bigSpawnIndex];
								zombie = (GameObject) Network.Instantiate(prefabChoice, ((Transform) spawnLocations[spawnPointIndex]).position, Quaternion.identity, 0);
								CreationMessage(zombie);
								var zComp = (CharacterStatus) zombie.GetComponent(typeof(CharacterStatus));
								if (zComp) zComp.QuickLevelUp(zombieLevel);
								yield return new WaitForSeconds(0.5f);
							}
						}
					}

					//spawn bosses
					subListPointer = tier3Subset;
					// Bosses are outside the zombieCap check, but they still need a free spawn
					// point.
					spawnParamPointer = tier3Params;
					indexPointer = Mathf.Clamp((int) difficulty, 0, spawnParamPointer.Length - 1);
					// bossTimer is an absolute time, so this compares it with Time.time rather
					// than with the elapsed level time.
					if (Time.time > bossTimer && subListPointer.length > 0 && spawnParamPointer[indexPointer].typeLimit > 0)
					{
						bigSpawnIndex = Random.Range(0, Mathf.Clamp(spawnParamPointer[indexPointer].typeLimit, 0, subListPointer.length));
						prefabChoice = (GameObject) subListPointer[bigSpawnIndex];
						zombie = (GameObject) Network.Instantiate(prefabChoice, ((Transform) spawnLocations[spawnPointIndex]).position, Quaternion.identity, 0);
						CreationMessage(zombie);
						var zComp = (CharacterStatus) zombie.GetComponent(typeof(CharacterStatus));
						if (zComp) zComp.QuickLevelUp(zombieLevel);
						// The next boss delay is maxTime scaled by 1.5·cap/(count + 1.5·cap); with
						// cap 100 and 50 zombies, a maxTime of 400 gives 400 × 0.75 = 300 s.
						bossTimer = Time.time + spawnParamPointer[indexPointer].maxTime*(1.5f*zombieCap/(zombieCount + 1.5f*zombieCap));
						yield return null;
					}
					#endregion
					// The first free point ends the search, whatever was spawned at it.
					break;
				}
			}
		}
		//now update:
		networkView.RPC("SyncZombieCounts", RPCMode.All, zombieCount, zombieLevel);
	}

	[RPC]
	public virtual void SyncZombieCounts(int count, int level)
	{
		// Clients overwrite their copies with the host's values, which are used for display only.
		zombieCount = count;
		zombieLevel = level;
	}

	//////////////////////////////////////////////////Objectives/////////////////////////////////////////////////////
	[RPC]
	public virtual void ObjectiveUpdate(int objectiveIndex, bool isCompleted)
	{
		// Ignored once every mission is done or the current mission is null.
		if (missionIndex >= missions.Length || missions[missionIndex] == null) return;
		var objectives = missions[missionIndex].objectives;

		if (objectiveIndex < objectives.Length && objectives[objectiveIndex] != null)
		{
			var objective = objectives[objectiveIndex];

			// Only the host queues the console message, carrying the objective name and its new
			// state.
			if (Network.isServer)
			{
				//add message
				var cm = new ConsoleMessage(ConsoleMessageType.ObjectiveCompleted);
				cm.messageInfo.Add(objective.name);
				cm.messageInfo.Add(isCompleted);
				levelManager.AddMessage(cm);
			}

			foreach (var arrow in objective.objectiveArrows)
			{
				if (!arrow) continue;
				// Completing an objective hides its arrows, and losing completion shows them
				// again.
				if (isCompleted) arrow.TurnOff();
				else arrow.TurnOn();
			}

			//Update GUI text
			StartCoroutine(UpdateMissionGUIText());
		}
	}

	[RPC]
	public virtual void MissionUpdate(int missionNumber)
	{
		// Reports and clears the mission being left, as long as its index is still valid.
		if (missionIndex < missions.Length && missions[missionIndex] != null)
		{
			//add message
			if (Network.isServer)
			{
				// The console message carries the mission name, its index and the total number of
				// missions.
				var cm = new ConsoleMessage(ConsoleMessageType.MissionCompleted);
				cm.messageInfo.Add(missions[missionIndex].name);
				cm.messageInfo.Add(missionIndex);
				cm.messageInfo.Add(missions.Length);
				levelManager.AddMessage(cm);
			}

			//turn off arrows for previous mission
			var thisMission = missions[missionIndex];
			if (thisMission.objectives != null && thisMission.objectives.Length > 0)
				foreach (var objective in thisMission.objectives)
					foreach (var arrow in objective.objectiveArrows)
						if (arrow) arrow.TurnOff();
		}
		//set new mission index
		missionIndex = missionNumber;
		// Reaching or passing the last mission ends the game with a true result on every machine
		// that receives this RPC.
		if (missions != null && missionNumber >= missions.Length) NetworkLevelLoad.networkLevelLoad.EndGame(true);
		// Nothing is left to highlight after the last mission or for a null mission entry.
		if (missions == null || missionNumber >= missions.Length || missions[missionNumber] == null) return;

		//Turn on arrows
		var mission = missions[missionNumber];
		if (mission.objectives != null && mission.objectives.Length > 0)
			foreach (var objective in mission.objectives)
				foreach (var arrow in objective.objectiveArrows)
					if (arrow) arrow.TurnOn();

		//Update GUI text
		StartCoroutine(UpdateMissionGUIText());
	}

	/// <summary>
	/// Waits until the HUD is active, then rebuilds three lists: non-bonus objectives of finished
	/// missions, non-bonus objectives of the current mission, and bonus objectives of every mission
	/// up to and including the current one.
	/// </summary>
	public virtual IEnumerator UpdateMissionGUIText()
	{
		while (!MasterGUI.masterGUI.hud.active) yield return null;

		if (missionIndex < missions.Length && missions[missionIndex] != null)
		{
			//Create GUI text
			var mainCompleteText = new Array();
			var mainPendingText = new Array();
			var bonusText = new Array();

			var limitIndex = 0;
			string text = null;
			string key = null;
			int j;

			for (j = 0; j < missionIndex; j++)
			{
				foreach (var objective in missions[j].objectives)
				{
					// With an empty displayVariableLimit this clamp can come out negative, but the
					// index is only used after the Length > 0 check.
					limitIndex = Mathf.Clamp((int) difficulty, 0, objective.displayVariableLimit.Length - 1);
					if (objective.isBonus) continue;
					if (objective.displayVariableLimit.Length > 0 && objective.displayVariableLimit[limitIndex] > 0)
					{
						key = objective.variableKey;
						text = objective.textDisplay;
						// A positive display limit adds progress text such as "Kill zombies
						// (12/50)"; a missing variable key leaves the plain text and logs it.
						if (Variables.variables.vars.ContainsKey(key)) text = objective.textDisplay + " (" + Variables.variables.vars[key] + "/" + objective.displayVariableLimit[limitIndex] + ")";
						else Debug.Log("variable key " + key + " not found");
					}
					else text = objective.textDisplay;

					mainCompleteText.Add(text);
				}
			}

			j = missionIndex;
			{
				foreach (var objective in missions[j].objectives)
				{
					limitIndex = Mathf.Clamp((int) difficulty, 0, objective.displayVariableLimit.Length - 1);
					if (objective.isBonus) continue;
					if (objective.displayVariableLimit.Length > 0 && objective.displayVariableLimit[limitIndex] > 0)
					{
						key = objective.variableKey;
						text = objective.textDisplay;
						if (Variables.variables.vars.ContainsKey(key)) text = objective.textDisplay + " (" + Variables.variables.vars[key] + "/" + objective.displayVariableLimit[limitIndex] + ")";
						else Debug.Log("variable key " + key + " not found");
					}
					else text = objective.textDisplay;

					mainPendingText.Add(text);
				}
			}

			// The bonus list covers every mission up to and including the current one.
			for (j = 0; j <= missionIndex; j++)
			{
				foreach (var objective in missions[j].objectives)
				{
					limitIndex = Mathf.Clamp((int) difficulty, 0, objective.displayVariableLimit.Length - 1);
					if (!objective.isBonus) continue;
					if (objective.displayVariableLimit.Length > 0 && objective.displayVariableLimit[limitIndex] > 0)
					{
						key = objective.variableKey;
						text = objective.textDisplay;
						if (Variables.variables.vars.ContainsKey(key)) text = objective.textDisplay + " (" + Variables.variables.vars[key] + "/" + objective.displayVariableLimit[limitIndex] + ")";
						else Debug.Log("variable key " + key + " not found");
					}
					else text = objective.textDisplay;

					bonusText.Add(text);
				}
			}

			MasterGUI.masterGUI.hud.missionText.UpdateMission(mainCompleteText, mainPendingText, bonusText);
		}
	}

	///////////////////////////////////Player List/////////////////////////

	[RPC]
	public virtual void AddPlayer(NetworkPlayer player, string name, int color, int playerClass, int gun, int active, int passive)
	{
		// Keeps one entry per NetworkPlayer: a repeated call updates the existing entry instead of
		// adding a second one.
		foreach (PlayerInfo existing in playerList)
			if (existing.player == player)
			{
				existing.name = name;
				existing.color = color;
				existing.spec = playerClass;
				existing.gun = gun;
				existing.active = active;
				existing.passive = passive;

				return;
			}

		var playerInfo = new PlayerInfo();

		playerInfo.player = player;
		playerInfo.name = name;
		playerInfo.color = color;
		playerInfo.spec = playerClass;
		playerInfo.gun = gun;
		playerInfo.active = active;
		playerInfo.passive = passive;

		playerList.Add(playerInfo);
	}

	[RPC]
	public virtual void RemovePlayer(NetworkPlayer player)
	{
		// AddPlayer keeps a single entry per player, so at most one entry matches here.
		for (var i = 0; i < playerList.length; i++) if (((PlayerInfo) playerList[i]).player == player) playerList.RemoveAt(i);
	}

	[RPC]
	public virtual void UpdatePlayerAvatar(NetworkPlayer player, NetworkViewID networkViewID)
	{
		// An unknown view ID leaves the player's avatar unchanged.
		var newView = NetworkView.Find(networkViewID);
		if (newView)
		{
			FindPlayer(player).avatar = newView.gameObject;
			// The local player's copy is updated too, since localPlayer is kept separately from
			// the list.
			if (Network.player == player) localPlayer.avatar = newView.gameObject;
		}
	}

	//replicate player class into a c# container
	public virtual PlayerInfo FindPlayer(NetworkPlayer player)
	{
		// Linear search; it returns null when the player is not in the list.
		foreach (PlayerInfo playerItem in playerList) if (playerItem.player == player) return playerItem;

		return null;
	}

	public virtual GameObject FindClosestAvatar(Vector3 location)
	{
		// Distance is the squared distance on the XZ plane, so height is ignored; any avatar 1000
		// or more units away (1,000,000 squared) is never returned.
		float closestDist = 1000000;
		GameObject returnVal = null;

		if (playerList.length <= 0) return null;

		//iterate over player list and compare
		foreach (PlayerInfo playerItem in playerList)
		{
			if (!playerItem.avatar) continue;
			var tempPosition = playerItem.avatar.transform.position;
			var distance = (new Vector2(location.x, location.z) - new Vector2(tempPosition.x, tempPosition.z)).sqrMagnitude;
			// On a tie, the avatar found first is kept.
			if (distance >= closestDist) continue;
			closestDist = distance;
			returnVal = playerItem.avatar;
		}

		return returnVal;
	}

	public virtual GameObject FindClosestAttackableAvatar(GameObject selfObject)
	{
		float closestDist = 1000000;
		GameObject returnVal = null;

		if (playerList.length <= 0) return null;

		//iterate over player list and compare
		foreach (PlayerInfo playerItem in playerList)
		{
			// Returns null when selfObject has no CharacterStatus; otherwise it considers only
			// avatars that AllowedToAttackTarget accepts.
			if (!playerItem.avatar || !selfObject.GetComponent(typeof(CharacterStatus)) || !((CharacterStatus) selfObject.GetComponent(typeof(CharacterStatus))).AllowedToAttackTarget(playerItem.avatar)) continue;
			var tempPosition = playerItem.avatar.transform.position;
			var selfPosition = selfObject.transform.position;
			var distance = (new Vector2(selfPosition.x, selfPosition.z) - new Vector2(tempPosition.x, tempPosition.z)).sqrMagnitude;
			if (distance >= closestDist) continue;
			closestDist = distance;
			returnVal = playerItem.avatar;
		}

		return returnVal;
	}

	/// <summary>
	/// Includes downed avatars; only entries with an avatar that has a CharacterStatus are
	/// returned.
	/// </summary>
	public virtual Array GetAllAvatars()
	{
		var avatars = new Array();
		//iterate over player list and compare
		foreach (PlayerInfo playerItem in playerList) if (playerItem.avatar && playerItem.avatar.GetComponent(typeof(CharacterStatus))) avatars.Add(playerItem.avatar);

		return avatars;
	}

	public virtual Array GetAllAliveAvatars()
	{
		var avatars = new Array();
		//iterate over player list and compare
		foreach (PlayerInfo playerItem in playerList) if (playerItem.avatar && playerItem.avatar.GetComponent(typeof(CharacterStatus)) && !((CharacterStatus) playerItem.avatar.GetComponent(typeof(CharacterStatus))).isDowned()) avatars.Add(playerItem.avatar);

		return avatars;
	}

	/// <summary>
	/// Counts the players whose avatar has a CharacterStatus and is not downed.
	/// </summary>
	public virtual int GetAlivePlayerCount()
	{
		var count = 0;
		foreach (PlayerInfo playerItem in playerList)
			if (playerItem != null && playerItem.avatar && playerItem.avatar.GetComponent(typeof(CharacterStatus)) && !((CharacterStatus) playerItem.avatar.GetComponent(typeof(CharacterStatus))).isDowned()) count++;
		return count;
	}

	/// <summary>
	/// Counts the players with an avatar that has a CharacterStatus, downed or not.
	/// </summary>
	public virtual int GetPlayingPlayerCount()
	{
		var count = 0;
		foreach (PlayerInfo playerItem in playerList) 
			if (playerItem != null && playerItem.avatar && playerItem.avatar.GetComponent(typeof(CharacterStatus))) 
				count++;
		return count;
	}

	public virtual int GetInGamePlayerCount()
	{
		var count = 0;
		// Counts every non-null entry, including players who have no avatar yet.
		foreach (PlayerInfo playerItem in playerList) if (playerItem != null) count++;
		return count;
	}

	public virtual void GiveExpToAll(int exp)
	{
		foreach (PlayerInfo playerItem in playerList)
		{
			if (!playerItem.avatar) continue;
			var cs = (CharacterStatus) playerItem.avatar.GetComponent(typeof(CharacterStatus));
			if (!cs) continue;
			// The experience is scaled by each avatar's expBoostBonus and truncated, so 100 with a
			// 1.25 boost adds 125.
			cs.experience = (int) (cs.experience + cs.expBoostBonus*exp);
		}
	}

	/// <summary>
	/// Renders the level through the minimap camera for one frame, copies the centre square of the
	/// screen into minimapImage, restores the main camera and snaps the view to the first briefing
	/// point.
	/// </summary>
	[RPC]
	public virtual IEnumerator SetMinimap()
	{
		//unactivate briefing arrows
		foreach (BriefingData briefingItem in briefingData)
			if (briefingItem.arrows != null && briefingItem.arrows.Length > 0)
				foreach (var a in briefingItem.arrows)
					a.active = false;
		//wait for all non-key items that affect the final level state to load
		yield return null;
		// Waits two frames so objects spawned just before the buffered RPC are in place before the
		// capture.
		yield return null;
		// The object is kept because Camera.main no longer finds this camera once it is disabled.
		var mainCameraObj = Camera.main.gameObject;
		//focus and enable minimap camera
		minimapCam.enabled = true;
		//focus and disable mainCamera
		Camera.main.enabled = false;
		// ReadPixels must run after rendering has finished so that it copies the minimap frame.
		yield return new WaitForEndOfFrame();

		//read the minimap from the screen
		var tempTex = new Texture2D(Screen.height, Screen.height);
		// Reads the centre square inset by one pixel; at 1920×1080 that starts at x = 421 and is
		// 1078 pixels wide.
		tempTex.ReadPixels(new Rect(Screen.width/2 - Screen.height/2 + 1, 1, Screen.height - 2, Screen.height - 2), 0, 0);
		tempTex.Apply();
		minimapImage = tempTex;

		//re-focus/enable the main camera
		((Camera) mainCameraObj.GetComponent(typeof(Camera))).enabled = true;
		//disable minimap camera
		minimapCam.enabled = false;

		//focus camera on briefing start
		if (briefingData.Length > 0 && briefingData[0] != null)
		{
			// Snaps the camera straight to the first briefing location, where UpdateBriefing pans
			// there instead.
			var brief = briefingData[0];
			((RTSCamera) Camera.main.GetComponent(typeof(RTSCamera))).SetCameraToLookAt(new Vector2(brief.cameraLoc.position.x, brief.cameraLoc.position.z));
		}
	}

	//creation message, used for AI calls
	public virtual void AddMessage(ConsoleMessage m)
	{
		// Null messages are dropped.
		if (m != null) pendingMessages.Add(m);
	}

	public virtual IEnumerator UpdateMessages()
	{
		// Swaps at the end of the frame: readers of activeMessages see the previous frame's batch,
		// and new messages start in a fresh array.
		yield return new WaitForEndOfFrame();
		activeMessages = pendingMessages;
		pendingMessages = new Array();
	}

	public virtual void CreationMessage(GameObject created)
	{
		// Console message holding the new object, queued through AddMessage; SpawnZombies and the
		// player spawns call this for every object they create.
		var cm = new ConsoleMessage(ConsoleMessageType.Create);
		cm.messageInfo.Add(created);
		AddMessage(cm);
	}

	public virtual IEnumerator CreateAmbientSounds(Transform[] _transforms, AudioClip clip, string clipName, bool follow, AudioRolloffMode rolloffMode, float minDistance, float maxDistance, float volume)
	{
		// Without a clip, the method logs the clip name and stops.
		if (clip == null)
		{
			Debug.Log("missing audio clip for " + clipName);
			yield break;
		}
		yield return null;
		int i;
		// Creates one variation per non-null transform, named clipName plus the transform's
		// instance ID so it can be matched up later.
		for (i = 0; i < _transforms.Length; i++)
			if (_transforms[i] != null)
				MasterAudio.CreateGroupVariationFromClip("Level_Ambience", clip, clipName + _transforms[i].gameObject.GetInstanceID());

		yield return new WaitForSeconds(1);

		// After a one-second wait, the children of the "Level_Ambience" group are searched for the
		// names created above.
		var group = MasterAudio.GrabGroup("Level_Ambience", true);
		AudioSource src = null;
		i = 0;
		foreach (Transform v in group.transform)
		{
			var sgv = (SoundGroupVariation) v.GetComponent(typeof(SoundGroupVariation));
			foreach (var tr in _transforms)
			{
				if (tr == null) continue;
				var id = tr.gameObject.GetInstanceID();
				if (sgv.gameObject.name == clipName + id)
				{
					var selfDestruct = (TimedSelfDestruct) sgv.gameObject.AddComponent(typeof(TimedSelfDestruct));
					// Each matched variation gets a TimedSelfDestruct with a very long lifespan
					// and forceDestroyOnLoad set to true.
					selfDestruct.lifeSpan = 1000000;
					selfDestruct.forceDestroyOnLoad = true;

					src = (AudioSource) sgv.GetComponent(typeof(AudioSource));
					// Doppler is turned off, and the rolloff settings come from the arguments.
					src.dopplerLevel = 0;
					src.rolloffMode = rolloffMode;
					src.minDistance = minDistance;
					src.maxDistance = maxDistance;

					if (_transforms.Length > i)
					{
						sgv.transform.position = tr.position;
						// When follow is true, the sound tracks the transform; otherwise it stays
						// at the transform's position at start.
						if (follow) sgv.ObjectToFollow = tr;
						sgv.Play(null, volume, new SoundGroupVariation.PlaySoundParams("Level_Ambience", volume, 1, null, tr, follow));
					}
					// Matched sources are set to loop.
					src.loop = true;
					i++;
				}
			}
		}
	}

	/// <summary>
	/// Convenience overload that uses logarithmic rolloff, a minimum distance of 10, a maximum
	/// distance of 80 and a volume of 1.
	/// </summary>
	public virtual void CreateAmbientSounds(Transform[] transforms, AudioClip clip, string clipName, bool follow)
	{
		StartCoroutine(CreateAmbientSounds(transforms, clip, clipName, follow, AudioRolloffMode.Logarithmic, 10, 80, 1));
	}

	//Had to be added or Unity throws compiler error
	public virtual void Main()
	{
	}
}
