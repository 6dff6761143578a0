/*
 * One row of the multiplayer game list. SetUpEntry copies the host fields into labels, toggles the
 * password lock icon and keeps the row index, the menu and the HostData. A click forwards only the
 * index to GUIMainMenu.MultiplayerGameEntryClick.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class GUIGameListEntry : MonoBehaviour
{
	public UISprite passwordLock;
	public UISprite gameBegan;
	public UILabel level;
	public UILabel difficulty;
	public UILabel gameName;
	public UILabel hostName;
	public UILabel players;
	public UILabel ping;
	
	[HideInInspector]
	public HostData hostData;
	
	private GUIMainMenu mainMenuGUI;
	private int index;
	private bool hasPW=false;

    public virtual void SetUpEntry(string _level, string _difficulty, string _gameName, string _hostName, int _players, int _ping, bool _passwordLock, bool _gameBegan, int _index, GUIMainMenu _mainMenuGUI, HostData _hostData)
	{
		level.text=_level;
		difficulty.text=_difficulty;
		gameName.text=_gameName;
		hostName.text=_hostName;
		players.text=_players+string.Empty;
		ping.text=_ping+string.Empty;
		if(!_passwordLock)
		{
			NGUITools.SetActive(passwordLock.gameObject,false);
			hasPW=false;
		}
		else
		{
			NGUITools.SetActive(passwordLock.gameObject,true);
			hasPW=true;
		}
		// This only hides the began-game icon; a true value leaves the icon as it already was, so
		// this method never switches it on.
		if(!_gameBegan)
			NGUITools.SetActive(gameBegan.gameObject,false);
		index=_index;
		mainMenuGUI = _mainMenuGUI;
		hostData = _hostData;
	}
	public virtual void EntryClicked() 
	{
		mainMenuGUI.MultiplayerGameEntryClick(index);
	}
	public virtual bool HasPW()
	{
		return hasPW;
	}
}
