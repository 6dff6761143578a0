// The scenes the host registers: the first scene as the Unity scene holds it (NetworkLevelLoad,
// MasterGUI and its screens with the widgets their fields name), the empty scene the game falls
// back to, and the level scenes the main menu offers.
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

public static partial class Scenes
{
	public const string First = "Menu";
	/// <summary>
	/// Levels feeds both the scene loop in Register and the main menu's level list, where Levels[0]
	/// becomes the starting value, so an empty array would make BuildMainMenu throw. Every level
	/// name shares the one BuildLevel builder.
	/// </summary>
	public static string[] Levels = { "City" };

	public static void Register ()
	{
		// First is also the scene Program loads at start, so this builder is the one that runs
		// first.
		Host.RegisterScene(First, BuildMenu);
		Host.RegisterScene("empty menu", () => {});
		foreach (string level in Levels) Host.RegisterScene(level, BuildLevel);
		RegisterResources();
	}

	// NetworkLevelLoad keeps its object over level loads: the menus and the sound are its children.
	public static void BuildMenu ()
	{
		GameObject root = Builder.Obj("NetworkLevelLoad", null, typeof(NetworkLevelLoad));
		GameObject sound = Builder.Obj("MasterAudio", root.transform, typeof(MasterAudio));
		Builder.Obj("Title", sound.transform);
		Builder.Obj("PlaylistController", root.transform, typeof(PlaylistController));
		Builder.Obj("BuffLookup", root.transform, typeof(BuffLookup));
		GameObject ui = Builder.Obj("UI Root", root.transform, typeof(Camera), typeof(UICamera));
		ui.layer = LayerMask.NameToLayer("NGUI");
		MasterGUI master = (MasterGUI)Builder.Obj("MasterGUI", ui.transform, typeof(MasterGUI), typeof(NetworkView)).GetComponent(typeof(MasterGUI));
		// Each screen builder parents its screen under MasterGUI. The main menu is the only screen
		// left active, and FindObjectsOfType finds only active objects, so at start Program's Show
		// prints just its labels.
		master.main = BuildMainMenu(master.transform);
		master.lobby = BuildLobby(master.transform);
		master.options = BuildOptions(master.transform);
		master.hud = BuildHUD(master.transform);
		// The scene holds the screens hidden; MasterGUI shows the one that is wanted.
		master.lobby.gameObject.SetActive(false);
		master.options.gameObject.SetActive(false);
		master.hud.gameObject.SetActive(false);
	}

	static GUIMainMenu BuildMainMenu (Transform parent)
	{
		GUIMainMenu main = (GUIMainMenu)Builder.Obj("Main Menu", parent, typeof(UIPanel), typeof(GUIMainMenu)).GetComponent(typeof(GUIMainMenu));
		// The GameObject names given to Builder.Button are what Program's "click NAME" finds
		// through GameObject.Find, so "click Offline" reaches this button and its OfflineButton
		// handler on the main menu.
		Builder.Button("Offline", main.transform, main, "OfflineButton");
		Builder.Button("Host", main.transform, main, "HostButton");
		Builder.Button("Refresh", main.transform, main, "RefreshButton");
		Builder.Button("Options", main.transform, main, "OptionsButton");
		Builder.Button("Quit", main.transform, main, "QuitButton");
		Host.Assets(() => {
			// The list entry prefab is built with no parent, so it sits outside the menu tree. Its
			// UIButtonMessage targets the entry itself and calls EntryClicked on it.
			GameObject entry = Builder.Obj("Game", null, typeof(GUIGameListEntry), typeof(BoxCollider));
			GUIGameListEntry e = (GUIGameListEntry)entry.GetComponent(typeof(GUIGameListEntry));
			Builder.Fill(e);
			((UIButtonMessage)entry.AddComponent(typeof(UIButtonMessage))).target = entry;
			((UIButtonMessage)entry.GetComponent(typeof(UIButtonMessage))).functionName = "EntryClicked";
			main.gameListEntryPrefab = entry;
		});
		// levelList, difficultyList, gameNameInput and allowLateJoinToggle are read right after
		// this call, so Fill has to run before the defaults below are set.
		Builder.Fill(main);
		main.levelList.items.AddRange(Levels);
		main.levelList.value = Levels[0];
		main.difficultyList.items.AddRange(Enum.GetNames(typeof(Difficulty)));
		// Enum.GetNames orders names by their underlying value, so the default difficulty is the
		// one with the lowest value.
		main.difficultyList.value = main.difficultyList.items[0];
		main.gameNameInput.value = "Necromaton";
		main.allowLateJoinToggle.value = true;
		return main;
	}

	static GUILobby BuildLobby (Transform parent)
	{
		GUILobby lobby = (GUILobby)Builder.Obj("Lobby", parent, typeof(UIPanel), typeof(GUILobby)).GetComponent(typeof(GUILobby));
		// Builder.Button returns the button's GameObject, and the lobby keeps that object's
		// UIButton. These three fields are set before Fill(lobby) runs.
		lobby.startButton = (UIButton)Builder.Button("Start", lobby.transform, lobby, "StartButton").GetComponent(typeof(UIButton));
		lobby.nextButton = (UIButton)Builder.Button("Next", lobby.transform, lobby, "NextButton").GetComponent(typeof(UIButton));
		lobby.previousButton = (UIButton)Builder.Button("Previous", lobby.transform, lobby, "PreviousButton").GetComponent(typeof(UIButton));
		Builder.Fill(lobby);
		// Minimap reads lobby.minimap and its cameraBox, so it has to come after Fill.
		Minimap(lobby.minimap);
		lobby.rosterModules = new GUILobbyRosterModule[4];
		for (int i = 0; i < 4; i++) {
			lobby.rosterModules[i] = Builder.Add<GUILobbyRosterModule>("Roster " + (i + 1), lobby.transform);
			Builder.Fill(lobby.rosterModules[i]);
		}
		lobby.rosterColors = new Color[] { Color.green, Color.yellow, Color.blue, Color.red, Color.white, Color.black };
		// The portraits follow the order of specs below. The guns run two per division in that
		// same order, so the Demo entry at index 1 owns DemoLauncher and DemoFlamer at indices 2
		// and 3.
		lobby.rosterPortraits = Textures("Portraits/", "Marine", "Demo", "BlackOps", "Cyborg");
		lobby.rosterGuns = Textures("Guns/", "MarineAR", "MarineShotgun", "DemoLauncher", "DemoFlamer", "BlackOpsSniper", "BlackOpsSMG", "CyborgRailgun", "CyborgMinigun");
		// These nine skill names are in the same order as the items of the Chosen popup below.
		lobby.rosterSkills = Textures("Skills/", "FirstAid", "FlashBang", "AutoTurret", "BoostConversion", "ReserveBattery", "Parry", "Eviscerate", "GhostProtocol", "SpyCam");
		GUILobbySelect select = Builder.Add<GUILobbySelect>("Select", lobby.transform);
		select.guns = new UIPopupList[4];
		string[] specs = { "Marine", "Demo", "BlackOps", "Cyborg" };
		// For i = 2 this builds "BlackOps Gun", with the items Gun 1 and Gun 2, wired to SetGun on
		// the select component.
		for (int i = 0; i < 4; i++) select.guns[i] = Popup(specs[i] + " Gun", select, "SetGun", "Gun 1", "Gun 2");
		select.division = Popup("Division", select, "SetDivision", specs);
		select.chosen = Popup("Chosen", select, "SetAbility", "First Aid", "Flash Bang", "Auto Turret", "Boost Conversion", "Reserve Battery", "Parry", "Eviscerate", "Ghost Protocol", "Spy Cam");
		select.color = Popup("Colour", select, "SetColor", System.Enum.GetNames(typeof(TeamColor)));
		select.difficulty = Popup("Difficulty", select, "SetDifficulty", Enum.GetNames(typeof(Difficulty)));
		// nameEntry is set only after Fill, which has to give it a widget first.
		Builder.Fill(select);
		select.nameEntry.value = "Player";
		return lobby;
	}

	// A popup list of the lobby: a click steps it to its next item and tells the handler.
	static UIPopupList Popup (string name, Component target, string handler, params string[] items)
	{
		UIPopupList list = Control<UIPopupList>(name, target.transform, target, handler);
		list.items.AddRange(items);
		// Every call passes at least one item. With none, items[0] would throw.
		list.value = items[0];
		return list;
	}

	// The options: a background that tweens to the page shown, one page for each menu with the
	// controls its fields name, each control wired to the handler that reads it.
	static GUIOptionsMenu BuildOptions (Transform parent)
	{
		GameObject go = Builder.Obj("Options", parent, typeof(UIPanel));
		GUIOptionsMenu options = (GUIOptionsMenu)go.AddComponent(typeof(GUIOptionsMenu));
		// GetComponent<UIWidget> finds the UISprite, which NGUI derives from UIWidget.
		options.backgroundWidget = Builder.Obj("Background", go.transform, typeof(UISprite), typeof(TweenPosition), typeof(TweenWidth), typeof(TweenHeight)).GetComponent<UIWidget>();
		options.mainMenu = Page("Main", go.transform);
		options.gameplayMenu = Page("Gameplay", go.transform);
		options.controlsMenu = Page("Controls", go.transform);
		options.videoMenu = Page("Video", go.transform);
		options.audioMenu = Page("Audio", go.transform);
		options.networkMenu = Page("Network", go.transform);
		options.quitMenu = Page("Quit", go.transform);
		foreach (string menu in new[] { "Gameplay", "Controls", "Video", "Audio", "Network", "Quit" })
			Builder.Button(menu, options.mainMenu.transform, options, menu + "MenuButton");
		Builder.Button("Return", options.mainMenu.transform, options, "ReturnGameButton");
		// Back is parented to the background rather than to a page holder, so showing or hiding a
		// page holder leaves it in place.
		Builder.Button("Back", options.backgroundWidget.transform, options, "ToMainMenuButton");
		// The three gameplay toggles share one handler, SetGameplayMenu. The video and audio
		// controls below each share SetVideoMenu or SetAudioMenu in the same way.
		options.rtsToggle = Control<UIToggle>("RTS Control", options.gameplayMenu.transform, options, "SetGameplayMenu");
		options.quickCastToggle = Control<UIToggle>("Quick Cast", options.gameplayMenu.transform, options, "SetGameplayMenu");
		options.minimapMoveToggle = Control<UIToggle>("Minimap Move", options.gameplayMenu.transform, options, "SetGameplayMenu");
		// These three areas are empty transforms under the controls page.
		options.skillControlsArea = Builder.Obj("Skill Controls", options.controlsMenu.transform).transform;
		options.gameplayControlsArea = Builder.Obj("Gameplay Controls", options.controlsMenu.transform).transform;
		options.utilityControlsArea = Builder.Obj("Utility Controls", options.controlsMenu.transform).transform;
		options.resolutionList = Control<UIPopupList>("Resolution", options.videoMenu.transform, options, "SetVideoMenu");
		options.qualityList = Control<UIPopupList>("Quality", options.videoMenu.transform, options, "SetVideoMenu");
		options.fullScreenToggle = Control<UIToggle>("Full Screen", options.videoMenu.transform, options, "SetVideoMenu");
		options.masterVolumeSlider = Control<UISlider>("Master Volume", options.audioMenu.transform, options, "SetAudioMenu");
		options.masterVolumeMute = Control<UIToggle>("Master Sound", options.audioMenu.transform, options, "SetAudioMenu");
		options.sfxVolumeSlider = Control<UISlider>("Effects Volume", options.audioMenu.transform, options, "SetAudioMenu");
		options.sfxVolumeMute = Control<UIToggle>("Effects Sound", options.audioMenu.transform, options, "SetAudioMenu");
		options.musicVolumeSlider = Control<UISlider>("Music Volume", options.audioMenu.transform, options, "SetAudioMenu");
		options.musicVolumeMute = Control<UIToggle>("Music Sound", options.audioMenu.transform, options, "SetAudioMenu");
		options.latencySlider = Control<UISlider>("Latency", options.networkMenu.transform, options, "LatencySlider");
		// The latency label is a plain UILabel with no collider and no handler.
		options.latencyLabel = Builder.Add<UILabel>("Latency Value", options.networkMenu.transform);
		Builder.Button("Leave", options.quitMenu.transform, options, "ExitLevelButton");
		Builder.Button("Exit", options.quitMenu.transform, options, "QuitApplicationButton");
		Host.Assets(() => {
			// The control box prefab is built with no parent. Its UIButtonMessage targets the box
			// itself and calls ButtonClicked on it.
			GameObject box = Builder.Obj("Control", null, typeof(UISprite), typeof(BoxCollider), typeof(GUIControlBox), typeof(UIButtonMessage));
			GUIControlBox control = (GUIControlBox)box.GetComponent(typeof(GUIControlBox));
			((UIButtonMessage)box.GetComponent(typeof(UIButtonMessage))).target = box;
			((UIButtonMessage)box.GetComponent(typeof(UIButtonMessage))).functionName = "ButtonClicked";
			control.buttonTweener = (TweenScale)box.AddComponent(typeof(TweenScale));
			// buttonTweener is set just above, and it is the one name passed to Fill after the
			// control.
			Builder.Fill(control, "buttonTweener");
			options.controlBoxPrefab = box;
		});
		return options;
	}

	// A page of the options: its widget fades in under a holder that is shown and hidden.
	static UIWidget Page (string name, Transform parent)
	{
		// Page("Audio") makes an "Audio Page" holder and returns the widget of its "Audio Menu"
		// child, which carries the UISprite and the TweenAlpha.
		return (UIWidget)Builder.Obj(name + " Menu", Builder.Obj(name + " Page", parent).transform, typeof(UISprite), typeof(TweenAlpha)).GetComponent(typeof(UIWidget));
	}

	// A control on a page: a click works it, then tells the handler, as the scene's message wiring does.
	static T Control<T> (string name, Transform parent, Component target, string handler) where T : Component
	{
		GameObject go = Builder.Obj(name, parent, typeof(T), typeof(BoxCollider));
		UIButtonMessage message = (UIButtonMessage)go.AddComponent(typeof(UIButtonMessage));
		message.target = target.gameObject;
		message.functionName = handler;
		// The label's text equals the control's name, so Show prints a line such as "Quality
		// Label: Quality". Because the label is a child, Program's Labelled would return the
		// control itself.
		Builder.Add<UILabel>(name + " Label", go.transform).text = name;
		// This is the T component added when the object was made above.
		return (T)go.GetComponent(typeof(T));
	}

	static GUIHUD BuildHUD (Transform parent)
	{
		GUIHUD hud = (GUIHUD)Builder.Obj("HUD", parent, typeof(GUIHUD)).GetComponent(typeof(GUIHUD));
		// Of the names passed after hud, hudItemPrefab and hudSkillPrefab are set in the Assets
		// callback below and victoryButtonLabel is set near the end of this method. The chat,
		// minimap, HUD_left, HUD_right, HUD_select, missionText, tutorialArrow and victoryWindow
		// fields are all read after this call, so Fill has to give them objects.
		Builder.Fill(hud, "avatar", "hudItemPrefab", "hudSkillPrefab", "victoryButtonLabel");
		hud.chatArea.entry.eventReceiver = hud.chatArea.gameObject;
		Minimap(hud.minimap);
		hud.statsLabels = new UILabel[5];
		for (int i = 0; i < 5; i++) hud.statsLabels[i] = Builder.Add<UILabel>("Stat " + (i + 1), hud.HUD_left.transform);
		// There are seven item positions under HUD_right and seven default icons, three of them
		// Backpack.
		hud.itemIconPositions = new Transform[7];
		for (int i = 0; i < 7; i++) hud.itemIconPositions[i] = Builder.Obj("Item " + (i + 1), hud.HUD_right.transform).transform;
		hud.defaultItemIcons = Textures("Items/", "Backpack", "Backpack", "Backpack", "Head", "Chest", "Arm", "Foot");
		// The twelve skill positions sit under HUD_left beside the five stat labels.
		hud.skillIconPositions = new Transform[12];
		for (int i = 0; i < 12; i++) hud.skillIconPositions[i] = Builder.Obj("Skill " + (i + 1), hud.HUD_left.transform).transform;
		Host.Assets(() => {
			GameObject item = Builder.Obj("HUD Item", null, typeof(UITexture), typeof(BoxCollider), typeof(GUIItem), typeof(UIButtonMessage));
			Builder.Fill((GUIItem)item.GetComponent(typeof(GUIItem)));
			((UIButtonMessage)item.GetComponent(typeof(UIButtonMessage))).target = item;
			((UIButtonMessage)item.GetComponent(typeof(UIButtonMessage))).functionName = "ButtonClicked";
			hud.hudItemPrefab = item;
			// Unlike the item prefab, the skill prefab gets no UIButtonMessage.
			GameObject skill = Builder.Obj("HUD Skill", null, typeof(UITexture), typeof(BoxCollider), typeof(GUISkill));
			Builder.Fill((GUISkill)skill.GetComponent(typeof(GUISkill)));
			hud.hudSkillPrefab = skill;
		});
		// GUISelection goes onto the HUD_select object that Fill(hud) made. Filling it supplies
		// the selectedUnitStuff that the stat labels below are parented to.
		GUISelection selection = (GUISelection)hud.HUD_select.AddComponent(typeof(GUISelection));
		Builder.Fill(selection);
		selection.labels = new UILabel[5];
		for (int i = 0; i < 5; i++) selection.labels[i] = Builder.Add<UILabel>("Selected Stat " + (i + 1), selection.selectedUnitStuff.transform);
		hud.missionText.checkMarks = new GameObject[4];
		for (int i = 0; i < 4; i++) hud.missionText.checkMarks[i] = Builder.Obj("Check " + (i + 1), hud.missionText.transform);
		hud.tutorialArrow.arrowLocations = new Transform[9];
		// Each location is named by casting 0 to 8 to TutorialArrowLocation. If the enum had fewer
		// members, ToString would give the bare number, such as "8".
		for (int i = 0; i < 9; i++) hud.tutorialArrow.arrowLocations[i] = Builder.Obj(((TutorialArrowLocation)i).ToString(), hud.tutorialArrow.transform).transform;
		// The victory button's label is found among its children and kept in victoryButtonLabel,
		// which Fill above left alone.
		hud.victoryButtonLabel = (UILabel)Builder.Button("Victory", hud.victoryWindow.transform, hud, "VictoryButton").GetComponentInChildren(typeof(UILabel));
		HUDParts(hud);
		return hud;
	}

	// The minimap draws the level's picture on its texture, with the camera's box on it.
	static void Minimap (GUIMinimap minimap)
	{
		// This is used for both the lobby and the HUD minimap: the minimap object gets a UITexture
		// and its cameraBox gets a UISprite.
		minimap.gameObject.AddComponent(typeof(UITexture));
		minimap.cameraBox.gameObject.AddComponent(typeof(UISprite));
	}

	// Art the menus show: blank placeholders.
	static Texture[] Textures (string folder, params string[] names)
	{
		// ConvertAll keeps the order of the names. Each texture is 1 by 1 and named folder plus
		// name, for example "Guns/DemoFlamer".
		return Array.ConvertAll(names, n => { Texture t = new Texture2D(1, 1); t.name = folder + n; return t; });
	}
}
