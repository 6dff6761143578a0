using System;
using System.Collections;
using UnityEngine;

// The main menu: starts an offline game or hosts one, lists the hosted games of the master server
// and joins the one clicked, opens the options and quits.
[Serializable]
public class GUIMainMenu : MonoBehaviour
{
	public UILabel loadingMessage;
	public UIPopupList levelList;
	public UIPopupList difficultyList;
	public UIInput gameNameInput;
	public UIToggle allowLateJoinToggle;
	public GameObject gameListEntryPrefab;
	public Transform gameListGrid;
	
	private HostData[] hostList = new HostData[0];
	private string[] hostLevels = new string[0];
	
	public virtual void OfflineButton()
	{
		SetDifficulty();
		UpdateLoadingMessage("Loading");
		// The coroutine runs on NetworkLevelLoad, so it keeps going if this menu is deactivated.
		NetworkLevelLoad.networkLevelLoad.StartCoroutine(NetworkLevelLoad.networkLevelLoad.StartOfflineGame(levelList.value));
	}
	
	public virtual void HostButton()
	{
		NetworkLevelLoad levelLoad = NetworkLevelLoad.networkLevelLoad;
		levelLoad.hostingGameName = gameNameInput.value;
		SetDifficulty();
		levelLoad.allowLateJoin = allowLateJoinToggle.value;
		UpdateLoadingMessage("Loading");
		levelLoad.StartCoroutine(levelLoad.StartOnlineServer(levelList.value));
	}
	
	// the difficulty chosen in the list, for an offline game as for a hosted one
	public virtual void SetDifficulty()
	{
		// IndexOf gives -1 for a value not in the list; Max turns that into 0, the first
		// difficulty.
		NetworkLevelLoad.networkLevelLoad.hostingDifficulty = (Difficulty)Math.Max(0, difficultyList.items.IndexOf(difficultyList.value));
	}
	
	public virtual IEnumerator RefreshButton()
	{
		MasterServer.RequestHostList(NetworkLevelLoad.networkLevelLoad.gameTypeName);
		// Waits one frame before polling. PollHostList returns only what has arrived by then,
		// which can be empty.
		yield return null;
		// Old entries go first, so the grid is rebuilt in hostList order.
		foreach(Transform t in gameListGrid)
			Destroy(t.gameObject);
		hostList = MasterServer.PollHostList();
		// Kept parallel to hostList, so the index an entry reports picks both its level and its
		// host.
		hostLevels = new string[hostList.Length];
		for(int i = 0; i < hostList.Length; i++)
		{
			// level, difficulty, player name, ping, password, late join, allow late join: as RegisterHost writes them
			string[] info = hostList[i].comment.Split('\n');
			hostLevels[i] = info[0];
			GameObject entry = (GameObject)Instantiate(gameListEntryPrefab);
			entry.transform.parent = gameListGrid;
			((GUIGameListEntry)entry.GetComponent(typeof(GUIGameListEntry))).SetUpEntry(info[0], ((Difficulty)int.Parse(info[1])).ToString(), hostList[i].gameName, info[2],
				hostList[i].connectedPlayers, (int)float.Parse(info[3]), info[4] == "1", info[5] == "1", i, this, hostList[i]);
		}
	}
	
	public virtual void OptionsButton()
	{
		MasterGUI.masterGUI.SetupOptions();
	}
	
	public virtual void QuitButton()
	{
		Application.Quit();
	}
	
	public virtual void MultiplayerGameEntryClick(int index)
	{
		UpdateLoadingMessage("Connecting");
		NetworkLevelLoad.networkLevelLoad.SendLevel(hostLevels[index]);
		Network.Connect(hostList[index]);
	}
	
	public virtual void UpdateLoadingMessage(string message)
	{
		loadingMessage.text = message;
	}
	
	public virtual void HideMenus()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
