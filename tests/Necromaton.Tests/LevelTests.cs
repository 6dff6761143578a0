/*
 * Checks level behaviour end to end: the avatar's spawn and camera, zombie spawning and scaling,
 * the boss, switches with their doors and lights, triggers, transmissions, fallout, practice
 * buttons, variables, missions and timers. Most tests enter through Game.Play and add objects
 * inside Host.Build with Builder. They drive those objects with simulated input, RPCs, messages or
 * a shifted start time, and advance the host with Step or Run before reading the state back. Act,
 * Trigger and Goal assemble trigger and mission data in code.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests
{
	static LevelManager Level { get { return LevelManager.levelManager; } }

	static GameObject[] Tagged (string tag) { return GameObject.FindGameObjectsWithTag(tag); }

	[Fact]
	public void J9_TheAvatarSpawnsFromItsHeroTheCameraFollowsItAndItemsLieOnTheItemPoints ()
	{
		GameObject avatar = Game.Play();
		Assert.StartsWith("Marine", avatar.name);
		// The avatar appears exactly on the level's player spawn location, and the camera tracks
		// it through yourDude.
		Assert.Equal(Level.playerSpawnLocation.transform.position, avatar.transform.position);
		Assert.Same(avatar, ((RTSCamera)Camera.main.GetComponent(typeof(RTSCamera))).yourDude);
		Vector3[] points = Tagged("SpawnItems").Select(p => p.transform.position).ToArray();
		Item[] items = (Item[])Object.FindObjectsOfType(typeof(Item));
		Assert.Equal(4, items.Length);
		Assert.All(items, i => Assert.Contains(i.transform.position, points));

		// A player who joins while a player stands on every spawn point still comes in, on one of them.
		NetworkPlayer them = Host.ConnectPlayer();
		// Registers the second player on every peer; the buffered mode lets later joiners receive
		// it too.
		Level.networkView.RPC("AddPlayer", RPCMode.AllBuffered, them, "Them", 1, 1, 0, 0, 0);
		Vector3[] spawns = Tagged("SpawnZombies").Select(p => p.transform.position).ToArray();
		// A Marine stands on each SpawnZombies point, so none is free when the new player joins.
		foreach (Vector3 p in spawns) Network.Instantiate(Resources.Load("Characters/Heroes/Marine"), p, Quaternion.identity, 0);
		Host.Step();
		NetworkLevelLoad.networkLevelLoad.networkView.RPC("JoinGameInProgress", RPCMode.Server, them);
		Host.Step();
		// The newcomer's avatar is a Demo rather than the host's Marine, and it still lands on one
		// of the occupied points.
		Assert.StartsWith("Demo", Level.FindPlayer(them).avatar.name);
		Assert.Contains(Level.FindPlayer(them).avatar.transform.position, spawns);
	}

	// Into the level of a game hosted at the difficulty chosen in the main menu.
	static GameObject Play (string difficulty)
	{
		Game.Start();
		MasterGUI.masterGUI.main.difficultyList.value = difficulty;
		Game.Click("Host");
		Host.Run(3f);
		Game.Click("Start");
		Host.Run(3f);
		return Level.localPlayer.avatar;
	}

	[Fact]
	public void J10_ZombiesComeOnTheirPointsStrongerOverTimeAndNoMoreThanTheCap ()
	{
		Play("Hard");
		Assert.Equal(Difficulty.Hard, Level.difficulty);
		Assert.NotEmpty(Tagged("BasicZombie"));
		// Moves the start back ten minutes, as if the level had run that long. After ten more
		// seconds the zombie level is 5, and the latest BasicZombie, within 5 units of a
		// SpawnZombies point, is level 6.
		Level.startTime -= 600;
		Host.Run(10f);
		Assert.Equal(5, Level.zombieLevel);
		GameObject last = Tagged("BasicZombie").Last();
		Assert.Contains(Tagged("SpawnZombies"), p => (p.transform.position - last.transform.position).magnitude < 5);
		Assert.Equal(6, ((CharacterStatus)last.GetComponent(typeof(CharacterStatus))).level);
		// With the cap equal to the current count, ten more seconds must bring no further
		// BasicZombie.
		Level.zombieCap = Level.zombieCount;
		int count = Tagged("BasicZombie").Length;
		Host.Run(10f);
		Assert.Equal(count, Tagged("BasicZombie").Length);
	}

	static string Mission { get { return MasterGUI.masterGUI.hud.missionText.mainText.text; } }

	static float Var (string key) { return (float)Variables.variables.vars[key]; }

	[Fact]
	public void J11_J18_TheBossSpawnsItsDeathCountsAndTheLastMissionWinsTheGame ()
	{
		Game.Play();
		EffectCreate created = (EffectCreate)((Component)Object.FindObjectOfType(typeof(BossCreator))).GetComponent(typeof(EffectCreate));
		// The level's own boss creator has made exactly one unit, the Tier3Zombie boss.
		Assert.Equal(1, created.createdArray.length);
		CharacterStatus boss = (CharacterStatus)((GameObject)created.createdArray[0]).GetComponent(typeof(CharacterStatus));
		Assert.Equal("Tier3Zombie", boss.tag);
		Assert.Equal(0f, Var("BossesKilled"));
		Assert.False(MasterGUI.masterGUI.hud.victoryWindow.gameObject.activeSelf);
		BossCreator harder = null;
		Host.Build(() => {
			// This second creator uses the same prefab but requires Medium. The game that
			// Game.Play starts is Easy (as J17 asserts), so after a second it has created nothing.
			harder = Builder.Add<BossCreator>("Harder Boss", null);
			harder.requiredDifficulty = Difficulty.Medium;
			((EffectCreate)harder.GetComponent(typeof(EffectCreate))).creationPrefab = created.creationPrefab;
		});
		Host.Run(1f);
		Assert.Equal(0, ((EffectCreate)harder.GetComponent(typeof(EffectCreate))).createdArray.length);

		// Die runs as a coroutine on the boss. Eight seconds give the death time to raise
		// BossesKilled to 1, complete the mission and open the victory window.
		boss.StartCoroutine(boss.Die(boss.transform.position));
		Host.Run(8f);
		Assert.Equal(1f, Var("BossesKilled"));
		Assert.Equal("[808080][-][00FF00]Kill the boss\n[-]", Mission);
		Assert.True(MasterGUI.masterGUI.hud.victoryWindow.gameObject.activeSelf && MasterGUI.masterGUI.hud.victoryWidget.gameObject.activeSelf);
	}

	// A player clicks what lies under the mouse at that point of the ground.
	static void ClickAt (Vector3 point)
	{
		Host.SetMouse(Camera.main.WorldToScreenPoint(point));
		Host.KeyDown(KeyCode.Mouse0);
		Host.Step();
		Host.SetMouse(Camera.main.WorldToScreenPoint(point));
		Host.KeyUp(KeyCode.Mouse0);
		Host.Step();
	}

	[Fact]
	public void J14_J15_AClickedSwitchOpensItsDoorAndFadesItsLightUntilLocked ()
	{
		Game.Play();
		SwitchTrigger lever = null;
		DoorHandler door = null;
		Light lamp = null;
		Host.Build(() => {
			door = Builder.Add<DoorHandler>("Door", null);
			// The door gets an Animation holding a clip named Open. The test reads its playback
			// speed to tell opening (positive) from closing (negative).
			door.clip = new AnimationClip();
			door.clip.name = "Open";
			((Animation)door.gameObject.AddComponent(typeof(Animation))).AddClip(door.clip, "Open");
			lamp = Builder.Add<Light>("Lamp", null);
			((LightHandler)lamp.gameObject.AddComponent(typeof(LightHandler))).onIntensity = 2;
			lever = Builder.Add<SwitchTrigger>("Lever", null);
			// The collider gives the click something at the lever's position to land on.
			lever.gameObject.AddComponent(typeof(BoxCollider));
			lever.transform.position = new Vector3(30, 1, 30);
			lever.targets = new GameObject[] { door.gameObject, lamp.gameObject };
		});
		Host.Run(2f);
		// Before any click the switch is off: the lamp is disabled and the door animation runs
		// backwards.
		Assert.False(lamp.enabled);
		Assert.True(door.animation["Open"].speed < 0);

		ClickAt(lever.transform.position);
		Assert.Equal(1, lever.GetState());
		Assert.True(door.animation["Open"].speed > 0);
		Host.Run(1f);
		// One second after the switch turns on, the lamp has faded up close to its onIntensity of
		// 2.
		Assert.True(lamp.enabled && lamp.intensity > 1.9f);

		ClickAt(lever.transform.position);
		Assert.Equal(0, lever.GetState());
		Assert.True(door.animation["Open"].speed < 0);
		Host.Run(1.5f);
		Assert.False(lamp.enabled);

		// Once the switch is locked, a click leaves its state at 0.
		lever.LockSwitch(true);
		ClickAt(lever.transform.position);
		Assert.Equal(0, lever.GetState());
	}

	/// <summary>
	/// Builds an action with one float argument and argBool false. With EnableObject, this test
	/// shows that false leaves the gate inactive and true makes it active.
	/// </summary>
	static TriggerAction Act (TriggerActionType type, float arg, params GameObject[] go)
	{
		TriggerAction action = new TriggerAction();
		action.type = type;
		action.argFloat = new float[] { arg };
		action.argGO = go;
		action.argBool = false;
		return action;
	}

	/// <summary>
	/// Adds a Trigger to the object with a single event of that type and float argument, the given
	/// conditions and actions, and an empty objective arrow list.
	/// </summary>
	static Trigger Trigger (GameObject on, TriggerEventType type, float arg, TriggerCondition[] conditions, params TriggerAction[] actions)
	{
		Trigger trigger = (Trigger)on.AddComponent(typeof(Trigger));
		TriggerEvent e = new TriggerEvent();
		e.type = type;
		e.argFloat = new float[] { arg };
		trigger.events = new TriggerEvent[] { e };
		trigger.conditions = conditions;
		trigger.actions = actions;
		trigger.objectiveArrows = new ObjectiveArrow[0];
		return trigger;
	}

	[Fact]
	public void J13_TriggersActOnTheirEventWhenTheirConditionsHold ()
	{
		GameObject avatar = Game.Play();
		SwitchTrigger lever = null, valve = null;
		Variable counter = null;
		GameObject gate = null;
		Host.Build(() => {
			counter = Builder.Add<Variable>("Counter", null);
			gate = Builder.Obj("Gate", null);
			lever = Builder.Add<SwitchTrigger>("Lever", null);
			TriggerCondition on = new TriggerCondition();
			on.type = TriggerConditionType.Switch;
			on.argGO = new GameObject[] { lever.gameObject };
			TriggerCondition low = new TriggerCondition();
			low.type = TriggerConditionType.VariableLessThanFloat;
			low.argGO = new GameObject[] { counter.gameObject };
			low.argFloat = new float[] { 1 };
			// The lever's trigger acts only while the lever is on and Counter is below 1. It adds
			// 2 to Counter and applies EnableObject with false to the gate.
			Trigger(lever.gameObject, TriggerEventType.SwitchActivated, 0, new[] { on, low }, Act(TriggerActionType.VariableAddFloat, 2, counter.gameObject), Act(TriggerActionType.EnableObject, 0, gate));
			valve = Builder.Add<SwitchTrigger>("Valve", null);
			TriggerAction open = Act(TriggerActionType.EnableObject, 0, gate);
			open.argBool = true;
			// Alarm enables the gate when it receives TimerExpired; the ring action sends it that
			// message by name.
			GameObject alarm = Trigger(Builder.Obj("Alarm", null), TriggerEventType.TimerExpired, 0, new TriggerCondition[0], open).gameObject;
			TriggerAction ring = Act(TriggerActionType.SendMessage, 0, alarm, null);
			ring.argString = "TimerExpired";
			// Once 60 seconds have elapsed, the one-shot clock switches the valve to 1, rings the
			// alarm and triples Counter.
			Trigger(Builder.Obj("Clock", null), TriggerEventType.TimeElapsed, 60, new TriggerCondition[0], Act(TriggerActionType.Switch, 1, valve.gameObject), ring, Act(TriggerActionType.VariableMultiplyFloat, 3, counter.gameObject)).oneShot = true;
		});
		Host.Step();
		lever.SwitchingSequence(avatar, avatar.networkView.viewID);
		Host.Step();
		Assert.Equal(2f, counter.variable);
		Assert.False(gate.activeSelf);
		// Two more switchings leave Counter at 2, since the condition now fails (2 is not below
		// 1).
		lever.SwitchingSequence(avatar, avatar.networkView.viewID);
		lever.SwitchingSequence(avatar, avatar.networkView.viewID);
		Host.Step();
		Assert.Equal(2f, counter.variable);

		// Moving the start back 60 seconds fires the clock: Counter goes from 2 × 3 to 6, the
		// valve turns on and the alarm opens the gate.
		Level.startTime -= 60;
		Host.Run(1f);
		Assert.Equal(6f, counter.variable);
		Assert.Equal(1, valve.GetState());
		Assert.True(gate.activeSelf);
	}

	[Fact]
	public void J12_ATransmissionShowsItsSenderTextAndPortraitUntilItIsAcknowledged ()
	{
		Game.Play();
		GUITransmission window = (GUITransmission)Object.FindObjectOfType(typeof(GUITransmission));
		// SendTransmission runs as a coroutine on the level. One step later the window shows the
		// sender, the text and the portrait.
		Level.StartCoroutine(Level.SendTransmission("HQ", "Hold the square", "Portraits/Demo", TransmissionType.Classic));
		Host.Step();
		Assert.Equal(new[] { "HQ", "Hold the square" }, new[] { window.sender.text, window.text.text });
		Assert.Same(Resources.Load("Portraits/Demo"), window.portrait.mainTexture);
		Assert.True(window.text.gameObject.activeSelf);
		Host.Run(1f);
		// The text is still shown a second later, because it stays until it is acknowledged.
		Assert.True(window.text.gameObject.activeSelf);

		// Key binding 14 acknowledges the transmission. Two steps after the release, the level's
		// transmissionType is None and the text is hidden.
		KeyCode ok = NetworkLevelLoad.networkLevelLoad.GetKeyBindings()[14];
		Host.KeyDown(ok);
		Host.Step();
		Host.KeyUp(ok);
		Host.Step();
		Host.Step();
		Assert.Equal(TransmissionType.None, Level.transmissionType);
		Assert.False(window.text.gameObject.activeSelf);

		// An InGame transmission does not bring up the text window.
		Level.StartCoroutine(Level.SendTransmission("HQ", "In game", "", TransmissionType.InGame));
		Host.Step();
		Assert.False(window.text.gameObject.activeSelf);
	}

	[Fact]
	public void J16_AUnitFallingOutIsBackOnTheSpawnAndLooseBodiesGo ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		GameObject crate = null;
		Host.Build(() => {
			// The pit gets its setup from the Reset message. Its collider is then sized to a
			// 4-unit cube centred at (20,0,20).
			GameObject pit = Builder.Obj("Pit", null, typeof(FalloutDeath));
			pit.SendMessage("Reset");
			pit.transform.position = new Vector3(20, 0, 20);
			((BoxCollider)pit.collider).size = new Vector3(4, 4, 4);
			crate = Builder.Obj("Crate", null, typeof(Rigidbody), typeof(BoxCollider));
		});
		// The avatar, left at 1 health inside the pit, is back on the spawn at full health. The
		// crate, a plain rigidbody 1 unit away inside the same cube, is destroyed.
		status.health = 1;
		avatar.transform.position = new Vector3(20, 0, 20);
		crate.transform.position = new Vector3(21, 0, 20);
		Host.Run(0.5f);
		Assert.Equal(Level.playerSpawnLocation.transform.position, avatar.transform.position);
		Assert.Equal(status.maxHealth, status.health);
		Assert.False(crate);
	}

	static float Damage (CharacterStatus unit) { return unit.GetWeapon().damage; }

	[Fact]
	public void J17_UnitsScaleByDifficultyAndAgainWhenAPlayerLeaves ()
	{
		Game.Play();
		NetworkPlayer them = Host.ConnectPlayer();
		Level.networkView.RPC("AddPlayer", RPCMode.AllBuffered, them, "Them", 1, 1, 0, 0, 0);
		CharacterStatus plain = null, scaled = null;
		Host.Build(() => {
			plain = (CharacterStatus)((GameObject)Object.Instantiate(Resources.Load("Characters/Tier1/Zombie"))).GetComponent(typeof(CharacterStatus));
			scaled = (CharacterStatus)((GameObject)Object.Instantiate(Resources.Load("Characters/Tier1/Zombie"))).GetComponent(typeof(CharacterStatus));
			scaled.gameObject.AddComponent(typeof(DifficultyManager));
		});
		Host.Step();
		Assert.Equal(Difficulty.Easy, Level.difficulty);
		// On Easy, a DifficultyManager scales health by 0.6 and damage by 0.3. The second player
		// adds factors of 1.5 and 1.15 and quadruples experience, so 100 health becomes 100 × 0.6
		// × 1.5 = 90.
		Assert.Equal(plain.maxHealth * 0.6f * 1.5f, scaled.maxHealth, 3);
		Assert.Equal(Damage(plain) * 0.3f * 1.15f, Damage(scaled), 3);
		Assert.Equal(plain.experienceGiven * 4, scaled.experienceGiven);

		// Sends the disconnect message directly. After three seconds only the difficulty factors
		// remain, so 100 health gives 60.
		NetworkLevelLoad.networkLevelLoad.SendMessage("OnPlayerDisconnected", them);
		Host.Run(3f);
		Assert.Equal(plain.maxHealth * 0.6f, scaled.maxHealth, 3);
		Assert.Equal(Damage(plain) * 0.3f, Damage(scaled), 3);
	}

	[Fact]
	public void J19_ThePracticeButtonsAreMountedOnTheHUDAndAct ()
	{
		GameObject avatar = Game.Play();
		CharacterStatus status = (CharacterStatus)avatar.GetComponent(typeof(CharacterStatus));
		Level.playerWalkToLocation = Builder.Obj("Walk To", null);
		GameObject prefab = null;
		// The button prefab is built as an asset with one button per handler, each named after its
		// handler so Game.Click finds it. The PracticeButtonCreator placed in the scene holds that
		// prefab.
		Host.Assets(() => {
			prefab = Builder.Obj("Practice Buttons", null, typeof(GUIPracticeButtons));
			GUIPracticeButtons gui = (GUIPracticeButtons)prefab.GetComponent(typeof(GUIPracticeButtons));
			Builder.Fill(gui);
			foreach (string handler in new[] { "LevelUp", "Restore", "Spawn10", "SpawnSpecial", "SetMonster3" }) Builder.Button(handler, prefab.transform, gui, handler);
		});
		Host.Build(() => ((PracticeButtonCreator)Builder.Obj("Practice", null, typeof(PracticeButtonCreator)).GetComponent(typeof(PracticeButtonCreator))).practiceButtonGUIPrefab = prefab);
		Host.Step();
		GUIPracticeButtons buttons = (GUIPracticeButtons)Object.FindObjectOfType(typeof(GUIPracticeButtons));
		// After one step, the created buttons hang under the HUD's practice mount.
		Assert.Same(MasterGUI.masterGUI.hud.practiceButtonsMount, buttons.transform.parent);

		int level = status.level;
		Game.Click("LevelUp");
		Assert.Equal(level + 1, status.level);
		status.health = 1;
		Game.Click("Restore");
		Assert.Equal(status.maxHealth, status.health);
		int zombies = Tagged("BasicZombie").Length;
		Game.Click("Spawn10");
		Assert.Equal(zombies + 10, Tagged("BasicZombie").Length);
		// The tier-3 choice is set to LeapingZombie and applied before SpawnSpecial, which must
		// add exactly one Tier3Zombie.
		buttons.tier3.value = "LeapingZombie";
		Game.Click("SetMonster3");
		int bosses = Tagged("Tier3Zombie").Length;
		Game.Click("SpawnSpecial");
		Assert.Equal(bosses + 1, Tagged("Tier3Zombie").Length);
	}

	[Fact]
	public void J20_AListenerChangesItsVariableOnEachMessageOfItsType ()
	{
		Game.Play();
		Host.Build(() => {
			// Builds a Variables holder with a Kills entry and a listener that adds 1 to Kills on
			// each Death console message.
			Variables variables = Builder.Add<Variables>("Kill Count", null);
			VariableInitializer kills = new VariableInitializer();
			kills.name = "Kills";
			variables.initialVars = new VariableInitializer[] { kills };
			ActionVariableListener listener = Builder.Add<ActionVariableListener>("Kill Listener", null);
			listener.messageType = ConsoleMessageType.Death;
			listener.variableKey = "Kills";
			listener.value = 1;
			listener.operation = VariableOperation.Add;
		});
		Host.Step();
		CharacterStatus zombie = (CharacterStatus)Tagged("BasicZombie")[0].GetComponent(typeof(CharacterStatus));
		// One zombie's death must leave Kills at 1 a second later.
		zombie.StartCoroutine(zombie.Die(zombie.transform.position));
		Host.Run(1f);
		Assert.Equal(1f, Var("Kills"));
	}

	static Mission Goal (ObjectiveConditionType type, float amount)
	{
		Objective objective = new Objective();
		// The name and shown text are the condition and amount, for example "EQ 2", which
		// SetAndShow reads back.
		objective.name = objective.textDisplay = type + " " + amount;
		objective.variableKey = "BossesKilled";
		objective.conditionType = type;
		objective.conditionAmount = new float[] { amount };
		objective.objectiveArrows = new ObjectiveArrow[0];
		Mission mission = new Mission();
		mission.objectives = new Objective[] { objective };
		mission.requiredCount = 1;
		return mission;
	}

	// Sets the variable as a level script does; the mission shown after is the one still open.
	static string SetAndShow (float value)
	{
		Variables.variables.ModifySet("BossesKilled", value);
		// ModifySet must have queued a console message whose info holds the key at index 0, the
		// operation at 1 and the value at 3.
		ConsoleMessage posted = (ConsoleMessage)Level.pendingMessages[Level.pendingMessages.length - 1];
		Assert.Equal(new object[] { "BossesKilled", VariableOperation.Set, value }, new[] { posted.messageInfo[0], posted.messageInfo[1], posted.messageInfo[3] });
		// Two steps pass before the mission text is read.
		Host.Step();
		Host.Step();
		string text = Mission;
		// The open objective follows the last [00FF00] tag, which is 8 characters long, and runs
		// to the line break. So "...[00FF00]GT 3\n" yields "GT 3".
		return text.Substring(text.LastIndexOf("[00FF00]") + 8).Split('\n')[0];
	}

	[Fact]
	public void ObjectivesCompleteOnTheirConditionAndEachMissionOpensTheNext ()
	{
		Game.Play();
		// Each mission has one objective on BossesKilled, and completing it opens the next.
		Level.missions = new Mission[] { Goal(ObjectiveConditionType.EQ, 2), Goal(ObjectiveConditionType.LT, 1), Goal(ObjectiveConditionType.GT, 3), Goal(ObjectiveConditionType.LEQ, 1), Goal(ObjectiveConditionType.GEQ, 5) };
		// Trace: 3 fails EQ 2; 2 meets it and opens LT 1; 1 is not below 1; 0 opens GT 3; 3 is not
		// above 3; 4 opens LEQ 1; 1 opens GEQ 5; 4 falls short.
		Assert.Equal("EQ 2", SetAndShow(3));
		Assert.Equal("LT 1", SetAndShow(2));
		Assert.Equal("LT 1", SetAndShow(1));
		Assert.Equal("GT 3", SetAndShow(0));
		Assert.Equal("GT 3", SetAndShow(3));
		Assert.Equal("LEQ 1", SetAndShow(4));
		Assert.Equal("GEQ 5", SetAndShow(1));
		Assert.Equal("GEQ 5", SetAndShow(4));
		Assert.False(MasterGUI.masterGUI.hud.victoryWindow.gameObject.activeSelf);
		// 5 meets GEQ 5, the last mission, and the victory window opens.
		Variables.variables.ModifySet("BossesKilled", 5);
		Host.Step();
		Assert.True(MasterGUI.masterGUI.hud.victoryWindow.gameObject.activeSelf);
	}

	[Fact]
	public void AUnitInTheAreaWithTheItemOfThatKeyStartsATimerWhoseEndActs ()
	{
		GameObject avatar = Game.Play();
		Variable counter = null;
		DoomTimer timer = null;
		Host.Build(() => {
			counter = Builder.Add<Variable>("Counter", null);
			timer = Builder.Add<DoomTimer>("Timer", null);
			// When the timer expires, Counter is set to 7.
			Trigger(timer.gameObject, TriggerEventType.TimerExpired, 0, new TriggerCondition[0], Act(TriggerActionType.VariableSetFloat, 7, counter.gameObject));
			GameObject area = Builder.Obj("Area", null, typeof(PresenceTrigger), typeof(BoxCollider));
			area.transform.position = new Vector3(20, 0, 20);
			((BoxCollider)area.collider).size = new Vector3(4, 4, 4);
			area.collider.isTrigger = true;
			TriggerCondition card = new TriggerCondition();
			card.type = TriggerConditionType.TriggeringUnitItem;
			card.argString = "KEYCARD";
			card.argFloat = new float[] { 1 };
			// Entering the area starts the two-second timer, but only for a unit that holds an
			// item with tooltipKey KEYCARD, with 1 as the condition's float argument.
			Trigger(area, TriggerEventType.UnitInCollider, 0, new[] { card }, Act(TriggerActionType.StartTimer, 2, timer.gameObject));
		});
		Vector3 home = avatar.transform.position;
		avatar.transform.position = new Vector3(20, 0, 20);
		Host.Run(3f);
		// Without the keycard, three seconds in the area leave Counter at 0.
		Assert.Equal(0f, counter.variable);

		// The keycard's tooltipKey matches the condition's string. It goes straight into slot 0
		// without PickUpItem.
		Item item = Builder.Add<Item>("Keycard", null);
		item.tooltipKey = "KEYCARD";
		item.tooltip = "Keycard";
		((CharacterStatus)avatar.GetComponent(typeof(CharacterStatus))).items[0] = item.gameObject;
		// Stepping out and back in makes a new entry, now with the keycard held.
		avatar.transform.position = home;
		Host.Step();
		avatar.transform.position = new Vector3(20, 0, 20);
		Host.Run(1f);
		// One second in, the two-second timer has not expired yet; 2.5 seconds in, Counter is 7.
		Assert.Equal(0f, counter.variable);
		Host.Run(1.5f);
		Assert.Equal(7f, counter.variable);
	}

	[Fact]
	public void AStopwatchPausedAndResumedCountsOnlyTheRunningTime ()
	{
		// Only the main menu is loaded, and the watch is added outside Host.Build.
		Game.Start();
		DoomTimer watch = Builder.Add<DoomTimer>("Watch", null);
		// In stopwatch mode it counts up. The second spent paused adds nothing, so it reads 1 and
		// then 2.
		watch.SetStopWatch(true);
		Host.Run(1f);
		watch.Pause(true);
		Host.Run(1f);
		Assert.Equal(1f, watch.GetValue(), 2);
		watch.Pause(false);
		Host.Run(1f);
		Assert.Equal(2f, watch.GetValue(), 2);
		// SetTimer(-5) leaves the stopwatch reading at 2.
		watch.SetTimer(-5);
		Assert.Equal(2f, watch.GetValue(), 2);
	}
}
