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
}
