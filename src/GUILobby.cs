/*
 * Drives the pre-game lobby: roster rows, minimap, start button and a paged briefing. Initialize
 * runs from both Start and OnEnable. It wipes the roster, waits for LevelManager to report the
 * level loaded, and starts the minimap. It enables Start for the server, and for clients only once
 * the level has started, then resets the briefing to page 0. Update refills the roster from
 * playerList every frame. Next and Previous move briefingIndex and notify LevelManager, while
 * UpdateBriefingGUI clamps the index and picks which arrow buttons show.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class GUILobby : MonoBehaviour
{
    public UIButton startButton;
    public GUIMinimap minimap;
	public UIButton nextButton;
	public UIButton previousButton;
	public UILabel briefingText;
	/// <summary>
	/// Page into LevelManager.briefingData, clamped by UpdateBriefingGUI.
	/// </summary>
	private int briefingIndex=0;

    public GUILobbyRosterModule[] rosterModules;
    public Color[] rosterColors;
    public Texture[] rosterPortraits;
    public Texture[] rosterGuns;
    public Texture[] rosterSkills;
    #region Start
    public virtual void Start() { StartCoroutine(Initialize()); }
    
    public virtual void OnEnable() { StartCoroutine(Initialize()); }
    #endregion
    #region Initialize
    public virtual System.Collections.IEnumerator Initialize()
    {
        for(int i=0;i<rosterModules.Length;i++)
		    rosterModules[i].Wipe();  
		        
        while(!LevelManager.levelManager || !LevelManager.levelManager.levelLoaded)
            yield return null;
            
        StartCoroutine(minimap.Initialize());
        
        if(Network.isServer)
            startButton.active=true;
        else
            if(LevelManager.levelManager.levelStarted)
                startButton.active=true;
            else    
                startButton.active=false;
        
        briefingIndex = 0;
        UpdateBriefingGUI();
		LevelManager.levelManager.UpdateBriefing(briefingIndex);
    }
    #endregion
    #region Update
    public virtual void Update()
    {
        for(int i=0;i<LevelManager.levelManager.playerList.length;i++)
        {
            PlayerInfo player = (PlayerInfo)LevelManager.levelManager.playerList[i];
            // Gun textures are laid out two per spec: a player with spec 1 and gun 0 uses
            // rosterGuns[2], and gun 1 uses rosterGuns[3]. Color, spec and active are used
            // directly as indices.
            rosterModules[i].SetModule(player.name, rosterColors[player.color], rosterPortraits[player.spec], rosterGuns[2*player.spec+player.gun], rosterSkills[player.active]);
        }
        // Rows past the player count are cleared; with 2 players and 4 modules, rows 2 and 3 are
        // wiped.
        for(int i=LevelManager.levelManager.playerList.length;i<rosterModules.Length;i++)
            rosterModules[i].Wipe();
    }
    #endregion  
    #region StartButton
    public virtual void StartButton()
    {
        NetworkLevelLoad.networkLevelLoad.StartButton();
    }
    #endregion
	#region NextButton
	public virtual void NextButton()
	{
		if(briefingIndex<LevelManager.levelManager.briefingData.Length-1)
		{
			briefingIndex++;
			LevelManager.levelManager.UpdateBriefing(briefingIndex);
			previousButton.active = true;
			UpdateBriefingGUI();
		}
		else
		{
			briefingIndex=LevelManager.levelManager.briefingData.Length-1;
			UpdateBriefingGUI();
		}
	}
    #endregion
	#region PreviousButton
	public virtual void PreviousButton()
	{
		if(briefingIndex>0)
		{
			briefingIndex--;
			LevelManager.levelManager.UpdateBriefing(briefingIndex);
			nextButton.active = true;
			UpdateBriefingGUI();
		}
		else
		{
			briefingIndex=0;
			UpdateBriefingGUI();
		}
	}
    #endregion
	#region Update Briefing GUI
	
	public virtual void UpdateBriefingGUI()
	{
		if(!LevelManager.levelManager)
			return;
		
		// With empty briefingData, Length-1 is -1, so index 0 passes this test and becomes -1. The
		// Length>0 check below then shows empty text instead of indexing with it.
		if(briefingIndex>=LevelManager.levelManager.briefingData.Length-1)
		{
			briefingIndex=LevelManager.levelManager.briefingData.Length-1;
			nextButton.active=false;
			previousButton.active=true;
		}
		else if(briefingIndex<=0)
		{
			briefingIndex=0;
			nextButton.active=true;
			previousButton.active=false;
		}
		else
		{
			nextButton.active=true;
			previousButton.active=true;
		}
		
		if(LevelManager.levelManager.briefingData.Length>0)
			briefingText.text = LevelManager.levelManager.briefingData[briefingIndex].text;
		else
			briefingText.text = string.Empty;
	}
	#endregion
}
