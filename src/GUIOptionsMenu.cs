/*
 * Drives an NGUI options panel: Awake builds the key-binding rows and fills the resolution and
 * quality lists, and each OnEnable reruns Initialize, which copies current game, video, audio and
 * network settings into the controls before showing the main page. Page buttons call ChangeMenu,
 * which hides every page, fades the chosen one in and tweens a shared background widget to its
 * position and size. Control callbacks call the Set methods, which write back to NetworkLevelLoad,
 * Screen, QualitySettings or MasterAudio while doneInitializing is true.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable()]
[RequireComponent(typeof(UIPanel))]
public class GUIOptionsMenu : MonoBehaviour {

public UIWidget backgroundWidget;
public UIWidget mainMenu;
public UIWidget gameplayMenu;
public UIWidget controlsMenu;
public UIWidget videoMenu;
public UIWidget audioMenu;
public UIWidget networkMenu;
public UIWidget quitMenu;

/// <summary>
/// False from the start of Initialize until its end; the Set handlers and LatencySlider return
/// early meanwhile, so values written into controls during setup are not applied back as changes.
/// </summary>
private bool doneInitializing = false;

//Gameplay Menu
public UIToggle rtsToggle;
public UIToggle quickCastToggle;
public UIToggle minimapMoveToggle;

//Control Menu
public float controlButtonOffset = 55.0f;

public GameObject controlBoxPrefab;
public Transform skillControlsArea;
public Transform gameplayControlsArea;
public Transform utilityControlsArea;

//Video Menu
public UIPopupList resolutionList;
public UIPopupList qualityList;
public UIToggle fullScreenToggle;

//Audio Menu
public UISlider masterVolumeSlider;
public UIToggle masterVolumeMute;
public UISlider sfxVolumeSlider;
public UIToggle sfxVolumeMute;
public UISlider musicVolumeSlider;
public UIToggle musicVolumeMute;
/// <summary>
/// Kept only here; SetAudioMenu multiplies it into both MasterAudio levels, and InitializeAudioMenu
/// divides it back out to recover the per-channel sliders.
/// </summary>
private float masterVolume = 1.0f;

//Network Menu
public UISlider latencySlider;
public UILabel latencyLabel;

private TweenPosition backgroundTweenPosition;
private TweenWidth backgroundTweenWidth;
private TweenHeight backgroundTweenHeight;

/// <summary>
/// Latency that a full latency slider (value 1) maps to.
/// </summary>
private float maxLatency = 0.30f;

public virtual void Awake()
{
    // Hidden while the rows and lists below are built, then shown at the end of Awake.
    GetComponent<UIPanel>().alpha = 0;

    // Cached for ChangeMenu, which retargets these three tweens on every page change.
    backgroundTweenPosition = backgroundWidget.GetComponent("TweenPosition") as TweenPosition;
    backgroundTweenWidth = backgroundWidget.GetComponent("TweenWidth") as TweenWidth;
    backgroundTweenHeight = backgroundWidget.GetComponent("TweenHeight") as TweenHeight;

    // Each index sets the row's place within its area, so a repeated index would stack two rows on
    // one spot.
    CreateControlButton(InputKey.Q, skillControlsArea, 0);
    CreateControlButton(InputKey.W, skillControlsArea, 1);
    CreateControlButton(InputKey.E, skillControlsArea, 2);
    CreateControlButton(InputKey.R, skillControlsArea, 3);
    CreateControlButton(InputKey.T, skillControlsArea, 4);
    CreateControlButton(InputKey.G, skillControlsArea, 5);
    CreateControlButton(InputKey.D, skillControlsArea, 6);
    CreateControlButton(InputKey.Z, skillControlsArea, 7);
    CreateControlButton(InputKey.X, skillControlsArea, 8);
    CreateControlButton(InputKey.C, skillControlsArea, 9);

    CreateControlButton(InputKey.A, gameplayControlsArea, 0);
    CreateControlButton(InputKey.S, gameplayControlsArea, 1);
    CreateControlButton(InputKey.F, gameplayControlsArea, 2);
    CreateControlButton(InputKey.V, gameplayControlsArea, 3);
    CreateControlButton(InputKey.Shift, gameplayControlsArea, 4);
    CreateControlButton(InputKey.Sp, gameplayControlsArea, 5);
    CreateControlButton(InputKey.Y, gameplayControlsArea, 6);
    CreateControlButton(InputKey.ZoomIn, gameplayControlsArea, 7);
    CreateControlButton(InputKey.ZoomOut, gameplayControlsArea, 8);

    CreateControlButton(InputKey.Options, utilityControlsArea, 0);
    CreateControlButton(InputKey.Return, utilityControlsArea, 1);
    CreateControlButton(InputKey.Tab, utilityControlsArea, 2);
    CreateControlButton(InputKey.J, utilityControlsArea, 3);
   
    // Entries follow Screen.resolutions order, and SetVideoMenu maps a matching entry back to
    // Screen.resolutions at the same index.
    resolutionList.items.Clear();
    for(int i = 0, imax = Screen.resolutions.Length; i < imax; i++)
    {
        resolutionList.items.Add(Screen.resolutions[i].width + "x" + Screen.resolutions[i].height);
    }

    qualityList.items.Clear();
    // Same order as QualitySettings.names, so an item's index is its quality level, as
    // SetVideoMenu and InitializeVideoMenu assume.
    for(int j = 0, jmax = QualitySettings.names.Length; j < jmax; j++)
    {
        qualityList.items.Add(QualitySettings.names[j]);
    }
    

    GetComponent<UIPanel>().alpha = 1;
}

public virtual void CreateControlButton(InputKey inputKey, Transform area, int index)
{
    GameObject newButton = Instantiate(controlBoxPrefab, Vector3.zero, Quaternion.identity) as GameObject;

    newButton.transform.parent = area;
    newButton.transform.localPosition = Vector3.zero;
    newButton.transform.localScale = Vector3.one;
    newButton.transform.localEulerAngles = Vector3.zero;

    //Makes individual offset for each button---
    float yOffset = -( index + 1 ) * controlButtonOffset;

    // Rows stack downward: with the default spacing, index 0 lands at -55 and index 3 at -220.
    Vector3 buttonPosition = newButton.transform.localPosition;
    buttonPosition.y = yOffset;
    newButton.transform.localPosition = buttonPosition;
    //---Makes individual offset for each button---

    StartCoroutine ( newButton.GetComponent<GUIControlBox>().AssignValues( inputKey )  );
}

public virtual void Start() {

}

public virtual void OnEnable() {
	// Settings may have changed while the panel was hidden, so every enable reloads them.
	StartCoroutine( Initialize() );
}

public virtual IEnumerator Initialize()
{
    doneInitializing = false;
    GetComponent<UIPanel>().alpha = 0;


	// Each page loader finishes in turn before the panel switches to the main page.
	yield return StartCoroutine( InitializeGameplayMenu() );
	yield return StartCoroutine( InitializeVideoMenu() );
	yield return StartCoroutine( InitializeAudioMenu() );
	yield return StartCoroutine( InitializeNetworkMenu() );

    yield return null;

    // The panel stays transparent until the main page is active and its fade has started.
    yield return StartCoroutine( ChangeMenu(mainMenu) );

    GetComponent<UIPanel>().alpha = 1;
    doneInitializing = true;
}

public virtual string ShowNumber ( float number, int decimalPlaces ) {
    string text;

    // Zero or negative places round to a whole number, e.g. 2.6 gives "3"; otherwise fixed-point
    // format is used, e.g. 0.123 with 2 places gives "0.12" in the current culture.
    if(decimalPlaces <= 0)
    {
        text = string.Empty + Mathf.RoundToInt(number);
    }
    else
    {
        string format = "F" + decimalPlaces;
        text = number.ToString(format);
    }
            
    return text;
}

public virtual void HideMenus() {
	NGUITools.SetActive(mainMenu.transform.parent.gameObject, false);
	NGUITools.SetActive(gameplayMenu.transform.parent.gameObject, false);
	NGUITools.SetActive(controlsMenu.transform.parent.gameObject, false);
	NGUITools.SetActive(videoMenu.transform.parent.gameObject, false);
	NGUITools.SetActive(audioMenu.transform.parent.gameObject, false);
	NGUITools.SetActive(networkMenu.transform.parent.gameObject, false);
	NGUITools.SetActive(quitMenu.transform.parent.gameObject, false);

    NGUITools.SetActive(networkMenu.transform.parent.gameObject, false);
}

public virtual IEnumerator ChangeMenu( UIWidget newMenu ) {
    // Each step waits a frame before the next: activate the page's parent, zero its alpha, reset
    // its TweenAlpha, then play it forward.
    HideMenus();

    yield return null;
    NGUITools.SetActive(newMenu.transform.parent.gameObject, true);

    newMenu.alpha = 0;

    yield return null;

    (newMenu.GetComponent("TweenAlpha")as TweenAlpha).ResetToBeginning();

    yield return null;

    (newMenu.GetComponent("TweenAlpha")as TweenAlpha).PlayForward();

    // The tweens start from where the background is now, even partway through an earlier tween,
    // and end at the new page's position and size.
    backgroundTweenPosition.from = backgroundWidget.transform.localPosition;
    backgroundTweenPosition.to = newMenu.transform.localPosition;

    backgroundTweenWidth.from = backgroundWidget.width;
    backgroundTweenWidth.to = newMenu.width;

    backgroundTweenHeight.from = backgroundWidget.height;
    backgroundTweenHeight.to = newMenu.height;

    foreach(UITweener tweener in backgroundWidget.GetComponents(typeof(UITweener)))
    {
        tweener.ResetToBeginning();
        tweener.PlayForward();
    }
}

public virtual void ToMainMenuButton () {
	StartCoroutine( ChangeMenu(mainMenu) );
}

public virtual void GameplayMenuButton () {
	StartCoroutine( GameplayMenuButtonRoutine() );
}


/// <summary>
/// Waits for the page change plus one frame, then reloads this page's controls from current
/// settings; the video, audio and network routines follow the same pattern.
/// </summary>
public virtual IEnumerator GameplayMenuButtonRoutine () {
	yield return StartCoroutine( ChangeMenu(gameplayMenu) );
	yield return null;

	StartCoroutine( InitializeGameplayMenu() );
}



public virtual void ControlsMenuButton () {
	StartCoroutine( ChangeMenu(controlsMenu) );
}



public virtual void VideoMenuButton () {
	StartCoroutine( VideoMenuButtonRoutine() );
}

public virtual IEnumerator VideoMenuButtonRoutine () {
	yield return StartCoroutine( ChangeMenu(videoMenu) );
	yield return null;

	StartCoroutine( InitializeVideoMenu() );
}


public virtual void AudioMenuButton () {
	StartCoroutine( AudioMenuButtonRoutine() );
}

public virtual IEnumerator AudioMenuButtonRoutine () {
	yield return StartCoroutine( ChangeMenu(audioMenu) );
	yield return null;

	StartCoroutine( InitializeAudioMenu() );
}


public virtual void NetworkMenuButton() {
	StartCoroutine ( NetworkMenuButtonRoutine());
}

public virtual IEnumerator NetworkMenuButtonRoutine(){
	yield return StartCoroutine( ChangeMenu(networkMenu) );
	yield return null;
	StartCoroutine( InitializeNetworkMenu() );
}

public virtual void QuitMenuButton () {
	StartCoroutine( ChangeMenu(quitMenu) );
}



public virtual void ReturnGameButton () {
	// The game is unpaused only when this instance is the server with no clients connected;
	// options close in every case.
	if(Network.isServer && Network.connections.Length < 1)
	    NetworkLevelLoad.networkLevelLoad.RequestPause(false);
    
	MasterGUI.masterGUI.DisableOptions();
}



//Gameplay Menu
public virtual void SetGameplayMenu () {

    if(!doneInitializing)
        return;
        
	// Passed in the order RTS control, quick cast, minimap move, matching the getters read in
	// InitializeGameplayMenu.
	NetworkLevelLoad.networkLevelLoad.SetGameplayOptions(rtsToggle.value, quickCastToggle.value, minimapMoveToggle.value);
}

public virtual IEnumerator InitializeGameplayMenu () {

    rtsToggle.value = NetworkLevelLoad.networkLevelLoad.GetRTSControl();
    quickCastToggle.value = NetworkLevelLoad.networkLevelLoad.GetQuickCast();
    minimapMoveToggle.value = NetworkLevelLoad.networkLevelLoad.GetMinimapMove();
    yield break;
}


//Video Menu
public virtual void SetVideoMenu () {
    if(!doneInitializing)
        return;
    
    List<string> resolutions = new List<string>();
    foreach(Resolution resolution in Screen.resolutions) {
    	resolutions.Add(resolution.width + "x" + resolution.height);
	}

    // The first index whose label equals the selection picks the Screen.resolutions entry, applied
    // with the fullscreen toggle's current state.
    for(int i = 0; i < resolutionList.items.Count; i++) {
        if(resolutionList.value == resolutions[i]) {
            Resolution newResolution = Screen.resolutions[i];
            Screen.SetResolution(newResolution.width, newResolution.height, fullScreenToggle.value);
            break;
        }
    }

    for(int j = 0; j < qualityList.items.Count; j++) {
        if(qualityList.value == qualityList.items[j]) {
            QualitySettings.SetQualityLevel(j);
            break;
        }
    }

    GetComponent<UIPanel>().Refresh();
}

public virtual IEnumerator InitializeVideoMenu () {
    
    fullScreenToggle.value = Screen.fullScreen;

    // Built in the same width x height form as the list items so it can match one of them.
    Resolution res = Screen.currentResolution;
    resolutionList.value = res.width + "x" + res.height;

    int levelIndex = QualitySettings.GetQualityLevel();
    // The current quality level indexes the list directly, since items were added in quality-level
    // order.
    qualityList.value = qualityList.items[levelIndex];
    yield break;
}

public virtual void SetAudioMenu () {
    if(!doneInitializing)
        return;

    // Example: master 0.5 and effects 0.8 give MasterVolumeLevel 0.4; music is scaled the same
    // way.
    masterVolume = masterVolumeSlider.value;
    MasterAudio.MasterVolumeLevel = masterVolume * sfxVolumeSlider.value;
    MasterAudio.PlaylistMasterVolume = masterVolume * musicVolumeSlider.value;
    // A checked mute toggle means sound on: each channel is muted when either the master toggle or
    // its own toggle is unchecked.
    MasterAudio.MixerMuted = !masterVolumeMute.value || !sfxVolumeMute.value;
    MasterAudio.PlaylistsMuted = !masterVolumeMute.value || !musicVolumeMute.value;
} 

public virtual IEnumerator InitializeAudioMenu () {
    masterVolumeSlider.value = masterVolume;
    // Skipped at zero master volume to avoid dividing by zero, leaving the effect and music
    // sliders where they were; master 0.5 with level 0.4 restores effects to 0.8.
    if(masterVolume > 0)
    {
        sfxVolumeSlider.value = MasterAudio.MasterVolumeLevel / masterVolume;
        musicVolumeSlider.value = MasterAudio.PlaylistMasterVolume / masterVolume;
    }

    masterVolumeMute.value = !(MasterAudio.MixerMuted && MasterAudio.PlaylistsMuted);
    sfxVolumeMute.value = !(MasterAudio.MixerMuted) || MasterAudio.PlaylistsMuted;
    musicVolumeMute.value = MasterAudio.MixerMuted || !MasterAudio.PlaylistsMuted; 
    yield break;
}

public virtual void LatencySlider() {
    if(!doneInitializing)
        return;

	// Slider range 0 to 1 maps to 0 to maxLatency; 0.5 gives 0.15, labelled "0.15".
	float latency = maxLatency * latencySlider.value;

	NetworkLevelLoad.networkLevelLoad.latency = latency;
	latencyLabel.text = ShowNumber(latency, 2);
}

public virtual IEnumerator InitializeNetworkMenu () {
    // Inverse of LatencySlider: the slider shows the stored latency as a fraction of maxLatency.
    latencySlider.value = NetworkLevelLoad.networkLevelLoad.latency / maxLatency;
    latencyLabel.text = ShowNumber(NetworkLevelLoad.networkLevelLoad.latency, 2);
    yield break;
}

public virtual void ExitLevelButton () {
	NetworkLevelLoad.networkLevelLoad.LeaveGame();
}


public virtual void QuitApplicationButton () {
    Application.Quit();
}
}
