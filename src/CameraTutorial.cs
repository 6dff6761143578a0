using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Camera tutorial.
/// </summary>
[System.Serializable]
public class CameraTutorial : Tutorial
{
	//The name of the person sending the transmission
	private string senderName = string.Empty;
	
	//The name of the player
	private string playerName = string.Empty;
	
	//The sender portrait texture path
	private string senderPortrait = "GUI/Portraits/" + "SoldierPortrait";
	
	//The player portrait texture path
	private string playerPortrait = "GUI/Portraits/" + "MarinePortrait";
	
	public override IEnumerator StartTutorial ()
	{
		// A second call while the sequence is running exits here, since the flag is set before the
		// first yield.
		if(this.tutorialInProgress)
			yield break;
				
		//Lock in
		this.tutorialInProgress = true;
	
		//Get our key bindings from the player manager
		KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
		
		// Each step waits for its transmission to finish, so messages play strictly in order; only
		// the portrait changes which face is shown, while the sender name stays the same.
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA1", this.playerPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA2", this.senderPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA3", this.playerPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA4", this.senderPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA5", this.senderPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA6", this.senderPortrait, this.transmissionType));
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA7", this.senderPortrait, this.transmissionType));		
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA8", this.playerPortrait, this.transmissionType));
		
		// The HUD is expanded before the arrow points at the minimap, and only when MasterGUI
		// exists.
		if(MasterGUI.masterGUI) MasterGUI.masterGUI.hud.ExpandHUD(true);
		
		//Point the tutorial arrow at the minimap
		StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Minimap));
		
		// The arrow coroutine is not awaited, so it keeps pointing while CAMERA9 and CAMERA10
		// play.
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA9", this.senderPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA10", this.playerPortrait, this.transmissionType));
		
		// The arrow is hidden once the minimap messages are done.
		StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Off));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA11", this.senderPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_CAMERA12", this.playerPortrait, this.transmissionType));
		
		//Read tutorial var
		this.ReadTutorialVar();
		
		//Start the cleanup for this tutorial when we are done
		StartCoroutine(this.CleanUp());
	}
}
