using System;
using System.Collections;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(NetworkView))]
public class NetworkLevelLoad : MonoBehaviour {

	//Variables
	[NonSerialized]
	public static NetworkLevelLoad networkLevelLoad;
	[HideInInspector]
	public Difficulty hostingDifficulty = Difficulty.Easy;
	[HideInInspector]
	public bool shouldRegister;
	[HideInInspector]
	public string hostingGameName = "Best Server Ever!";
	[HideInInspector]
	public bool allowLateJoin = true;
	string playerName = "Player";
	int playerColor;
	int playerGun;
	int playerClass;
	int playerActive;
	int playerPassive;
	[HideInInspector]
	public string gameTypeName = "Necromaton_v0101x";
	int serverPort = 25002;
	string disconnectedLevel = "empty menu";
	[HideInInspector]
	public bool filterNATHosts;
	string testMessage = "Undetermined NAT capabilities";
	ConnectionTesterStatus connectionTestResult = ConnectionTesterStatus.Undetermined;
	bool probingPublicIP;
	bool doneTesting;
	float connectionTimer;
	bool useNat;
	string levelToLoad;
	bool isPaused;
	bool isPlaying;
	int lastLevelPrefix;
	[HideInInspector]
	public int levelGenUnloaded;
	[HideInInspector]
	public int levelGenLoaded;
	[HideInInspector]
	public float latency = 0.1f;
	[HideInInspector]
	public int keyToChange;
	bool rtsControl = true;
	bool quickCast = true;
	bool minimapMove;
	/// <summary>
	/// Indexed by InputKey. Must stay the same length and order as keyBindingsStrings (26 entries),
	/// and index 0 stays None.
	/// </summary>
	KeyCode[] keyBindings = new KeyCode[] {KeyCode.None, KeyCode.A, KeyCode.S, KeyCode.D, KeyCode.F, KeyCode.G, KeyCode.Q, KeyCode.W,
	KeyCode.E, KeyCode.R, KeyCode.T, KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.Escape, KeyCode.Space,
	KeyCode.Tab, KeyCode.Return, KeyCode.V, KeyCode.LeftShift, KeyCode.J, KeyCode.Y, KeyCode.Equals, KeyCode.Minus};
	[NonSerialized]
	[HideInInspector]
	public static string[] keyBindingsStrings = new string[] {"None", "Attack", "Hold Position", "Sprint", "Recharge Shields", "Special Ability", "Skill 1",
	"Skill 2", "Skill 3", "Skill 4", "Skill 5", "Backpack Item 1", "Backpack Item 2", "Backpack Item 3", "Select Click", "Command Click",
	"Options Menu", "Center Camera", "Expand/Contract HUD", "Chat", "Command Minion", "Ping", "Taunt", "Unlock Camera", "Zoom In",
	"Zoom Out"};
	[HideInInspector]
	public string[] qualitySettingsStrings = new string[] {"Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic"};

	//Functions
	public virtual void Awake()
	{
		// Must come before the LoadLevel call below, or this object would be unloaded along with
		// the current scene.
		DontDestroyOnLoad(gameObject);
		networkLevelLoad = this;
		connectionTestResult = Network.TestConnection();
		if(Network.HavePublicAddress())
			Debug.Log("This machine has a public IP address");
		else
			Debug.Log("This machine has a private IP address");
		GetComponent<NetworkView>().group = 1;
		Application.LoadLevel(disconnectedLevel); //Failsafe for when they get kicked from game.
	}

	public virtual IEnumerator Start()
	{
		//These lines cache some data while the intro thing plays.  It improves performance when a lot of data is selected.
		GoogleFu.GF_CharacterStats characterStats = GoogleFu.GF_CharacterStats.Instance;
		GoogleFu.GF_Weapon weapon = GoogleFu.GF_Weapon.Instance;
		GoogleFu.GF_ActiveSkills activeSkills = GoogleFu.GF_ActiveSkills.Instance;
		GoogleFu.GF_Effects effects = GoogleFu.GF_Effects.Instance;
		GoogleFu.GF_Buff buff = GoogleFu.GF_Buff.Instance;
		GoogleFu.GF_Tooltips tooltips = GoogleFu.GF_Tooltips.Instance;

		yield return new WaitForSeconds(0.5f);
		PlaylistController playlistController = PlaylistController.Instances[0];
		if(playlistController.CurrentPlaylist == null || playlistController.CurrentPlaylist != null && playlistController.PlaylistName != "Title")
			MasterAudio.ChangePlaylistByName("Title", true);
	}
	
	public virtual void OnGUI()
	{
		//This allows you to rebind keys.
		if(keyToChange > 0 && keyToChange < keyBindings.Length)
			if(Event.current.type == EventType.KeyUp)
			{
				// Zero means no other action already uses the pressed key. Index 0 is None, so the
				// scan always skips it.
				int boundIndex = 0;
				for(var x = 0; x < keyBindings.Length; x++)
					if(x != keyToChange && keyBindings[x] != KeyCode.None && keyBindings[x] == Event.current.keyCode)
					{
						boundIndex = x;
						break;
					}
				// Example: while rebinding Attack (1), pressing S takes S from Hold Position (2).
				// Attack becomes S, Hold Position becomes None, and keyToChange becomes 2 so the
				// next key press rebinds it. With no clash, keyToChange becomes 0 and rebinding
				// ends.
				keyBindings[keyToChange] = Event.current.keyCode;
				if(boundIndex > 0)
					keyBindings[boundIndex] = KeyCode.None;
				keyToChange = boundIndex;
			}
	}
	
	public virtual void Update()
	{
		// The NAT test is polled every frame until it gives a conclusive result, and only while
		// not in a game.
		if(!isPlaying && !doneTesting)
			TestConnection();
		//Handles pausing and options.
		bool canPause = true;
		// Any peer can open options, but only the server asks for a pause, and RequestPause sends
		// it to everyone.
		if(Input.GetKeyUp(keyBindings[(int)InputKey.Options]))
		{
			if(canPause)
				if(!MasterGUI.masterGUI.options.active)
				{
					MasterGUI.masterGUI.SetupOptions();
					if(Network.isServer)
						RequestPause(true);
				}
				else
				{
					MasterGUI.masterGUI.DisableOptions();
					if(Network.isServer)
						RequestPause(false);
				}
		}
	}
	
	public virtual void StartButton()
	{
		if(Network.isServer)
		{
			RequestPause(false);
			GetComponent<NetworkView>().RPC("EnterGame", RPCMode.All);
			LevelManager.levelManager.levelStarted = true;
			StartCoroutine(LevelManager.levelManager.StartLevel());
			StartCoroutine(RegisterHost(levelToLoad));
		}
		else
			if(LevelManager.levelManager.levelStarted)
			{
				// A late joiner announces itself to all peers, then asks the server to spawn it
				// into the running level.
				GetComponent<NetworkView>().RPC("EnterGame", RPCMode.All);
				GetComponent<NetworkView>().RPC("JoinGameInProgress", RPCMode.Server, Network.player);
			}
	}

	//Wrapping levelManager.AddPlayer is an RPC.  This way all clients are notified when a player joins level.
	[RPC]
	public virtual void EnterGame()
	{
		isPlaying = true;
		// Buffered, so players who connect later also receive this player.
		LevelManager.levelManager.GetComponent<NetworkView>().RPC("AddPlayer", RPCMode.AllBuffered, Network.player, playerName, playerColor, playerClass, playerGun, playerActive, playerPassive);
	}
	
	[RPC]
	public virtual void JoinGameInProgress(NetworkPlayer player)
	{
		StartCoroutine(LevelManager.levelManager.SpawnPlayerJoin(player));
	}

	//Called to update player.
	public virtual void UpdateSelfInLobby(string _playerName, int _playerColor, int _playerClass, int _playerGun, int _playerActive, int _playerPassive)
	{
		playerName = _playerName;
		playerColor = _playerColor;
		playerClass = _playerClass;
		playerGun = _playerGun;
		playerActive = _playerActive;
		playerPassive = _playerPassive;
		//Updates self
		if(LevelManager.levelManager)
		{
			// Unbuffered, so only the peers connected now see this update.
			LevelManager.levelManager.GetComponent<NetworkView>().RPC("AddPlayer", RPCMode.All, Network.player, playerName, playerColor, playerClass, playerGun, playerActive, playerPassive);
			LevelManager.levelManager.localPlayer = new PlayerInfo();
			LevelManager.levelManager.localPlayer.player = Network.player;
			LevelManager.levelManager.localPlayer.name = playerName;
			LevelManager.levelManager.localPlayer.spec = playerClass;
			LevelManager.levelManager.localPlayer.color = playerColor;
			LevelManager.levelManager.localPlayer.gun = playerGun;
			LevelManager.levelManager.localPlayer.active = playerActive;
			LevelManager.levelManager.localPlayer.passive = playerPassive;
		}
	}
	
	public virtual void EndGame(bool isVictory)
	{
		//The server manages end game events.
		if(Network.isClient)
			return;
		// Cleared first so the victory-window check in RequestPause does not drop this pause.
		isPaused = false;
		RequestPause(true);
		//Update all clients.
		GetComponent<NetworkView>().RPC("EndGameRPC", RPCMode.All, isVictory);
	}
	
	[RPC]
	public virtual void EndGameRPC(bool isVictory)
	{
		//If there is a hud, show the victory window with a random line.
		if(MasterGUI.masterGUI.hud.active)
		{
			var randInd = 0;
			string[] words = null;
			if(isVictory)
				words = new String[] {"Hell yea!", "Damn straight!", "Show me your moves!", "Rock on!", "For the horde!", "Nice!", "Get out!", "For great justice!", "I'm all out of bubblegum!", "Oh, did I win?", "Fear my power!", "America! F*** yeah!"};
			else
				words = new String[] {"My team sucks!", "This map is terrible!", "Next time!", "Vengance shall be mine!", "I required more minerals!", "Back to bootcamp!", "Must train harder!", "Life is unfair!", "Brains!"};
			// The integer Random.Range excludes its upper bound, so the index stays inside words.
			randInd = UnityEngine.Random.Range(0, words.Length);
			MasterGUI.masterGUI.hud.DisplayVictoryWindow(isVictory, words[randInd]);
		}
	}
	
	public virtual IEnumerator LoadLevel(string level)
	{
		lastLevelPrefix = 1;
		
		// Wait for a bit before stopping the message queue.
		yield return null;
		yield return null;
		// There is no reason to send any more data over the network on the default channel,
		// because we are about to load the level, thus all those objects will get deleted anyway
		Network.isMessageQueueRunning = false;
		// All network views loaded from a level will get a prefix into their NetworkViewID.
		// This will prevent old updates from clients leaking into a newly created scene.
		Network.SetLevelPrefix(lastLevelPrefix);
		
		// Shows streaming progress as a percentage until the level can be loaded, for example 0.42
		// shows "42%".
		while(!Application.CanStreamedLevelBeLoaded(level))
		{
			MasterGUI.masterGUI.main.UpdateLoadingMessage("Streaming: " + Mathf.RoundToInt(100 * Application.GetStreamProgressForLevel(level)) + "%");
			yield return null;
		}
		Application.LoadLevel(level);
		
		// Allow a frame for the previously loaded level to be completely unloaded
		yield return null;
		yield return null;
		// Allow receiving data again
		Network.isMessageQueueRunning = true;
		// Make sure all initial state is properly set - A TON OF THIS IS QUEUED UP SO IT CAN MISS!!!!!!!!!
		yield return null;
		yield return null;
		

		//Wait for level to load all objects.  Once level manager has reference, so does everything else!
		while(!LevelManager.levelManager)
		{
			yield return null;
		}
		MasterGUI.masterGUI.main.UpdateLoadingMessage("Generating Level");
		yield return null;
		//Wait till it generates all the rooms (or it's taking too long)
		if(Network.isServer)
		{
			var startGenTime = Time.time;
			// Waits until every generated piece has loaded. Gives up after 1 s if nothing was ever
			// registered, or after 10 s in any case.
			while(levelGenUnloaded > levelGenLoaded || levelGenUnloaded == 0){
				//If it's been a second, nothing workd, and we don't have any computed objects.  Break.
				if(Time.time > startGenTime + 1 && levelGenUnloaded == 0)
					break;
				//If it's been 10 seconds, break.
				if(Time.time > startGenTime + 10)
					break;
				yield return null;
			}

			//Next process!!!! Generates Navmesh
			if(MasterGUI.masterGUI.main.active)
				MasterGUI.masterGUI.main.UpdateLoadingMessage("Scanning Navmesh Graph");
			//This is done to prevent open gl thread lag.
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			yield return null;
			yield return null;
			// Scans after generation so the graph covers the generated rooms.
			AstarPath.active.Scan();
			yield return null;
			//Set difficulty!
			var diffInt = (int)hostingDifficulty;
			LevelManager.levelManager.difficulty = (Difficulty)diffInt;
			// Buffered, so clients that join later also receive the difficulty.
			LevelManager.levelManager.GetComponent<NetworkView>().RPC("SyncDifficulty", RPCMode.AllBuffered, diffInt);
			
			//Next process!!!! Spawns level objects so it's networked.
			StartCoroutine(LevelManager.levelManager.SpawnLevelObjects());
			yield return null;
			yield return null;
			//Next process!!!! 
			StartCoroutine(RegisterHost(levelToLoad));
			yield return null;
			yield return null;
		}
		yield return null;
		yield return null;
		MasterGUI.masterGUI.main.HideMenus();
		// A server with no lobby starts the game at once. Clients always go to the lobby.
		if(Network.isServer)
			if(LevelManager.levelManager.useLobby)
				MasterGUI.masterGUI.SetupLobby();
			else
				StartButton();
		else
			MasterGUI.masterGUI.SetupLobby();
		
		//Preloads all the effect objects to cache the particles.  This helps eliminate the rendering lag when you are ready.
		StartCoroutine(PreloadEffectAssets());
		
		LevelManager.levelManager.levelLoaded = true;
		Application.backgroundLoadingPriority = ThreadPriority.Normal;
	}

	//General Cahcing function to preload particle systems.
	public virtual IEnumerator PreloadEffectAssets()
	{
		// Audio stays off while the preload objects are spawned and is turned back on before they
		// are nudged and shown.
		MasterAudio.Instance.gameObject.SetActive(false);
		Application.backgroundLoadingPriority = ThreadPriority.High;
		yield return null;
		yield return null;
		yield return null;
		var objs = new UnityScript.Lang.Array();
		GameObject go;
		GameObject instance;
		//This is used to place the effects somewhere around the camera so they can flicker on.
		Ray cameraCenterRay = Camera.main.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2,0));
		// The objects are placed 100 units ahead of the screen centre.
		Vector3 loc = cameraCenterRay.GetPoint(100);
		//1. Load and instantiate the effects!
		foreach(var obj in Resources.LoadAll("EffectPrefabs/Particles"))
		{
			go = (GameObject)obj;
			instance = (GameObject)Instantiate(go, loc, Quaternion.identity);
			objs.Add(instance);
		}
		//1.1  Load death objects!
		foreach(var obj in Resources.LoadAll("DeathPrefabs"))
		{
			go = (GameObject)obj;
			instance = (GameObject)Instantiate(go, loc, Quaternion.identity);
			objs.Add(instance);
		}
		//1.2  Load Buff Objects!!
		foreach(var obj in Resources.LoadAll("Buff/BuffDisplay"))
		{
			go = (GameObject)obj;
			instance = (GameObject)Instantiate(go, loc, Quaternion.identity);
			objs.Add(instance);
		}
		yield return null;
		yield return null;
		
		MasterAudio.Instance.gameObject.SetActive(true);
		
		//2. Nudge each object so it's layed out nicely.
		foreach(object obj in objs)
		{
			go = (GameObject)obj;
			// Objects already destroyed by their own scripts test false here and are skipped.
			if(go)
				go.transform.position = go.transform.position + new Vector3(1, 0,0);
		}
		Application.backgroundLoadingPriority = ThreadPriority.Normal;
		//3. Load all the objects for 2 seconds so they all blink on.
		yield return new WaitForSeconds(2);
		//4. Destroy/GarbageCollect The Created Objects!
		foreach(object obj in objs)
		{
			go = (GameObject)obj;
			Destroy(go);
		}
	}
	
	public virtual void SendLevel(string level)
	{
		levelToLoad = level;
	}

	public virtual KeyCode[] GetKeyBindings()
	{
		return keyBindings;
	}
	
	public virtual KeyCode GetKeyBinding(InputKey _inputKey)
	{
		return keyBindings[(int)_inputKey];
	}
	
	public virtual void SetKeyBinding(InputKey _inputKey, KeyCode _keyCode)
	{
		keyBindings[(int)_inputKey] = _keyCode;
	}

	public virtual void SetGameplayOptions(bool _rtsControl, bool _quickCast, bool _minimapMove)
	{
		rtsControl = _rtsControl;
		quickCast = _quickCast;
		minimapMove = _minimapMove;
		if(LevelManager.levelManager && LevelManager.levelManager.localPlayer != null && LevelManager.levelManager.localPlayer.avatar 
			&& LevelManager.levelManager.localPlayer.avatar.GetComponent(typeof(CharacterInput)))
		{
			var chInput = (CharacterInput)LevelManager.levelManager.localPlayer.avatar.GetComponent(typeof(CharacterInput));
			UploadGameplayOptions(chInput);
		}
	}

	public virtual void UploadGameplayOptions(CharacterInput chInput)
	{
		if(!chInput)
			return;
		if(Network.isServer)
			chInput.SetGameplayOptions(rtsControl, quickCast, minimapMove);
		else
		{
			chInput.SetGameplayOptions(rtsControl, quickCast, minimapMove);
			chInput.GetComponent<NetworkView>().RPC("SetGameplayOptions", RPCMode.Server, rtsControl, quickCast, minimapMove);
		}
	}

	public virtual bool GetRTSControl()
	{
		return rtsControl;
	}
	
	public virtual bool GetQuickCast()
	{
		return quickCast;
	}
	
	public virtual bool GetMinimapMove()
	{
		return minimapMove;
	}
	
	[RPC]
	public virtual void RequestPause(bool shouldPause)
	{
		//Ignore if client.  Should be client starting from here on out!
		if(Network.isClient)
			return;
		// While paused with the victory window shown, requests are ignored so the end screen stays
		// paused.
		if(isPaused && MasterGUI.masterGUI.hud.active && MasterGUI.masterGUI.hud.victoryWindow.active)
			return;
		GetComponent<NetworkView>().RPC("PauseGame", RPCMode.All, shouldPause);
	}
	
	[RPC]
	public virtual void PauseGame(bool shouldPause)
	{
		if(shouldPause)
			Time.timeScale = 0;
		else
			Time.timeScale = 1;
		isPaused = shouldPause;
	}

	public virtual void OnPlayerConnected(NetworkPlayer _player)
	{
		// Kicks the new player if the game has started and late join is off, or if there are
		// already four or more connections.
		if(LevelManager.levelManager && LevelManager.levelManager.levelStarted && !allowLateJoin)
			GetComponent<NetworkView>().RPC("BootSelfFromGame", _player, "Sorry.  You've been kicked from the game because the game has started" + " and the host has disallowed late join.");
		else if(Network.connections.Length >= 4)
			GetComponent<NetworkView>().RPC("BootSelfFromGame", _player, "Sorry.  You've been kicked from the game because there are already" + " four players.");
	}

	[RPC]
	public virtual IEnumerator BootSelfFromGame(string _message)
	{
		// Only works because LoadLevel was started by name in OnConnectedToServer.
		StopCoroutine("LoadLevel");
		yield return null;
		LeaveGame();
		Debug.Log(_message);
	}
	
	public virtual void LeaveGame()
	{
		Network.Disconnect();
		MasterServer.UnregisterHost();
		RequestPause(false);
		Application.backgroundLoadingPriority = ThreadPriority.High;
	}

	public virtual IEnumerator OnPlayerDisconnected(NetworkPlayer player)
	{
		if(LevelManager.levelManager && LevelManager.levelManager.FindPlayer(player) != null)
		{
			var avatar = LevelManager.levelManager.FindPlayer(player).avatar;
			if(avatar)
			{
				if(avatar.GetComponent(typeof(CharacterStatus)))
				{
					// Items are dropped before the avatar is destroyed.
					yield return StartCoroutine(((CharacterStatus)avatar.GetComponent(typeof(CharacterStatus))).DropAllItems());
				}

				// Clears the avatar's buffered RPCs so players who join later don't recreate it.
				Network.RemoveRPCs (avatar.networkView.viewID);
				Network.Destroy(avatar);
			}
			// Clears the player's buffered RPCs in group 0.
			Network.RemoveRPCs(player, 0);
			Network.DestroyPlayerObjects(player);
		}
		if(LevelManager.levelManager)
			LevelManager.levelManager.GetComponent<NetworkView>().RPC("RemovePlayer", RPCMode.AllBuffered, player);
	}

	public virtual void OnConnectedToServer()
	{
		// The queue stays stopped until LoadLevel turns it back on after the new level has loaded.
		Network.isMessageQueueRunning = false;
		// Started by name so BootSelfFromGame can stop it.
		StartCoroutine("LoadLevel", levelToLoad);
		//Just in case you got booted!
		PauseGame(false);
	}

	public virtual void OnDisconnectedFromServer()
	{
		Application.LoadLevel(disconnectedLevel);
		isPlaying = false;
		PauseGame(false);
		StartCoroutine(MasterGUI.masterGUI.DisableAll());
		MasterGUI.masterGUI.SetupMainMenu();
		MasterServer.UnregisterHost();
		Application.backgroundLoadingPriority = ThreadPriority.High;
	}
	
	public virtual IEnumerator StartOfflineGame(string _level)
	{
		// Zero remote connections, so only the host plays.
		Network.InitializeServer(0, serverPort, useNat);
		shouldRegister = false;
		SendLevel(_level);
		// The host runs the same level-loading path that connecting clients use.
		OnConnectedToServer();
		
		yield break;
	}
	
	public virtual IEnumerator StartOnlineServer(string _level)
	{
		// Three remote connections plus the host gives four players, matching the limit in
		// OnPlayerConnected.
		Network.InitializeServer(3, serverPort, useNat);
		shouldRegister = true;
		SendLevel(_level);
		OnConnectedToServer();
		
		yield break;
	}
	
	public virtual IEnumerator RegisterHost(string levelName)
	{
		if(shouldRegister)
		{
			//Optionally set late join status.  Late join status is set by connections == max connections.
			var shouldJoinInProgress = false;
			if(LevelManager.levelManager && LevelManager.levelManager.levelStarted)
			{
				if(!allowLateJoin)
					Network.maxConnections = Network.connections.Length;
				shouldJoinInProgress = true;
			}
			else
				shouldJoinInProgress = false;

			//NAME
			var mergedString = string.Empty;
			mergedString += levelName;
			mergedString += "\n";
			//DIFFICULTY
			var diff = (int)hostingDifficulty;
			mergedString += diff;
			mergedString += "\n";
			//PLAYERNAME
			mergedString += playerName;
			mergedString += "\n";
			//MASTER SERVER PING
			var ping = new Ping(MasterServer.ipAddress);
			var startTime = Time.time;
			// Waits at most 10 s for the ping.
			while(!ping.isDone && Time.time < startTime + 10)
				yield return null;
			mergedString += ping.time;
			mergedString += "\n";
			//PASSWORD
			if(Network.incomingPassword.Length > 0)
				mergedString += 1;
			else
				mergedString += -1;
			mergedString += "\n";
			//LATE JOIN?
			if(shouldJoinInProgress)
				mergedString += 1;
			else
				mergedString += -1;
			mergedString += "\n";
			//ALLOW LATE JOIN?
			if(allowLateJoin)
				mergedString += 1;
			else
				mergedString += -1;
			mergedString += "\n";
			
			MasterServer.RegisterHost(gameTypeName, hostingGameName, mergedString);
		}
		yield return null;
		yield break;
	}
	
	//Runs a test to determine NAT status for network game server.
	public virtual void TestConnection()
	{
		connectionTestResult = Network.TestConnection();
		if(ConnectionTesterStatus.Error == connectionTestResult)
		{
			testMessage = "Problem determining NAT capabilities";
			doneTesting = true;
		}
		else if(ConnectionTesterStatus.Undetermined == connectionTestResult)
		{
			testMessage = "Undetermined NAT capabilities";
			// Leaving doneTesting false makes Update poll the test again.
			doneTesting = false;
		}
		else if(ConnectionTesterStatus.PublicIPIsConnectable == connectionTestResult)
		{
			testMessage = "Directly connectable public IP address.";
			useNat = false;
			doneTesting = true;
		}
		else if(ConnectionTesterStatus.PublicIPPortBlocked == connectionTestResult)
		{
			testMessage = "Non-connectble public IP address (port " + serverPort + " blocked), running a server is impossible.";
			useNat = false;
			// On the first pass a NAT test is started. If the port is still blocked after 10 s,
			// testing ends with NAT turned on.
			if(!probingPublicIP)
			{
				Debug.Log("Testing if firewall can be circumvented");
				connectionTestResult = Network.TestConnectionNAT();
				probingPublicIP = true;
				connectionTimer = Time.time + 10;
			}
			else if (Time.time > connectionTimer)
			{
				probingPublicIP = false;
				useNat = true;
				doneTesting = true;
			}
		}
		else if(ConnectionTesterStatus.PublicIPNoServerStarted == connectionTestResult)
			testMessage = "Public IP address but server not initialized, it must be started to check server accessibility. Restart connection test when ready.";
		else if(ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted == connectionTestResult)
		{
			Debug.Log("LimitedNATPunchthroughPortRestricted");
			testMessage = "Limited NAT punchthrough capabilities. Cannot connect to all types of NAT servers.";
			useNat = true;
			doneTesting = true;
		}
		else if(ConnectionTesterStatus.LimitedNATPunchthroughSymmetric == connectionTestResult)
		{
			Debug.Log("LimitedNATPunchthroughSymmetric");
			testMessage = "Limited NAT punchthrough capabilities. Cannot connect to all types of NAT servers. Running a server is ill adviced as not everyone can connect.";
			useNat = true;
			doneTesting = true;
		}
		else if(ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone == connectionTestResult || ConnectionTesterStatus.NATpunchthroughFullCone == connectionTestResult)
		{
			Debug.Log("NATpunchthroughAddressRestrictedCone || NATpunchthroughFullCone");
			testMessage = "NAT punchthrough capable. Can connect to all servers and receive connections from all clients. Enabling NAT punchthrough functionality.";
			useNat = true;
			doneTesting = true;
		}
		else
			testMessage = "Error in test routine, got " + connectionTestResult;
	}
		
	//If it cannot connect, let us know!
	public virtual void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{
		Debug.Log(info);
	}
		
	public virtual void OnFailedToConnect(NetworkConnectionError info)
	{
		Debug.Log(info);
	}

	//These are just safeguards to ensure it doesn't get deleted.
	public virtual void Main()
	{
		DontDestroyOnLoad(gameObject);
	}
}
