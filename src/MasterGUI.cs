/*
 * Switches the top-level NGUI screens: HUD, lobby, options and main menu, reached through the
 * static masterGUI set in Awake. SetupHUD and SetupLobby first run DisableAll, which turns off all
 * four screens and clears the tooltip, then enable one panel and reset the cursor. Options instead
 * fades the main menu to alpha 0, and DisableOptions restores it. Start hides everything, waits a
 * frame, opens the main menu, and drops the audioToPreload references after five seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class MasterGUI : MonoBehaviour
{	
	public GUIHUD hud;
    public GUILobby lobby;
    public GUIOptionsMenu options;
    public GUIMainMenu main;
    public AudioClip[] audioToPreload;
    
    [NonSerialized]
    [HideInInspector]
    public static MasterGUI masterGUI;
    
    #region Awake
    public virtual void Awake()
    {
        masterGUI = this;
    }
    #endregion
    #region Start
    public virtual System.Collections.IEnumerator Start()
    {
        StartCoroutine(DisableAll());
        yield return null;
        SetupMainMenu();
        
        yield return new WaitForSeconds(5);
        audioToPreload=null;
    }
    #endregion
    #region Update
    public virtual void Update()
    {
        // While Keypad0 is held, releasing 5 toggles the HUD. On the server, releasing 9 or 7
        // calls EndGame with true or false.
        if(Input.GetKey(KeyCode.Keypad0))
        {
            if(Input.GetKeyUp(KeyCode.Keypad5))
                hud.gameObject.active=!hud.gameObject.active;
            if(Input.GetKeyUp(KeyCode.Keypad9) && Network.isServer)
                NetworkLevelLoad.networkLevelLoad.EndGame(true);
            if(Input.GetKeyUp(KeyCode.Keypad7) && Network.isServer)
                NetworkLevelLoad.networkLevelLoad.EndGame(false);        
        }
    }
    #endregion
    #region Disable All
    [RPC]
    public virtual System.Collections.IEnumerator DisableAll()
    {
        DisableLobby();
        DisableHUD();
        DisableOptions();
        DisableMainMenu();
        UITooltip.ShowText(null);
        yield break;
    }
    #endregion  
	#region Setup HUD
    [RPC]
	public virtual void SetupHUD(NetworkViewID avatarViewID, int spec, int gun, int active) 
	{	
        // DisableAll has no yield before its yield break, so StartCoroutine runs it to the end
        // before the HUD is enabled below.
        StartCoroutine(DisableAll());
        
        NetworkView avatarView = NetworkView.Find(avatarViewID);
		// The HUD is filled only when the avatar's NetworkView is found; otherwise every screen
		// stays hidden, but the cursor is still reset.
		if(avatarView && hud)
		{
			NGUITools.SetActive(hud.gameObject,true);
			hud.DestroyInstantiatedObjects();
			hud.SetAvatar(avatarView.gameObject);
            hud.SetSkills(spec,gun,active);
		}
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
    #endregion
	#region Disable HUD
    [RPC]
	public virtual void DisableHUD() 
	{
		NGUITools.SetActive(hud.gameObject,false);
        UITooltip.ShowText(null);
	}
    #endregion
    #region Setup Lobby
    [RPC]
    public virtual void SetupLobby()
 	{
        StartCoroutine(DisableAll());
                
        NGUITools.SetActive(lobby.gameObject,true);
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
    #endregion
	#region Disable Lobby
    [RPC]
	public virtual void DisableLobby()
 	{
		NGUITools.SetActive(lobby.gameObject,false);
        UITooltip.ShowText(null);
	}
    #endregion 
	#region Setup Options
    [RPC]
	public virtual void SetupOptions() 
	{	
        // The main menu is faded rather than deactivated, so it stays active underneath.
        // DisableOptions sets alpha back to 1 only if it is still active.
        if(main.gameObject.active)
            ((UIPanel)main.GetComponent(typeof(UIPanel))).alpha=0;
        NGUITools.SetActive(options.gameObject,true);
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
    #endregion
	#region Disable Options
    [RPC]
	public virtual void DisableOptions() 
	{
		NGUITools.SetActive(options.gameObject,false);
        UITooltip.ShowText(null);
        if(main.gameObject.active)
            ((UIPanel)main.GetComponent(typeof(UIPanel))).alpha=1;
	}
    #endregion
	#region Setup Main Menu
    [RPC]
	public virtual void SetupMainMenu() 
	{	
        NGUITools.SetActive(main.gameObject,true);
        ((UIPanel)main.GetComponent(typeof(UIPanel))).alpha=1;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
    #endregion
	#region Disable Main Menu
    [RPC]
	public virtual void DisableMainMenu() 
	{
		NGUITools.SetActive(main.gameObject,false);
        UITooltip.ShowText(null);
	}
    #endregion
}
