/*
 * Reads the player's lobby choices from NGUI inputs and sends them to
 * NetworkLevelLoad.UpdateSelfInLobby. Each Set method finds the index of its popup's current value
 * within the item list, then resends every stored field. Because Update calls SetName each frame,
 * the whole selection is pushed every frame. Initialize runs on Start and OnEnable and first shows
 * LevelManager's difficulty.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class GUILobbySelect : MonoBehaviour
{
    public UIInput nameEntry;
	
	public UIPopupList division;
	public UIPopupList[] guns;
	public UIPopupList chosen;
	public UIPopupList color;
	
	public UIPopupList difficulty;
	
	private string playerName="Player";
	private int playerColor;
	private int playerClass;
	private int playerGun;
	private int playerActive;
	private int playerPassive;

	#region Start
	public virtual void Start() { Initialize();  }
	public virtual void OnEnable() { Initialize();  }

	public virtual void Initialize()
	{
		SetDifficulty();
		SetName();
		SetDivision();
		SetGun();
		SetAbility();
		SetColor();
	}
	#endregion
	#region Update
	public virtual void Update()
	{
		SetName();
	}
	public virtual void SetName()
	{
        playerName = NGUIText.StripSymbols(nameEntry.value);
        UpdateSelfInLobby();
	}
	public virtual void SetDivision()
	{
		// If the value matches no item, playerClass keeps its previous value, which starts at 0.
		for(int i=0;i<division.items.Count;i++)
		{
			if(division.value == division.items[i])
			{
				playerClass=i;
				break;
			}
		}
		
		foreach(UIPopupList gun in guns)
			gun.active=false;
		// Only the gun list for the chosen division stays active. guns needs an entry at every
		// index division can produce.
		guns[playerClass].active=true;

		SetGun();
	}
	public virtual void SetGun()
	{
		for(int i=0;i<guns[playerClass].items.Count;i++)
		{
			if(guns[playerClass].value == guns[playerClass].items[i])
			{
				playerGun=i;
				break;
			}
		}

        UpdateSelfInLobby();
	}
	public virtual void SetAbility()
	{
		for(int i=0;i<chosen.items.Count;i++)
		{
			if(chosen.value == chosen.items[i])
			{
				playerActive=i;
				break;
			}
		}

        UpdateSelfInLobby();
	}
	
	public virtual void SetColor()
	{
		for(int i=0;i<color.items.Count;i++)
		{
			if(color.value == color.items[i])
			{
				playerColor=i;
				break;
			}
		}
        UpdateSelfInLobby();
	}
	
	public virtual void SetDifficulty()
	{
		difficulty.value = difficulty.items[(int)(LevelManager.levelManager.difficulty)];
	}
	
	public virtual void UpdateSelfInLobby()
	{
		NetworkLevelLoad.networkLevelLoad.UpdateSelfInLobby(playerName, playerColor, playerClass, playerGun, playerActive, playerPassive);        
	}
	#endregion
}
