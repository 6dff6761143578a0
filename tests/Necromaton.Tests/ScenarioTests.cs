/*
 * Builds scenario pieces of a level inside a running game and checks the objectives they raise as
 * the game runs: power grids, doors, debris, a cannon, reactors, VTOLs and workshop machines.
 * Prefabs are made in Host.Assets and scene objects in Host.Build, then Host.Run moves the game on
 * before each check. Objective counters live in Variables.variables.vars: Keys seeds them at zero
 * and Var reads them back as floats. Player input goes through the host's mouse and keys as
 * ClickOn sends it, and Turn clicks a power node until it points the way asked. The builders
 * return the main component so a test can set more fields before running.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ScenarioTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so each test starts from a reset host.
	/// </summary>
	public ScenarioTests () { Host.Reset(); }

	// The level's keys for its objectives, as its Variables hold them from their start.
	static void Keys (params string[] keys)
	{
		// Seeded as 0f so each objective starts at zero and Var's cast reads it back as a float.
		foreach (string key in keys) Variables.variables.vars[key] = 0f;
	}

	static float Var (string key) { return (float)Variables.variables.vars[key]; }

	// A click on an object of the level: the mouse over it, the left button down and up.
	static void ClickOn (GameObject go)
	{
		Host.SetMouse(Camera.main.WorldToScreenPoint(go.transform.position));
		Host.KeyDown(KeyCode.Mouse0);
		Host.Step();
		// The mouse is placed again before the release, so the button comes up over the same
		// object it went down on, with each edge given its own step.
		Host.SetMouse(Camera.main.WorldToScreenPoint(go.transform.position));
		Host.KeyUp(KeyCode.Mouse0);
		Host.Step();
	}

	// The grid of the level: a node prefab (its switch of three states, rotor, light, beam and line
	// on the minimap) laid out by the grid's manager, rows going back from the front row 0.
	static PowerGridManager Grid (int rows, int cols, Vector3 at)
	{
		GameObject node = null;
		Host.Assets(() => {
			// The switch gets three states, one per direction a node can point, which is why Turn
			// needs at most three clicks.
			node = Builder.Obj("Power Node", null, typeof(NetworkView), typeof(BoxCollider), typeof(SwitchTrigger), typeof(MinimapLineIcon), typeof(PowerNode));
			((SwitchTrigger)node.GetComponent(typeof(SwitchTrigger))).stateCount = 3;
			PowerNode pn = (PowerNode)node.GetComponent(typeof(PowerNode));
			pn.rotatingComponent = Builder.Obj("Rotor", node.transform).transform;
			pn.lightHandler = (LightHandler)Builder.Obj("Lights", node.transform, typeof(LightHandler), typeof(Light)).GetComponent(typeof(LightHandler));
			pn.beamStart = Builder.Obj("Beam", node.transform, typeof(ParticleSystem)).transform;
		});
		PowerGridManager grid = null;
		Host.Build(() => {
			grid = Builder.Add<PowerGridManager>("Power Grid", null);
			grid.transform.position = at;
			grid.nodePrefab = node;
			grid.rows = rows;
			grid.cols = cols;
		});
		return grid;
	}

	// A door of the level: its animation opens it forward and shuts it in reverse.
	static DoorHandler Door (string name, Transform parent)
	{
		GameObject go = Builder.Obj(name, parent, typeof(Animation));
		AnimationClip clip = new AnimationClip();
		((Animation)go.GetComponent(typeof(Animation))).AddClip(clip, "Open");
		DoorHandler door = (DoorHandler)go.AddComponent(typeof(DoorHandler));
		// The handler gets the very clip the Animation holds as "Open", which Opened then looks up
		// by that name.
		door.clip = clip;
		return door;
	}

	/// <summary>
	/// A speed above zero means the clip plays forward, that is, the door is opening; shutting
	/// plays it in reverse.
	/// </summary>
	static bool Opened (GameObject door) { return door.transform.animation["Open"].speed > 0; }

	// Turns a node by clicks on it until it points the way asked (0 left, 1 front, 2 right).
	static void Turn (PowerNode node, int direction)
	{
		// At most three clicks, one per switch state, so a node that never reaches the direction
		// fails the assertion instead of looping forever.
		for (int i = 0; i < 3 && node.direction != direction; i++) ClickOn(node.gameObject);
		Assert.Equal(direction, node.direction);
	}

	[Fact]
	public void J54_SwitchedNodesCarryPowerFromTheSourceToTheCheckpointAndTheSatellite ()
	{
		Game.Play();
		// Seeded before anything is built, so the checkpoint raises it from 0.
		Keys("CheckpointsRaised");
		PowerGridManager grid = Grid(4, 5, new Vector3(20, 0, 80));
		CheckpointStation checkpoint = null;
		SatelliteTower satellite = null;
		Host.Build(() => {
			checkpoint = Builder.Add<CheckpointStation>("Checkpoint", null);
			// Row 0, column 1 is the checkpoint's node; the grid makes it a sink, as checked
			// below.
			checkpoint.nodeRow = 0; checkpoint.nodeCol = 1;
			checkpoint.doorHandler = Door("Gate", checkpoint.transform);
			checkpoint.blockPathingCollider = Builder.Add<BoxCollider>("Blocker", checkpoint.transform);
			satellite = Builder.Add<SatelliteTower>("Satellite Tower", null);
			satellite.ionStrikePeriod = 5;
			satellite.timerText = Builder.Add<TextMesh>("Timer", satellite.transform);
		});
		// Half a second for the grid to lay out its nodes. Then column 0 is turned right into
		// column 1 and every other free node left, so power loops inside the grid and reaches no
		// sink.
		Host.Run(0.5f);
		// Every free node turned left (the first column right) first, so that no power flows yet.
		for (int r = 0; r < 4; r++)
			for (int c = 0; c < 5; c++)
				if (!grid.GetNode(r, c).isSink) Turn(grid.GetNode(r, c), c == 0 ? 2 : 0);
		// The escort's boat makes the sources, as it does in the level.
		grid.SetSource(3, 1);
		Host.Run(0.5f);
		// Row 3 is the back row; 0,1 and 0,4 are the sinks of the checkpoint and the satellite in
		// the front row.
		Assert.True(grid.gridReady && grid.GetNode(3, 1).isOn && grid.GetNode(0, 1).isSink && grid.GetNode(0, 4).isSink);
		Assert.True(checkpoint.blockPathingCollider.enabled);

		// Up the column of the source to the checkpoint: 3,1 -> 2,1 -> 1,1 -> 0,1.
		for (int r = 3; r >= 1; r--) Turn(grid.GetNode(r, 1), 1);
		// Front (1) from 3,1 up to 1,1; the sink at 0,1 takes the power without being turned.
		Host.Run(0.5f);
		Assert.True(grid.GetNode(0, 1).isOn);
		Assert.Equal(1f, Var("CheckpointsRaised"));
		// A raised checkpoint sets its objective to 1 and stops blocking pathing.
		Assert.False(checkpoint.blockPathingCollider.enabled);
		MinimapLineIcon line = (MinimapLineIcon)grid.GetNode(1, 1).GetComponent(typeof(MinimapLineIcon));
		// The minimap line of 1,1 ends at the node it feeds, here 0,1.
		Assert.Equal(grid.GetNode(0, 1).transform.position, line.lineEnd);

		// Across row 1 and up to the satellite: 1,1 -> 1,2 -> 1,3 -> 1,4 -> 0,4; its timer counts down to ready.
		Assert.Equal("", satellite.timerText.text);
		// Turning 1,1 right breaks the feed to 0,1, which goes off as checked next, while power
		// runs along row 1 to 0,4.
		Turn(grid.GetNode(1, 1), 2); Turn(grid.GetNode(1, 2), 2); Turn(grid.GetNode(1, 3), 2); Turn(grid.GetNode(1, 4), 1);
		Host.Run(1f);
		Assert.True(grid.GetNode(0, 4).isOn && !grid.GetNode(0, 1).isOn);
		// The satellite counts down from its ionStrikePeriod of 5, so after 1 s it reads between 0
		// and 4.
		Assert.InRange(int.Parse(satellite.timerText.text), 0, 4);
		Host.Run(5f);
		// Five more seconds use up the 5 s period.
		Assert.Equal("Ready!", satellite.timerText.text);
		// Turned to the front, a node powers the node before it instead.
		Assert.False(grid.GetNode(0, 2).isOn);
		// Pointing front, 1,2 now feeds 0,2 instead of 1,3.
		Turn(grid.GetNode(1, 2), 1);
		Host.Run(0.5f);
		Assert.True(grid.GetNode(0, 2).isOn);
	}

	[Fact]
	public void J38_TheSupplyDepotSpawnsItemsWhileItsPowerNodeIsOn ()
	{
		Game.Play();
		// A 4 by 2 grid; the depot finds its powering node in it, node 2,0 as checked below.
		PowerGridManager grid = Grid(4, 2, new Vector3(20, 0, 80));
		SupplyDepot depot = null;
		Host.Build(() => {
			depot = Builder.Add<SupplyDepot>("Supply Depot", null);
			depot.itemPrefab = (GameObject)Resources.Load("Items/Gear/Green/BasicBoots");
			depot.itemSpawnPeriod = 2;
			depot.itemSpawnLocations = new[] { Builder.Obj("Spot", depot.transform).transform, Builder.Obj("Spot", depot.transform).transform };
			depot.itemSpawnLocations[0].position = new Vector3(20, 0, 60);
			depot.itemSpawnLocations[1].position = new Vector3(30, 0, 60);
		});
		Host.Run(0.5f);
		for (int r = 0; r < 4; r++)
			for (int c = 0; c < 2; c++)
				if (!grid.GetNode(r, c).isSink) Turn(grid.GetNode(r, c), c == 0 ? 2 : 0);
		// The source sits at the back of column 0 and still points right, so 2,0 in front of it
		// stays dark.
		grid.SetSource(3, 0);
		// Counts items at z = 60, the row of the two spawn spots, so items elsewhere in the level
		// are not counted.
		System.Func<int> spawned = () => System.Array.FindAll(Object.FindObjectsOfType(typeof(Item)), i => ((Item)i).transform.position.z == 60).Length;
		Host.Run(3f);
		Assert.Equal(grid.GetNode(2, 0), depot.poweringNode);
		Assert.False(depot.poweringNode.isOn);
		Assert.Equal(0, spawned());
		// The source turned to the front powers the depot's node: an item on each free spot, one a period.
		Turn(grid.GetNode(3, 0), 1);
		Host.Run(5f);
		Assert.True(depot.poweringNode.isOn);
		Assert.Equal(2, spawned());

		// A client of a started game, joined from the menu's list; the server's calls are played to it.
		Game.Start();
		MasterServer.RegisterHost(NetworkLevelLoad.networkLevelLoad.gameTypeName, "Their game", "City\n1\nThem\n40\n1\n1\n1\n");
		Game.Click("Refresh");
		Host.Step();
		((GUIGameListEntry)Object.FindObjectOfType(typeof(GUIGameListEntry))).SendMessage("OnClick");
		// Sending OnClick to the list entry joins the listed game, as a click in the menu would.
		Host.Run(3f);
		Assert.True(Network.isClient);
		LevelManager.levelManager.networkView.RPC("StartLevelRPC", RPCMode.All, 1);
		PowerNode node = null;
		Host.Build(() => {
			node = (PowerNode)Builder.Obj("Power Node", null, typeof(NetworkView), typeof(BoxCollider), typeof(SwitchTrigger), typeof(PowerNode)).GetComponent(typeof(PowerNode));
			node.lightHandler = (LightHandler)Builder.Obj("Lights", node.transform, typeof(LightHandler), typeof(Light)).GetComponent(typeof(LightHandler));
			depot = Builder.Add<SupplyDepot>("Supply Depot", null);
			depot.itemPrefab = (GameObject)Resources.Load("Items/Gear/Green/BasicBoots");
			depot.itemSpawnPeriod = 2;
			depot.itemSpawnLocations = new[] { Builder.Obj("Spot", depot.transform).transform };
			depot.itemSpawnLocations[0].position = new Vector3(20, 0, 60);
			depot.timerText = Builder.Add<TextMesh>("Timer", depot.transform);
		});
		// One step so the new node and depot have started before the RPCs reach them.
		Host.Step();
		// The server makes the node the depot's sink and powers it.
		node.networkView.RPC("SetSink", RPCMode.All);
		// The depot is sent the node's view ID, as the server sends it over the network.
		depot.networkView.RPC("SetNodes", RPCMode.All, node.networkView.viewID);
		node.networkView.RPC("TurnOnRPC", RPCMode.All, true);
		Host.Run(1f);
		// One second into the 2 s period, the depot's timer reads 1.
		Assert.Equal("1", depot.timerText.text);
		// Its period runs out: the server spawns the item and resets the timer, the client does neither.
		Host.Run(2f);
		Assert.Equal(0, spawned());
	}

	// The avatar uses an item of its backpack where it stands, as its input does.
	static void Use (GameObject avatar, string tooltipKey)
	{
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		// A bare item made for this use; its tooltip key is what the level's listeners are checked
		// against.
		Item item = Builder.Add<Item>(tooltipKey, null);
		item.tooltipKey = tooltipKey;
		// Slot 3 of the backpack holds it for UseItem(3, ...); both positions passed are where the
		// avatar stands.
		status.items[3] = item.gameObject;
		status.UseItem(3, avatar.transform.position, Network.player, avatar.transform.position);
		// A tenth of a second for the use to reach the listeners.
		Host.Run(0.1f);
	}

	// The debris of the level: cars in the way, the packs that show the explosives set, and their count.
	static DebrisManager Debris (Vector3 at)
	{
		GameObject blast = null;
		Host.Assets(() => blast = Builder.Obj("Explosion", null));
		DebrisManager debris = null;
		Host.Build(() => {
			debris = Builder.Add<DebrisManager>("Debris", null);
			debris.transform.position = at;
			// The debris listens for item uses, the kind of message Use produces.
			debris.messageType = ConsoleMessageType.UseItem;
			debris.cars = new[] { Builder.Obj("Car", debris.transform), Builder.Obj("Car", debris.transform) };
			debris.explosivePacks = new[] { Builder.Obj("Pack", debris.transform), Builder.Obj("Pack", debris.transform) };
			// The packs start hidden; one shows for each explosive counted, as the Insane test
			// checks.
			foreach (GameObject pack in debris.explosivePacks) pack.active = false;
			debris.explosionPrefab = blast;
			debris.explosivesText = Builder.Add<TextMesh>("Count", debris.transform);
		});
		return debris;
	}

	[Fact]
	public void J62_AnExplosiveUsedBesideTheDebrisClearsIt ()
	{
		GameObject avatar = Game.Play();
		Keys("DebrisCleared");
		DebrisManager debris = Debris(avatar.transform.position + new Vector3(5, 0, 0));
		Host.Run(0.5f);
		// No explosive yet: 0 of the 1 needed.
		Assert.Equal("0/1", debris.explosivesText.text);
		Assert.True(debris.cars[0].active && debris.cars[1].active);
		Use(avatar, "ITEM_PLASTICEXPLOSIVE");
		// After the blast the objective is 1, both cars and the shown pack are inactive, and the
		// count text is cleared.
		Host.Run(1.5f);
		Assert.Equal(1f, Var("DebrisCleared"));
		Assert.False(debris.cars[0].active || debris.cars[1].active || debris.explosivePacks[0].active);
		Assert.Equal("", debris.explosivesText.text);
	}

	[Fact]
	public void DebrisCountsOnlyItsExplosivesNearItAndClearsOnce ()
	{
		GameObject avatar = Game.Play();
		Keys("DebrisCleared");
		LevelManager.levelManager.difficulty = Difficulty.Insane;
		DebrisManager debris = Debris(avatar.transform.position + new Vector3(5, 0, 0));
		// Only two counts are listed; Insane lies past them and takes the last, 2, so the text
		// reads 0/2.
		debris.requiredExplosiveCount = new[] { 1, 2 };
		Host.Run(0.5f);
		// Past the counts the level lists, the hardest one holds.
		Assert.Equal("0/2", debris.explosivesText.text);
		// Boots are not explosives and change nothing.
		Use(avatar, "ITEM_BASIC_BOOTS");
		// The debris is moved 20 away for one use, so that explosive is too far to count; it is
		// put back before the next.
		debris.transform.position += new Vector3(20, 0, 0);
		Use(avatar, "ITEM_PLASTICEXPLOSIVE");
		debris.transform.position -= new Vector3(20, 0, 0);
		Assert.Equal("0/2", debris.explosivesText.text);
		Use(avatar, "ITEM_PLASTICEXPLOSIVE");
		// The first explosive near it counts: 1/2, with only the first pack shown.
		Assert.Equal("1/2", debris.explosivesText.text);
		Assert.True(debris.explosivePacks[0].active && !debris.explosivePacks[1].active);
		// Two more uses reach and pass the count of 2; the objective still ends at 1, not more.
		Use(avatar, "ITEM_PLASTICEXPLOSIVE");
		Use(avatar, "ITEM_PLASTICEXPLOSIVE");
		Host.Run(1.5f);
		Assert.Equal(1f, Var("DebrisCleared"));
	}

	// The wing's cannon: its model, gun and barrel, its particles, and the switch beside it that drops its shield.
	static WingCannon Cannon (Vector3 at)
	{
		WingCannon cannon = null;
		Host.Build(() => {
			cannon = Builder.Add<WingCannon>("Wing Cannon", null);
			cannon.transform.position = at;
			Builder.Fill(cannon);
			GameObject lever = Builder.Obj("Shield Switch", null, typeof(BoxCollider), typeof(Light), typeof(NetworkView));
			// The shield switch stands 5 in front of the cannon on z, where ClickOn aims the
			// mouse.
			lever.transform.position = at + new Vector3(0, 0, -5);
			cannon.switchTrigger = (SwitchTrigger)lever.AddComponent(typeof(SwitchTrigger));
			// The switch targets the cannon, so a click on it reaches the cannon.
			cannon.switchTrigger.targets = new[] { cannon.gameObject };
		});
		return cannon;
	}

	[Fact]
	public void J60_TheCannonAbsorbsItsBarragesUntilItsShieldIsSwitchedOffAndThenBreaksOnce ()
	{
		Game.Play();
		Keys("WingCannonDestroyed");
		WingCannon cannon = Cannon(new Vector3(20, 0, 60));
		Host.Run(2f);
		// The first barrage strikes at once and the shield takes it.
		Assert.True(cannon.strikeParticles.isPlaying && cannon.ricochetParticles.isPlaying && !cannon.isBroken);
		Host.Run(6.5f);
		ClickOn(cannon.switchTrigger.gameObject);
		// The click locks the switch, stops the shield particles and turns the switch's light red.
		Assert.True(cannon.switchTrigger.switchLocked && !cannon.shieldParticles.isPlaying);
		Assert.Equal(Color.red, cannon.switchTrigger.light.color);
		Host.Run(3f);
		// Within 3 s of the shield dropping, a barrage breaks the cannon and its objective is set.
		Assert.True(cannon.isBroken && cannon.deathParticles.isPlaying);
		Assert.Equal(1f, Var("WingCannonDestroyed"));
		// Broken, it fires no more, however its switch is used.
		cannon.ricochetParticles.Stop();
		Host.Run(8f);
		ClickOn(cannon.switchTrigger.gameObject);
		Host.Run(2f);
		Assert.False(cannon.ricochetParticles.isPlaying);
		// Still 1, so breaking it again did not count a second time.
		Assert.Equal(1f, Var("WingCannonDestroyed"));
	}

	// An effect of the level that makes a unit of the named prefab where it stands.
	static EffectCreate Spawner (string unit, Transform parent)
	{
		GameObject prefab = null;
		Host.Assets(() => prefab = Builder.Obj(unit, null, typeof(NetworkView)));
		// The effect is named after the unit with " Spawn" added, so the name Count looks for
		// matches only the spawned clones.
		EffectCreate create = Builder.Add<EffectCreate>(unit + " Spawn", parent);
		create.creationPrefab = new[] { prefab };
		return create;
	}

	static int Count (string name)
	{
		int n = 0;
		// Counts by name prefix: "Horde(Clone)" matches neither "Horde Spawn" nor "Woman's
		// Horde(Clone)", while "Civilian" also matches "Civilian(Clone)".
		foreach (GameObject go in GameObject.FindObjectsOfType(typeof(GameObject))) if (go.name.StartsWith(name)) n++;
		return n;
	}

	[Fact]
	public void J55_StandingByTheReactorChargesItToItsFirstLevelOpensTheDoorsAndSpawnsUnits ()
	{
		GameObject avatar = Game.Play();
		Keys("PowerPlantLevel");
		PowerPlantManager plant = null;
		Host.Build(() => {
			plant = Builder.Add<PowerPlantManager>("Power Plant", null);
			plant.transform.position = new Vector3(30, 0, 50);
			Builder.Fill(plant, "civPersistentCreate", "civSpawnEffect", "graphUpdater");
			plant.progressText.AddComponent(typeof(TextMesh));
			plant.pathingBlocker = Builder.Add<BoxCollider>("Blocker", plant.transform);
			plant.doors = new[] { Door("Plant Door", plant.transform).gameObject };
			plant.zombieSpawnEffect = new[] { Spawner("Horde", plant.transform), Spawner("Horde", plant.transform), Spawner("Woman's Horde", plant.transform) };
			plant.civSpawnEffect = Spawner("Clerk", plant.transform);
		});
		Host.Run(0.5f);
		TextMesh text = (TextMesh)plant.progressText.GetComponent(typeof(TextMesh));
		// Thirty charge to its first level, none yet.
		Assert.Equal("0 / 30", text.text);
		Assert.True(plant.pathingBlocker.enabled && !Opened(plant.doors[0]));
		// Beside it, the avatar's energy charges it; away, the charge waits for its return.
		avatar.transform.position = plant.transform.position + new Vector3(3, 0, 0);
		Host.Run(5f);
		Assert.True(plant.chargingParticles.active);
		avatar.transform.position = plant.transform.position + new Vector3(20, 0, 0);
		Host.Run(3f);
		Assert.False(plant.chargingParticles.active);
		// Five seconds beside it and three away leave 15 / 30, about 3 a second while the avatar
		// is near and nothing while it is away.
		Assert.Equal("15 / 30", text.text);
		avatar.transform.position = plant.transform.position + new Vector3(3, 0, 0);
		// Six more seconds at that rate pass 30, the first level: the objective reaches 1, the
		// blocker and text go and the door opens.
		Host.Run(6f);
		Assert.Equal(1f, Var("PowerPlantLevel"));
		Assert.False(plant.pathingBlocker.enabled || plant.progressText.active);
		Assert.True(Opened(plant.doors[0]));
		// On easy only the woman's horde comes; the clerk comes twice at the first level.
		Assert.Equal(0, Count("Horde(Clone)"));
		Assert.Equal(1, Count("Woman's Horde(Clone)"));
		Assert.Equal(2, Count("Clerk(Clone)"));
	}

	// A civilian of the start's prefab, there.
	static GameObject Civilian (Vector3 at)
	{
		// Made through Network.Instantiate in group 0, as the server makes its units.
		return (GameObject)Network.Instantiate(Resources.Load("Characters/Allies/Civilian"), at, Quaternion.identity, 0);
	}

	[Fact]
	public void J56_ThePowerPlantFreesThePadWhoseVTOLLandsBringsItsSquadronTakesThreeCiviliansAndLeaves ()
	{
		Game.Play();
		Keys("PowerPlantLevel", "LandingPadCount", "CivEvacCount");
		GameObject soldier = null;
		Host.Assets(() => soldier = Builder.Obj("Special Forces", null, typeof(NetworkView)));
		VTOLManager vtol = null;
		SwitchTrigger pad = null;
		Host.Build(() => {
			Transform landingPad = Builder.Obj("Landing Pad", null).transform;
			landingPad.position = new Vector3(80, 0, 80);
			vtol = Builder.Add<VTOLManager>("VTOL", landingPad);
			vtol.transform.localPosition = Vector3.zero;
			vtol.messageType = ConsoleMessageType.VariableChange;
			Builder.Fill(vtol, "randomBossCreate");
			vtol.passengerText = Builder.Add<TextMesh>("Passengers", vtol.transform);
			vtol.specialForcesPrefab = soldier;
			vtol.squadronOffsets = new[] { new Vector3(3, 0, 0), new Vector3(-3, 0, 0) };
			pad = Builder.Obj("Pad Switch", landingPad, typeof(BoxCollider), typeof(NetworkView), typeof(SwitchTrigger)).GetComponent(typeof(SwitchTrigger)) as SwitchTrigger;
			pad.transform.localPosition = new Vector3(0, 0, -6);
			// Locked at first: a click counts nothing until the power plant has a level.
			pad.switchLocked = true;
			pad.targets = new[] { vtol.gameObject };
		});
		Host.Run(1f);
		Assert.False(vtol.vtolfbx.active);
		ClickOn(pad.gameObject);
		Assert.Equal(0f, Var("LandingPadCount"));
		// Raising PowerPlantLevel unlocks the pad's switch, as the next check shows.
		Variables.variables.ModifyAdd("PowerPlantLevel", 1);
		Host.Run(0.5f);
		Assert.False(pad.switchLocked);
		ClickOn(pad.gameObject);
		Assert.Equal(1f, Var("LandingPadCount"));
		// The click sets LandingPadCount to 1 and shows the passenger text.
		Assert.True(vtol.passengerText.active);
		// In the air for the time of the difficulty, then five seconds down to the pad.
		Host.Run(30f);
		Assert.True(vtol.vtolfbx.active && vtol.vtoljets.active);
		Host.Run(5.5f);
		// Two soldiers, one per squadron offset.
		Assert.Equal(2, Count("Special Forces(Clone)"));
		Assert.Equal("0 / 3", vtol.passengerText.text);
		Assert.False(vtol.vtoljets.active);
		Civilian(vtol.transform.position + new Vector3(2, 0, 0));
		Civilian(vtol.transform.position + new Vector3(0, 0, 2));
		// This civilian stands 20 away, out of reach, so only two of three board.
		Civilian(vtol.transform.position + new Vector3(20, 0, 0));
		Host.Run(0.5f);
		Assert.Equal("2 / 3", vtol.passengerText.text);
		// The third civilian fills the VTOL: three evacuated and the jets back on.
		Civilian(vtol.transform.position + new Vector3(-2, 0, 0));
		Host.Run(0.5f);
		Assert.Equal(3f, Var("CivEvacCount"));
		Assert.True(vtol.vtoljets.active);
		Host.Run(5.5f);
		Assert.False(vtol.vtolfbx.active);
		// Only the civilian left 20 away remains; the boarded ones are gone with the VTOL.
		Assert.Equal(1, Count("Civilian"));
	}

	[Fact]
	public void J60_OnTheWingMagneticBootsHoldTheAvatarUnderADoomTimerAndWithoutThemItIsThrownOff ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		GameObject display = null;
		Host.Assets(() => {
			display = Builder.Obj("Doom Timer", null, typeof(TextMesh), typeof(DoomTimer));
			((DoomTimer)display.GetComponent(typeof(DoomTimer))).timerTextMesh = (TextMesh)display.GetComponent(typeof(TextMesh));
		});
		WingManager wing = null;
		Host.Build(() => {
			wing = Builder.Add<WingManager>("Wing", null);
			Builder.Fill(wing);
			BoxCollider deck = Builder.Add<BoxCollider>("Wing Deck", wing.transform);
			deck.transform.position = avatar.transform.position;
			deck.size = new Vector3(10, 1, 10);
			wing.wingKillColliders = new Collider[] { deck };
			wing.timerDisplayPrefab = display;
			LevelManager.levelManager.playerWalkToLocation = Builder.Obj("Walk To", null);
		});
		Buff boots = new Buff();
		boots.buffID = BuffID.HardwareMagneticBoots;
		// The boots end 7 s from now: they hold at the first check at 2.5 s and have run out
		// before the last at 11.5 s.
		boots.endTime = Time.time + 7;
		status.AddBuff(boots);
		Host.Run(2.5f);
		DoomTimer doom = (DoomTimer)GameObject.FindObjectOfType(typeof(DoomTimer));
		Assert.Same(avatar, doom.unit);
		Assert.InRange(int.Parse(doom.timerTextMesh.text), 38, 40);
		Assert.True(status.health > 0);
		// Off the wing the timer hides; with the boots gone, the wing throws the avatar off.
		Vector3 onWing = avatar.transform.position;
		// 30 along x lies outside the 10 by 10 deck centred where the avatar stood.
		avatar.transform.position = onWing + new Vector3(30, 0, 0);
		Host.Run(2f);
		Assert.Equal("", doom.timerTextMesh.text);
		avatar.transform.position = onWing;
		// Back on the deck with the boots run out, the wing kills or downs the avatar.
		Host.Run(7f);
		Assert.True(status.health <= 0 || status.isDowned());
	}

	[Fact]
	public void J61_RepairDroidsAtTheBridgeOpenTheOuterAndThenTheInnerDoor ()
	{
		Game.Play();
		Keys("BridgeOpened");
		GameObject security = null, repair = null;
		Host.Assets(() => {
			security = Builder.Obj("Security Droid", null, typeof(CharacterStatus), typeof(SecurityDroidPatrol));
			SecurityDroidPatrol patrol = (SecurityDroidPatrol)security.GetComponent(typeof(SecurityDroidPatrol));
			patrol.fbx = Builder.Obj("fbx", security.transform).transform;
			patrol.guns = new Transform[0];
			patrol.weapons = new Weapon[0];
			repair = Builder.Obj("Repair Droid", null, typeof(SphereCollider), typeof(CharacterStatus));
			repair.tag = "Civilian";
			repair.layer = LayerMask.NameToLayer("NPCHuman");
			((SphereCollider)repair.GetComponent(typeof(SphereCollider))).isTrigger = true;
			((CharacterStatus)repair.GetComponent(typeof(CharacterStatus))).level = 1000;
		});
		FortressDroidManager fortress = null;
		Host.Build(() => {
			fortress = Builder.Add<FortressDroidManager>("Fortress", null);
			Builder.Fill(fortress);
			fortress.transform.position = new Vector3(70, 0, 70);
			fortress.securityDroidPrefab = security;
			fortress.securityDroidWaypointTransforms = new[] { Builder.Obj("Waypoint", fortress.transform).transform, Builder.Obj("Waypoint", fortress.transform).transform };
			fortress.securityDroidWaypointTransforms[1].position = new Vector3(90, 0, 70);
			fortress.repairDroidPrefabs = new[] { repair };
			fortress.repairDroidDestinationSearch.position = new Vector3(70, 0, 90);
			// A spawn point under the repair spawn parent, 2 along x from the droids' search
			// position at (70, 0, 90).
			Builder.Obj("Repair Bay", fortress.repairDroidSpawnParent).transform.position = new Vector3(72, 0, 90);
			fortress.outerDoor = Door("Outer Door", fortress.transform);
			fortress.innerDoor = Door("Inner Door", fortress.transform);
		});
		Host.Run(1.5f);
		// One repair droid at the bridge on easy; the rest wander from the level's spawn points.
		Assert.Equal(6, Count("Repair Droid(Clone)"));
		// A security droid shot down leaves the patrol and the count of the repairs going.
		Object.Destroy(((Component)GameObject.FindObjectOfType(typeof(SecurityDroidPatrol))).gameObject);
		Assert.False(Opened(fortress.outerDoor.gameObject));
		Host.Run(3f);
		// The outer door opens first with the objective still 0; the inner door and the objective
		// wait until the repairs reach 100%.
		Assert.True(Opened(fortress.outerDoor.gameObject) && !Opened(fortress.innerDoor.gameObject));
		Assert.Equal(0f, Var("BridgeOpened"));
		Host.Run(10f);
		Assert.True(Opened(fortress.innerDoor.gameObject));
		Assert.Equal(1f, Var("BridgeOpened"));
		Assert.Equal("100%", fortress.progressText.text);
	}

	[Fact]
	public void TheDownedTransportRepairsItselfAndGoesOn ()
	{
		Game.Play();
		BFGTransport bfg = null;
		Host.Build(() => {
			bfg = (BFGTransport)Builder.Obj("BFG Transport", null, typeof(CharacterStatus), typeof(CharacterMover), typeof(CharacterSkill), typeof(BFGTransport)).GetComponent(typeof(BFGTransport));
			bfg.smokeEmitter = Builder.Add<ParticleEmitter>("Smoke", bfg.transform);
			bfg.rallyPoints = new[] { Builder.Obj("Rally Point", null).transform };
		});
		Host.Run(0.5f);
		CharacterStatus status = (CharacterStatus)bfg.GetComponent(typeof(CharacterStatus));
		// Health set to 0 and the downed command given directly, instead of damage.
		status.health = 0;
		status.CommandDowned();
		Host.Run(0.5f);
		Assert.True(status.isDowned() && bfg.smokeEmitter.emit);
		// The run lasts maxHealth / 20 seconds plus one, e.g. 6 s for 100 health, and by then the
		// transport must be back up with its smoke off.
		Host.Run(status.maxHealth / 20f + 1f);
		Assert.False(status.isDowned() || bfg.smokeEmitter.emit);
	}
	[Fact]
	public void J58_ALaserBrokenByTheAvatarDisablesTheReactorWhoseZoneKillsWithoutTheShield ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		Keys("ICFReactorDestroyed");
		GameObject laser = null;
		Host.Assets(() => {
			LaserPulser pulser = Builder.Add<LaserPulser>("Laser", null);
			Builder.Fill(pulser);
			// The beam runs 20 along the laser's local x.
			pulser.beamEnd.localPosition = new Vector3(20, 0, 0);
			laser = pulser.gameObject;
		});
		ICFManager icf = null;
		Host.Build(() => {
			icf = (ICFManager)Builder.Obj("ICF Reactor", null, typeof(NetworkView), typeof(ICFManager)).GetComponent(typeof(ICFManager));
			Builder.Fill(icf);
			icf.pulsePeriod = 3;
			icf.laserPrefab = laser;
			icf.laserRefArray = new[] { Builder.Obj("Laser Ref", icf.transform).transform, Builder.Obj("Laser Ref", icf.transform).transform };
			icf.laserRefArray[0].position = avatar.transform.position + new Vector3(-10, 1, 10);
			// Lasers 10 to the left and 10 and 20 ahead; with a 20 beam along x, the first spans x
			// from -10 to 10 at z = 10, where the avatar steps next.
			icf.laserRefArray[1].position = avatar.transform.position + new Vector3(-10, 1, 20);
			BoxCollider zone = Builder.Add<BoxCollider>("Radiation Zone", icf.transform);
			// The zone lies 30 to the right, clear of the beams, where the avatar goes at the end.
			zone.transform.position = avatar.transform.position + new Vector3(30, 0, 0);
			zone.size = new Vector3(10, 1, 10);
			icf.radKillColliders = new Collider[] { zone };
			icf.radKillEffect.buffList = new[] { BuffID.RadiationKill };
			icf.radKillEffect.duration = new[] { 5f };
		});
		Host.Run(1f);
		LaserPulser[] lasers = (LaserPulser[])GameObject.FindObjectsOfType(typeof(LaserPulser));
		// One laser for each of the two reference points.
		Assert.Equal(2, lasers.Length);
		Assert.False(lasers[0].isBroken || lasers[1].isBroken || icf.isBroken);
		// Standing in the first beam as it pulses breaks the laser, and with it the reactor.
		Vector3 start = avatar.transform.position;
		avatar.transform.position = start + new Vector3(0, 0, 10);
		// 3.5 s covers a pulse at the 3 s period while the avatar stands in the beam.
		Host.Run(3.5f);
		Assert.True(icf.isBroken);
		Host.Run(1.5f);
		Assert.Equal(1f, Var("ICFReactorDestroyed"));
		Assert.False(icf.sun.active || icf.engineToKill.active);
		// In its zone, the radiation shield keeps the avatar alive; without it the avatar dies.
		Buff shield = new Buff();
		shield.buffID = BuffID.HardwareRadiationShield;
		shield.endTime = Time.time + 4;
		// The shield ends 4 s from now: after 3 s in the zone there is no radiation buff; 6 s
		// later the shield is gone and the zone kills or downs the avatar.
		status.AddBuff(shield);
		avatar.transform.position = start + new Vector3(30, 0, 0);
		Host.Run(3f);
		Assert.False(status.HasBuff(BuffID.RadiationKill));
		Host.Run(6f);
		Assert.True(status.health <= 0 || status.isDowned());
	}
	[Fact]
	public void J57_TheBoatSendsItsSquadAndThenTheTransportAlongItsRallyPointsUntilItArrives ()
	{
		Game.Play();
		Keys("CheckpointsRaised", "BFGTArrived");
		Grid(4, 5, new Vector3(20, 0, 80));
		GameObject soldier = null, transport = null;
		Host.Assets(() => {
			// The soldiers start in JackingOff mode; the check after departure expects
			// FollowFormation.
			soldier = Builder.Obj("Soldier", null, typeof(NetworkView), typeof(CharacterStatus), typeof(CharacterMover), typeof(SoldierAI));
			((SoldierAI)soldier.GetComponent(typeof(SoldierAI))).soldierAIMode = SoldierAIMode.JackingOff;
			transport = Builder.Obj("BFG Transport", null, typeof(NetworkView), typeof(CharacterStatus), typeof(CharacterController), typeof(CharacterMover), typeof(Seeker), typeof(CharacterSkill), typeof(BFGTransport));
			((BFGTransport)transport.GetComponent(typeof(BFGTransport))).smokeEmitter = Builder.Add<ParticleEmitter>("Smoke", transport.transform);
		});
		BoatManager boat = null;
		Host.Build(() => {
			boat = (BoatManager)Builder.Obj("Boat", null, typeof(NetworkView), typeof(BoatManager)).GetComponent(typeof(BoatManager));
			Builder.Fill(boat, "zombieAttackCreateEffect");
			boat.messageType = ConsoleMessageType.VariableChange;
			// The boat waits on the CheckpointsRaised variable before it sends the transport.
			boat.missionString = "CheckpointsRaised";
			boat.soldierPrefab = soldier;
			boat.transportPrefab = transport;
			boat.soldierSpawn.position = new Vector3(20, 0, 30);
			boat.transportSpawn.position = new Vector3(20, 0, 35);
			boat.rallyPoints = new[] { Builder.Obj("Rally Point", null).transform, Builder.Obj("Rally Point", null).transform };
			boat.rallyPoints[0].position = new Vector3(30, 0, 35);
			boat.rallyPoints[1].position = new Vector3(40, 0, 35);
			// Three seconds from the checkpoint being raised to departure.
			boat.startJourneyDelay = 3;
		});
		Host.Run(8f);
		BFGTransport bfg = (BFGTransport)GameObject.FindObjectOfType(typeof(BFGTransport));
		Assert.Equal(4, Count("Soldier(Clone)"));
		// The transport is still within 1.5 of its spawn before the checkpoint rises.
		Assert.True((bfg.transform.position - boat.transportSpawn.position).magnitude < 1.5f);
		// The checkpoint raised, the transport sets off after the delay, the squad in formation about it.
		Variables.variables.ModifyAdd("CheckpointsRaised", 1);
		Host.Run(2f);
		// Two seconds into the 3 s delay, the countdown reads 1.
		Assert.Equal("1", boat.countdownTimerText.text);
		Host.Run(2f);
		// Once it sets off, enemies take the transport as their target and every soldier follows
		// formation.
		Assert.Same(bfg.gameObject, EnemyAI.globalAgroTarget);
		foreach (SoldierAI ai in GameObject.FindObjectsOfType(typeof(SoldierAI))) Assert.Equal(SoldierAIMode.FollowFormation, ai.soldierAIMode);
		Host.Run(16f);
		Assert.Equal(1f, Var("BFGTArrived"));
		// Reaching the last rally point, within 5, sets BFGTArrived.
		Assert.True((bfg.transform.position - boat.rallyPoints[1].position).magnitude < 5);
	}
	[Fact]
	public void J59_TheHangarsVTOLLandsASquadAndItemsWhenTheCannonAndThenTheReactorBreak ()
	{
		Game.Play();
		Keys("WingCannonDestroyed", "ICFReactorDestroyed");
		WingCannon cannon = Cannon(new Vector3(20, 0, 60));
		GameObject soldier = null, medkit = null;
		Host.Assets(() => {
			soldier = Builder.Obj("Special Forces", null, typeof(NetworkView), typeof(CharacterStatus), typeof(CharacterController), typeof(CharacterMover), typeof(Seeker));
			medkit = Builder.Obj("Medkit", null, typeof(NetworkView));
		});
		HangerManager hangar = null;
		Host.Build(() => {
			ICFManager icf = (ICFManager)Builder.Obj("ICF Reactor", null, typeof(NetworkView), typeof(ICFManager)).GetComponent(typeof(ICFManager));
			Builder.Fill(icf);
			// No lasers or radiation zones; the reactor is broken by hand with DisableReactor
			// below.
			icf.laserRefArray = new Transform[0];
			icf.radKillColliders = new Collider[0];
			hangar = (HangerManager)Builder.Obj("Hangar", null, typeof(NetworkView), typeof(HangerManager)).GetComponent(typeof(HangerManager));
			Builder.Fill(hangar);
			hangar.wingCannon = cannon;
			hangar.icfManager = icf;
			// The VTOL rests on its gear above the pad; its squad steps out beneath it.
			hangar.vtolTransformIn.position = new Vector3(60, 3, 40);
			// The out position is 20 above the in position over the same pad.
			hangar.vtolTransformOut.position = new Vector3(60, 23, 40);
			hangar.specialForcesPrefab = soldier;
			hangar.squadronGoTo = new[] { Builder.Obj("Go To", hangar.transform).transform, Builder.Obj("Go To", hangar.transform).transform };
			hangar.squadronGoTo[0].position = new Vector3(54, 0, 40);
			hangar.squadronGoTo[1].position = new Vector3(66, 0, 40);
			hangar.itemPrefabs = new[] { medkit };
		});
		// It takes off at once and waits in the air, until the cannon's shield is switched off and it breaks.
		Host.Run(8.5f);
		Assert.True(hangar.vtoljets.active && hangar.vtolfbx.active);
		// The click drops the cannon's shield, so the next barrage breaks it.
		ClickOn(cannon.switchTrigger.gameObject);
		Host.Run(5f);
		Assert.True(cannon.isBroken && hangar.vtolfbx.active && hangar.vtoljets.active);
		Host.Run(16f);
		// After landing there are two soldiers and two medkits, and the first soldier stands
		// within 3 of one go-to point.
		Assert.Equal(2, Count("Special Forces(Clone)"));
		Assert.Equal(2, Count("Medkit(Clone)"));
		GameObject first = (GameObject)GameObject.Find("Special Forces(Clone)");
		Assert.True((first.transform.position - hangar.squadronGoTo[0].position).magnitude < 3 || (first.transform.position - hangar.squadronGoTo[1].position).magnitude < 3);
		// Back in the air, it lands again only when the reactor breaks.
		Host.Run(10f);
		Assert.False(hangar.vtolfbx.active);
		// The reactor's break coroutine is started directly; the second landing brings both counts
		// to 4.
		hangar.icfManager.StartCoroutine(hangar.icfManager.DisableReactor());
		Host.Run(12f);
		Assert.Equal(4, Count("Special Forces(Clone)"));
		Assert.Equal(4, Count("Medkit(Clone)"));
	}

	// A hardware item as the workshop makes it: one charge.
	static GameObject Hardware (string tooltipKey)
	{
		GameObject go = null;
		Host.Assets(() => {
			go = Builder.Obj(tooltipKey, null, typeof(Item), typeof(BoxCollider));
			go.layer = LayerMask.NameToLayer("Items");
			Item item = (Item)go.GetComponent(typeof(Item));
			item.tooltipKey = tooltipKey;
			// One limited charge, the count the destructor's output is checked for.
			item.consLimitedCharges = true;
			item.consNumberCharges = 1;
			((GUISkillTooltip)go.GetComponent(typeof(GUISkillTooltip))).tooltipType = TooltipType.Item;
			((BoxCollider)go.GetComponent(typeof(BoxCollider))).isTrigger = true;
		});
		return go;
	}

	// A machine of the workshop: its platform lowers into it behind its door, its knockback keeps the
	// units off, and its switch beside it.
	static T Workshop<T> (Vector3 at) where T : ItemCrafter
	{
		GameObject ragdoll = null;
		Host.Assets(() => ragdoll = Builder.Obj("Zombie Ragdoll", null));
		T crafter = null;
		Host.Build(() => {
			crafter = (T)Builder.Obj(typeof(T).Name, null, typeof(NetworkView), typeof(GUISkillTooltip), typeof(T)).GetComponent(typeof(T));
			crafter.transform.position = at;
			((GUISkillTooltip)crafter.GetComponent(typeof(GUISkillTooltip))).tooltipType = TooltipType.Item;
			TweenPosition platform = Builder.Add<TweenPosition>("Platform", crafter.transform);
			// The platform tweens 3 down over 1.5 s.
			platform.to = new Vector3(0, -3, 0);
			platform.duration = 1.5f;
			crafter.platform = platform;
			crafter.platformSurface = Builder.Obj("Platform Surface", platform.transform).transform;
			crafter.door = Door("Door", crafter.transform);
			crafter.knockbackEffect = Builder.Add<EffectKnockback>("Knockback", crafter.transform);
			crafter.platformBlood = Builder.Obj("Blood", platform.transform);
			crafter.deadZombieRagdoll = ragdoll;
			// The switch is a separate object 6 in front, targeting the machine.
			crafter.switchTrigger = (SwitchTrigger)Builder.Obj("Switch", null, typeof(BoxCollider), typeof(NetworkView), typeof(SwitchTrigger)).GetComponent(typeof(SwitchTrigger));
			crafter.switchTrigger.transform.position = at + new Vector3(0, 0, -6);
			crafter.switchTrigger.targets = new[] { crafter.gameObject };
		});
		return crafter;
	}

	// An item or unit of that prefab set down there.
	static T Put<T> (Object prefab, Vector3 at) where T : Component
	{
		// Instantiates the prefab at the position and returns its first component of type T.
		return (T)((GameObject)Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent(typeof(T));
	}

	static int Buffs (Item gear, BuffID id)
	{
		// Counts how often the buff appears in the gear's list, so stacked hardware counts more
		// than once.
		return System.Array.FindAll(gear.gearBuffIDs, b => b == id).Length;
	}

	[Fact]
	public void J37_TheDestructorTurnsBootsIntoHardwareWhichTheCombinerSpendsOnACivilianAndMagneticBootsHardwareOnGear ()
	{
		GameObject avatar = Game.Play();
		ItemDestructor destructor = Workshop<ItemDestructor>(avatar.transform.position + new Vector3(10, 0, 0));
		destructor.attackPrefab = Hardware("ITEM_COMBAT_HARDWARE");
		destructor.defensePrefab = Hardware("ITEM_DEFENSIVE_HARDWARE");
		destructor.mobilityPrefab = Hardware("ITEM_MOBILITY_HARDWARE");
		destructor.engineeringPrefab = Hardware("ITEM_ENGINEERING_HARDWARE");
		Host.Run(0.5f);
		// Boots set on the platform surface to be broken down.
		Item boots = Put<Item>(Resources.Load("Items/Gear/Green/BasicBoots"), destructor.platformSurface.position);
		Host.Run(0.5f);
		ClickOn(destructor.switchTrigger.gameObject);
		Assert.True(destructor.switchTrigger.switchLocked);
		Host.Run(17f);
		Assert.False(boots);
		Item hardware = (Item)destructor.platformSurface.GetComponentInChildren(typeof(Item));
		// Boots give the mobility hardware, not the combat, defensive or engineering one.
		Assert.Equal("ITEM_MOBILITY_HARDWARE", hardware.tooltipKey);
		Assert.Equal(1, hardware.consNumberCharges);
		Assert.False(destructor.switchTrigger.switchLocked);

		// The combiner spends it on a civilian on its platform, and the magnetic boots hardware on the boots beside it.
		ItemCombiner combiner = Workshop<ItemCombiner>(avatar.transform.position + new Vector3(-10, 0, 0));
		Host.Run(0.5f);
		Vector3 on = combiner.platformSurface.position;
		// Unparented from the destructor's platform so it can be moved onto the combiner.
		hardware.transform.parent = null;
		hardware.transform.position = on;
		CharacterStatus civilian = Put<CharacterStatus>(Resources.Load("Characters/Allies/Civilian"), on + new Vector3(1, 0, 0));
		boots = Put<Item>(Resources.Load("Items/Gear/Green/BasicBoots"), on + new Vector3(0, 0, 1));
		Item magnetic = Put<Item>(Hardware("ITEM_MAGNETICBOOTS_HARDWARE"), on + new Vector3(-1, 0, 0));
		Host.Run(0.5f);
		ClickOn(combiner.switchTrigger.gameObject);
		Host.Run(17f);
		Assert.False(hardware || magnetic);
		Assert.Equal(2, civilian.level);
		// The mobility hardware went into the civilian, not the boots: the boots get the magnetic
		// buff once and no mobility.
		Assert.Equal(1, Buffs(boots, BuffID.HardwareMagneticBoots));
		Assert.Equal(0, Buffs(boots, BuffID.HardwareMobility));
		Assert.Contains("ITEM_MAGNETICBOOTS_HARDWARE", boots.tooltip);
	}

	[Fact]
	public void TheCombinerLevelsCiviliansToThreeThenBuffsGearAndSkipsGearWithTheSpecialStatAlready ()
	{
		GameObject avatar = Game.Play();
		ItemCombiner combiner = Workshop<ItemCombiner>(avatar.transform.position + new Vector3(-10, 0, 0));
		Host.Run(0.5f);
		Vector3 on = combiner.platformSurface.position;
		Item mobility = Put<Item>(Hardware("ITEM_MOBILITY_HARDWARE"), on);
		// Three charges: one raises the civilian from 2 to 3, and the other two go onto the boots
		// as two mobility buffs.
		mobility.consNumberCharges = 3;
		CharacterStatus civilian = Put<CharacterStatus>(Resources.Load("Characters/Allies/Civilian"), on + new Vector3(1, 0, 0));
		civilian.level = 2;
		Item boots = Put<Item>(Resources.Load("Items/Gear/Green/BasicBoots"), on + new Vector3(0, 0, 1));
		// The boots already carry the magnetic boots buff, so the magnetic hardware is skipped and
		// stays in the world.
		boots.gearBuffIDs = new[] { BuffID.ItemBasicBoots, BuffID.HardwareMagneticBoots };
		Item magnetic = Put<Item>(Hardware("ITEM_MAGNETICBOOTS_HARDWARE"), on + new Vector3(-1, 0, 0));
		Host.Run(0.5f);
		ClickOn(combiner.switchTrigger.gameObject);
		Host.Run(17f);
		Assert.Equal(3, civilian.level);
		Assert.Equal(2, Buffs(boots, BuffID.HardwareMobility));
		Assert.Equal(1, Buffs(boots, BuffID.HardwareMagneticBoots));
		Assert.True(magnetic);
	}
}
