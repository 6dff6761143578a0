// The level scene the main menu offers, as the Unity scene holds it: the ground and its graph,
// the LevelManager with its spawn points, briefing and mission, the Variables its scripts change,
// the boss that the mission asks for, and the grid of rooms.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the scene at its root: every object here is made with no parent, and BuildRooms comes
	/// last. It loads by path the prefabs that Prefabs.Register puts (a tier-1 and a tier-3 zombie,
	/// the BloodPack, the objective arrow). A LoadAll(...)[0] throws when the folder yields
	/// nothing.
	/// </summary>
	public static void BuildLevel ()
	{
		GameObject ground = Builder.Obj("Ground", null, typeof(BoxCollider));
		ground.layer = LayerMask.NameToLayer("Ground");
		// A 100×1×100 box centred at y = -0.5 has its top face at y = 0 and spans 0 to 100 on x
		// and z. That is the same square as mapBounds, and the height at which Point puts every
		// marker.
		ground.transform.position = new Vector3(50, -0.5f, 50);
		((BoxCollider)ground.GetComponent(typeof(BoxCollider))).size = new Vector3(100, 1, 100);
		Builder.Obj("A*", null, typeof(AstarPath), typeof(AstarManager));

		Variables variables = (Variables)Builder.Obj("Variables", null, typeof(Variables), typeof(NetworkView)).GetComponent(typeof(Variables));
		// The objective below finds this variable by its name, so the two stay tied through
		// bosses.name.
		VariableInitializer bosses = new VariableInitializer();
		bosses.name = "BossesKilled";
		variables.initialVars = new VariableInitializer[] { bosses };

		LevelManager level = (LevelManager)Builder.Obj("LevelManager", null, typeof(LevelManager), typeof(NetworkView)).GetComponent(typeof(LevelManager));
		level.transform.position = new Vector3(50, 0, 10);
		level.mapBounds = new Vector2(100, 100);
		level.playlistName = "City";
		// The camera is made inside Host.Assets, as Prefabs.Register makes its prefabs, rather
		// than as a live object of the scene.
		Host.Assets(() => {
			level.mainCameraPrefab = Builder.Obj("Main Camera", null, typeof(Camera), typeof(RTSCamera), typeof(NetworkView), typeof(Skybox));
			level.mainCameraPrefab.tag = "MainCamera";
		});
		level.mainCameraSkybox = new Material();
		level.minimapCam = Builder.Add<Camera>("Minimap Camera", level.transform);
		level.minimapCam.enabled = false;
		level.playerSpawnLocation = Point("Player Spawn", 50, 15, null);
		// Three zombie and four item spawn points. Only each vector's x and z are used, since
		// Point puts every marker at y = 0, and each point carries the tag of its kind.
		foreach (Vector3 p in new[] { new Vector3(10, 0, 90), new Vector3(90, 0, 90), new Vector3(50, 0, 95) }) Point("Zombie Spawn", p.x, p.z, "SpawnZombies");
		foreach (Vector3 p in new[] { new Vector3(40, 0, 20), new Vector3(60, 0, 20), new Vector3(45, 0, 30), new Vector3(55, 0, 30) }) Point("Item Spawn", p.x, p.z, "SpawnItems");
		level.items = new ItemSpawn[] { Items("Green", 2), Items("Blue", 1), Items("White", 1) };
		// Of the three colours, only White is given its prefab here, the BloodPack.
		level.items[2].itemPrefabs = new[] { (GameObject)Resources.Load("Items/Consumables/BloodPack") };
		level.basicZombiePrefab = (GameObject)Resources.LoadAll("Characters/Tier1")[0];
		level.briefingData = new BriefingData[] { Briefing("The city has fallen. Hold the square.", level.playerSpawnLocation), Briefing("A boss leads the horde from the north. Kill it.", Point("Boss Lair", 50, 80, null)) };
		level.briefingData[1].arrows = new GameObject[] { Point("Briefing Arrow", 50, 75, null) };

		// The boss is created at (50, 0, 80), where the Boss Lair point of the second briefing
		// also stands. The objective arrow is placed at boss.transform.position, so that position
		// must be set before the arrow is made.
		BossCreator boss = (BossCreator)Builder.Obj("Boss Creator", null, typeof(BossCreator)).GetComponent(typeof(BossCreator));
		boss.transform.position = new Vector3(50, 0, 80);
		((EffectCreate)boss.GetComponent(typeof(EffectCreate))).creationPrefab = new GameObject[] { (GameObject)Resources.LoadAll("Characters/Tier3")[0] };
		Objective kill = new Objective();
		kill.name = "Boss";
		kill.variableKey = bosses.name;
		// Compared GEQ against 1: the condition holds once BossesKilled is 1 or more.
		kill.conditionType = ObjectiveConditionType.GEQ;
		kill.conditionAmount = new float[] { 1 };
		kill.textDisplay = "Kill the boss";
		kill.objectiveArrows = new ObjectiveArrow[] { (ObjectiveArrow)((GameObject)Object.Instantiate(Resources.Load("Utility/Arrows/MainObjectiveArrow"), boss.transform.position, Quaternion.identity)).GetComponent(typeof(ObjectiveArrow)) };
		Mission mission = new Mission();
		mission.name = "Hold the city";
		mission.objectives = new Objective[] { kill };
		mission.requiredCount = 1;
		level.missions = new Mission[] { mission };
		BuildRooms();
	}

	/// <summary>
	/// Puts an empty marker at (x, 0, z) on the ground's top face; a null tag leaves the default
	/// tag.
	/// </summary>
	static GameObject Point (string name, float x, float z, string tag)
	{
		GameObject point = Builder.Obj(name, null);
		point.transform.position = new Vector3(x, 0, z);
		if (tag != null) point.tag = tag;
		return point;
	}

	static ItemSpawn Items (string color, int count)
	{
		ItemSpawn spawn = new ItemSpawn();
		spawn.color = color;
		spawn.count = count;
		return spawn;
	}

	/// <summary>
	/// The camera is placed at cameraLoc's transform. The arrows start as an empty array, which a
	/// caller may replace, as the boss briefing does.
	/// </summary>
	static BriefingData Briefing (string text, GameObject cameraLoc)
	{
		BriefingData data = new BriefingData();
		data.text = text;
		data.key = "";
		data.cameraLoc = cameraLoc.transform;
		data.arrows = new GameObject[0];
		return data;
	}

	public static void RegisterResources ()
	{
		Prefabs.Register();
	}
}
