/*
 * Drives whole menu sessions through the game: hosting and joining over the master server, the
 * lobby roster and briefing, the pause options, the end-of-game window and chat. Each fact begins
 * from Game.Start, Game.Offline or Game.Play. It then feeds button clicks by name, key presses and
 * host runs, and finally checks the GUI singletons under MasterGUI.masterGUI, the network state
 * and the loaded level. Key and Binding are shared by several facts, and Key is the only path by
 * which a keystroke reaches the input code.
 */
using UnityEngine;
using Xunit;

public class SessionTests
{
	[Fact]
	public void J3_HostingRegistersTheGameWithItsCommentAndOpensTheLobby ()
	{
		Game.Start();
		// The difficulty is set on the list before Host is clicked, so hosting reads it when it
		// registers. The expected comment below is the whole string that registration produces for
		// these settings, compared as one.
		MasterGUI.masterGUI.main.difficultyList.value = "Hard";
		Game.Click("Host");
		Host.Run(3f);
		// The list is requested and polled straight away, and the game just registered is expected
		// to be its first entry.
		MasterServer.RequestHostList(NetworkLevelLoad.networkLevelLoad.gameTypeName);
		HostData game = MasterServer.PollHostList()[0];
		Assert.Equal("Necromaton", game.gameName);
		Assert.Equal("City\n2\nPlayer\n0\n-1\n-1\n1\n", game.comment);
		Assert.True(Network.isServer && MasterGUI.masterGUI.lobby.gameObject.activeInHierarchy);
	}

	[Fact]
	public void J4_TheMenuListsTheHostedGamesAndJoinsTheOneClicked ()
	{
		Game.Start();
		// Registering under the same game type puts this game on the list that Refresh fetches.
		// The row's level, host name and ping are read from this comment string, and its game name
		// from the second argument.
		MasterServer.RegisterHost(NetworkLevelLoad.networkLevelLoad.gameTypeName, "Their game", "City\n1\nThem\n40\n1\n1\n1\n");
		Game.Click("Refresh");
		// One step after Refresh is expected to be enough for the row to exist.
		Host.Step();
		GUIGameListEntry row = (GUIGameListEntry)Object.FindObjectOfType(typeof(GUIGameListEntry));
		Assert.Equal(new[] { "City", "Medium", "Their game", "Them", "40" }, new[] { row.level.text, row.difficulty.text, row.gameName.text, row.hostName.text, row.ping.text });
		// Both the password mark and the game-began marker are expected to be on for this comment.
		Assert.True(row.HasPW() && row.gameBegan.gameObject.activeSelf);

		// OnClick is sent as the GUI would send it. The client then connects, loads City and shows
		// the lobby within three seconds of running.
		row.SendMessage("OnClick");
		Host.Run(3f);
		Assert.True(Network.isClient);
		Assert.Equal("City", Application.loadedLevelName);
		Assert.True(MasterGUI.masterGUI.lobby.gameObject.activeInHierarchy);
	}

	/// <summary>
	/// Down and up are each followed by their own step, so code that polls for a key going down and
	/// code that polls for it going up each see one event.
	/// </summary>
	static void Key (KeyCode key)
	{
		Host.KeyDown(key);
		Host.Step();
		Host.KeyUp(key);
		Host.Step();
	}

	/// <summary>
	/// ToString gives the KeyCode's name, such as "Z" or "None", which keeps the asserts readable.
	/// </summary>
	static string Binding (InputKey slot) { return NetworkLevelLoad.networkLevelLoad.GetKeyBinding(slot).ToString(); }

	[Fact]
	public void J6_EscapePausesIntoTheOptionsWhereKeysGameplayQualityAndLeavingAreSet ()
	{
		CharacterInput input = (CharacterInput)Game.Play().GetComponent(typeof(CharacterInput));
		// Escape opens the options and pauses the game, so the time scale is expected to be zero.
		Key(KeyCode.Escape);
		Host.Run(1f);
		Assert.True(MasterGUI.masterGUI.options.gameObject.activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);

		Game.Click("Controls");
		Host.Run(1f);
		// The attack box is picked out of all control boxes by its inputKey rather than by
		// position.
		GUIControlBox attack = System.Array.Find((GUIControlBox[])Object.FindObjectsOfType(typeof(GUIControlBox)), c => c.inputKey == InputKey.A);
		// Clicking the box makes it listen. The next key, Z, is expected on slot A, and slot Z is
		// expected to be left at None.
		attack.SendMessage("OnClick");
		Key(KeyCode.Z);
		Assert.Equal(new[] { "Z", "None" }, new[] { Binding(InputKey.A), Binding(InputKey.Z) });
		// The label is checked one step later than the binding.
		Host.Step();
		Assert.Equal("Z", attack.buttonLabel.text);
		// The next key, UpArrow, is expected to land on slot Z, the slot that was left at None.
		Key(KeyCode.UpArrow);
		Assert.Equal("UpArrow", Binding(InputKey.Z));

		Game.Click("Back");
		Host.Run(1f);
		Game.Click("Gameplay");
		Host.Run(1f);
		// A single click on RTS Control is expected to turn rtsControl off and leave quickCast on.
		Game.Click("RTS Control");
		Assert.False(input.rtsControl);
		Assert.True(input.quickCast);
		Game.Click("Back");
		Host.Run(1f);
		Game.Click("Video");
		Host.Run(1f);
		Game.Click("Quality");
		// A single click on Quality is expected to leave the quality level at 4.
		Assert.Equal(4, QualitySettings.GetQualityLevel());

		// Under a panel away from the origin the background slides from where it stands.
		GUIOptionsMenu options = MasterGUI.masterGUI.options;
		// Moving the whole GUI 100 units along x shows that the slide ends at the background's
		// local origin, not at a world point.
		MasterGUI.masterGUI.transform.position = new Vector3(100, 0, 0);
		Game.Click("Back");
		Host.Run(0.2f);
		Assert.Equal(Vector3.zero, options.backgroundWidget.transform.localPosition);
		// The master volume down to zero keeps the effects' share for when it is raised again.
		Game.Click("Audio");
		Host.Run(1f);
		options.sfxVolumeSlider.value = 0.5f;
		options.masterVolumeSlider.value = 0f;
		// Each slider change is followed by a click on Master Volume before the panel is left.
		Game.Click("Master Volume");
		Game.Click("Back");
		Host.Run(1f);
		Game.Click("Audio");
		Host.Run(1f);
		options.masterVolumeSlider.value = 1f;
		Game.Click("Master Volume");
		// Worked through: effects at 0.5, master at 0, then master at 1 leaves MasterAudio's
		// master volume at 0.5.
		Assert.Equal(0.5f, DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel);

		// A second Escape, with the options open, closes them and sets the time scale back to 1.
		Key(KeyCode.Escape);
		Assert.False(MasterGUI.masterGUI.options.gameObject.activeInHierarchy);
		Assert.Equal(1f, Time.timeScale);

		Key(KeyCode.Escape);
		Host.Run(1f);
		// Quit and then Leave disconnect both roles, load the empty menu level and show the main
		// menu.
		Game.Click("Quit");
		Host.Run(1f);
		Game.Click("Leave");
		Host.Run(1f);
		Assert.False(Network.isServer || Network.isClient);
		Assert.Equal("empty menu", Application.loadedLevelName);
		Assert.True(MasterGUI.masterGUI.main.gameObject.activeInHierarchy);
	}

	[Fact]
	public void J5_LobbyChoicesReachTheRosterTheBriefingMovesTheCameraAndStartBringsTheAvatar ()
	{
		// The lobby is used straight after Game.Offline, with no host run between.
		Game.Offline();
		GUILobby lobby = MasterGUI.masterGUI.lobby;
		((GUILobbySelect)lobby.GetComponentInChildren(typeof(GUILobbySelect))).nameEntry.value = "Ash";
		// These clicks (three on Division, one on Cyborg Gun and one on Colour) are expected to
		// give spec 3, gun 1 and colour 1.
		for (int i = 0; i < 3; i++) Game.Click("Division");
		Game.Click("Cyborg Gun");
		Game.Click("Colour");
		// One step lets the roster module show the choices.
		Host.Step();
		PlayerInfo me = LevelManager.levelManager.localPlayer;
		Assert.Equal(new[] { 3, 1, 1 }, new[] { me.spec, me.gun, me.color });
		Assert.Equal("Ash", lobby.rosterModules[0].nameText.text);
		// The first roster module is expected to show the name in yellow, with the Cyborg portrait
		// and gun textures.
		Assert.Equal(Color.yellow, lobby.rosterModules[0].nameText.color);
		Assert.Equal("Portraits/Cyborg", lobby.rosterModules[0].portrait.mainTexture.name);
		Assert.Equal("Guns/CyborgMinigun", lobby.rosterModules[0].gun.mainTexture.name);

		// The arrow of the second briefing stage is taken before Next, so it can be seen switching
		// on and off.
		GameObject arrow = LevelManager.levelManager.briefingData[1].arrows[0];
		float z = Camera.main.transform.position.z;
		Game.Click("Next");
		Host.Run(2f);
		// Within two seconds of running, Next is expected to move the camera more than 30 units
		// along z.
		Assert.True(Camera.main.transform.position.z > z + 30);
		Assert.True(arrow.activeSelf);
		Assert.Equal("A boss leads the horde from the north. Kill it.", lobby.briefingText.text);
		Game.Click("Previous");
		// Previous is expected to hide the arrow at once, with no host run between.
		Assert.False(arrow.activeSelf);

		Game.Click("Start");
		Host.Run(3f);
		GameObject avatar = LevelManager.levelManager.localPlayer.avatar;
		// Start is expected to spawn the Cyborg avatar carrying the entered name, hand it to the
		// HUD and swap the lobby for the HUD.
		Assert.Equal("Cyborg(Clone)", avatar.name);
		Assert.Equal("Ash", ((CharacterStatus)avatar.GetComponent(typeof(CharacterStatus))).playerName);
		Assert.Same(avatar, MasterGUI.masterGUI.hud.avatar);
		Assert.True(MasterGUI.masterGUI.hud.gameObject.activeInHierarchy && !lobby.gameObject.activeInHierarchy);
	}

	[Fact]
	public void J7_TheEndOfTheGamePausesShowsItsWindowAndItsButtonLeaves ()
	{
		Game.Play();
		GUIHUD hud = MasterGUI.masterGUI.hud;
		// Keypad0 is held down while Keypad7 and then Keypad9 are pressed. With it held, 7 brings
		// up the window with defeat showing and the time scale at 0, and 9 swaps in the victory
		// widget.
		Host.KeyDown(KeyCode.Keypad0);
		Key(KeyCode.Keypad7);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(hud.victoryWindow.gameObject.activeInHierarchy && hud.defeatWidget.gameObject.activeSelf && !hud.victoryWidget.gameObject.activeSelf);
		Assert.NotEqual("Victory", hud.victoryButtonLabel.text);
		Key(KeyCode.Keypad9);
		Assert.True(hud.victoryWidget.gameObject.activeSelf && !hud.defeatWidget.gameObject.activeSelf);

		// The button found by the name Victory leaves the game: the server stops, the time scale
		// returns to 1 and the main menu shows.
		Game.Click("Victory");
		Host.Run(1f);
		Assert.False(Network.isServer);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(MasterGUI.masterGUI.main.gameObject.activeInHierarchy);
	}

	[Fact]
	public void J8_ChatShowsTheLineUntilItExpiresAndItsCheatsActOnTheAvatar ()
	{
		CharacterStatus status = (CharacterStatus)Game.Play().GetComponent(typeof(CharacterStatus));
		GUIChat chat = MasterGUI.masterGUI.hud.chatArea;
		// Return opens the entry, text is put in it, and the next Return sends it.
		Key(KeyCode.Return);
		chat.entry.value = "levelup";
		Key(KeyCode.Return);
		// The log line holds the sender's name and then the text, and levelup is expected to raise
		// the avatar to level 2.
		Assert.Contains("Player[-]:  levelup", chat.log.text);
		Assert.Equal(2, status.level);

		// Health is dropped to 1 first, so the restore has something to undo.
		status.health = 1;
		chat.entry.value = "restore";
		Key(KeyCode.Return);
		Key(KeyCode.Return);
		Assert.Equal(status.maxHealth, status.health);
		Host.Run(11f);
		// After 11 seconds of running, the levelup line is expected to have left the log.
		Assert.DoesNotContain("levelup", chat.log.text);
	}

	[Fact]
	public void Rebinding_ASlotToTheKeyItHoldsKeepsItAndFreesNoOtherSlot ()
	{
		Game.Offline();
		NetworkLevelLoad load = NetworkLevelLoad.networkLevelLoad;
		// The clone keeps the bindings as they stood, for the comparison at the end.
		KeyCode[] before = (KeyCode[])load.GetKeyBindings().Clone();
		// Slot A is set to None and keyToChange points at it. Pressing A must then bring every
		// binding back to the clone, so no other slot is changed, and keyToChange must fall back
		// to 0.
		load.SetKeyBinding(InputKey.A, KeyCode.None);
		load.keyToChange = (int)InputKey.A;
		Key(KeyCode.A);
		Assert.Equal(before, load.GetKeyBindings());
		Assert.Equal(0, load.keyToChange);
	}
}
