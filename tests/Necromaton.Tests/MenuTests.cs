/*
 * Starts the game through its menu and checks the state that results. The first test expects the
 * main menu alone on screen, fully opaque, with no exception in the host's log. The second clicks
 * the difficulty list and then Offline, and after three seconds expects a server running the City
 * at medium difficulty. It also expects the City's rooms generated, four items placed and the
 * lobby showing its briefing where the main menu was.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void J1_TheStartShowsTheMainMenuAlone ()
	{
		Game.Start();
		MasterGUI gui = MasterGUI.masterGUI;
		Assert.True(gui.main.gameObject.activeInHierarchy);
		Assert.Equal(1f, ((UIPanel)gui.main.GetComponent(typeof(UIPanel))).alpha);
		Assert.False(gui.lobby.gameObject.activeInHierarchy || gui.options.gameObject.activeInHierarchy || gui.hud.gameObject.activeInHierarchy);
		Assert.DoesNotContain(Host.Log, line => line.Contains("Exception"));
	}

	[Fact]
	public void J2_AnOfflineGameLoadsTheLevelScansItsGraphSpawnsItsObjectsAndOpensTheLobby ()
	{
		Game.Start();
		Game.Click("difficultyList");
		Game.Click("Offline");
		Host.Run(3f);
		Assert.True(Network.isServer);
		Assert.Equal(Difficulty.Medium, LevelManager.levelManager.difficulty);
		Assert.Equal("City", Application.loadedLevelName);
		Assert.True(LevelManager.levelManager.levelLoaded);
		Assert.True(NetworkLevelLoad.networkLevelLoad.levelGenLoaded == NetworkLevelLoad.networkLevelLoad.levelGenUnloaded && Object.FindObjectsOfType(typeof(CustomRoom)).Length > 0);
		// A query from x = -10 clamps to a graph position at x = 0, so this check needs the
		// level's graph scanned by now.
		Assert.Equal(0f, AstarPath.active.GetNearest(new Vector3(-10, 0, 50)).clampedPosition.x);
		Assert.Equal(4, Object.FindObjectsOfType(typeof(Item)).Length);
		Assert.True(MasterGUI.masterGUI.lobby.gameObject.activeInHierarchy);
		Assert.False(MasterGUI.masterGUI.main.gameObject.activeInHierarchy);
		Assert.Equal("The city has fallen. Hold the square.", MasterGUI.masterGUI.lobby.briefingText.text);
	}
}
