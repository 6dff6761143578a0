using UnityEngine;

// Starts the game as the start does, and works its screens as a player would.
public static class Game
{
	public static void Start ()
	{
		// Every start resets the host first, so no state of an earlier test carries into the next.
		Host.Reset();
		Scenes.Register();
		Host.LoadScene(Scenes.First);
		Host.Run(1f);
	}

	public static void Click (string name)
	{
		// A name not found gives null here, and the call then throws.
		GameObject.Find(name).SendMessage("OnClick");
		// One step lets the click's handlers act before the next call.
		Host.Step();
	}

	// From the main menu into the lobby of an offline game of the start's level.
	public static void Offline ()
	{
		Start();
		Click("Offline");
		Host.Run(3f);
	}

	// On into the level: Start in the lobby brings the avatar in.
	public static GameObject Play ()
	{
		Offline();
		Click("Start");
		Host.Run(3f);
		return LevelManager.levelManager.localPlayer.avatar;
	}
}
