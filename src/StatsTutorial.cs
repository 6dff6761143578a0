/*
 * Runs a scripted stats tutorial as a coroutine. It plays a fixed chain of transmissions and
 * points a GUI arrow at each HUD element in turn. It then applies an effect to the player and
 * waits until shields climb back to 95%. Next it network-spawns a target and waits until that
 * target stops reporting downed. Finally it reads the tutorial variable and starts cleanup.
 * Spawned targets are kept in targetObjects, which CleanUpRoutine walks to strip buffered RPCs and
 * network-destroy each one before clearing the list.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class StatsTutorial : Tutorial 
{
	public GameObject 	targetPrefab;
	
	public EffectChangeVital explosionEffect;
	
	public Transform spawnLocation;
	
	/// <summary>
	/// Every target spawned by StartTutorial goes here so CleanUpRoutine can find it; the list is
	/// untyped, so entries are cast back to GameObject on removal.
	/// </summary>
	public Array targetObjects = new Array();
	
	/// <summary>
	/// Both names stay empty, and every transmission passes senderName; only the portrait path
	/// changes between the two speakers.
	/// </summary>
	private string senderName = string.Empty;
	private string playerName = string.Empty;
	private string senderPortrait = "GUI/Portraits/" + "SoldierPortrait";
	private string playerPortrait = "GUI/Portraits/" + "MarinePortrait";
	
	//queue up transmission text
	public override IEnumerator StartTutorial()
	{
		// The flag is set before the first yield, so a second call made while the sequence runs
		// exits immediately.
		if(tutorialInProgress)
			yield break;
		
		tutorialInProgress = true;		
		
		KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
		
		// Queue up transmission text
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS1", senderPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS2", playerPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS3", senderPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS4", playerPortrait, transmissionType));
		
		// The HUD is expanded only when a MasterGUI instance exists; the arrow is set either way.
		if(MasterGUI.masterGUI)
			MasterGUI.masterGUI.hud.ExpandHUD(true);
		
		// The arrow coroutine is started without a yield, so the next transmission begins in the
		// same frame the arrow is set.
		StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.HealthBar));		
		
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS5", senderPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS6", playerPortrait, transmissionType));	
		
		if(MasterGUI.masterGUI)
			MasterGUI.masterGUI.hud.ExpandHUD(true);
		
		StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.ShieldsBar));
		
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS7", senderPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS8", senderPortrait, transmissionType));		
		
		if(MasterGUI.masterGUI)
			MasterGUI.masterGUI.hud.ExpandHUD(true);
		
		StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.EnergyBar));
		
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS9", senderPortrait, transmissionType));
		
		// Turns the arrow off before the effect so no bar stays highlighted.
		StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Off));
	
		// Fake shield damage
		StartCoroutine(explosionEffect.Activate(playerStatus.transform.position,playerStatus.gameObject,playerStatus.gameObject,0));
			
		// Gives the effect two seconds to play out before the explanation starts.
		yield return new WaitForSeconds(2.0f);
		
		// Explain what kind of damage is happening
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS10", playerPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS11", senderPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS12", playerPortrait, transmissionType));
		
		// Let shields recharge
		yield return StartCoroutine(SendTransmissionKey(senderName,"TUTORIAL_STATS13", senderPortrait, TransmissionType.ClassicNoClick));
		
		// Wait until player shields are full
		while(playerStatus.shields < playerStatus.maxShields*0.95f)
			yield return null;
		
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS14", playerPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS15", senderPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS16", playerPortrait, transmissionType));
		
		if(MasterGUI.masterGUI)
			MasterGUI.masterGUI.hud.ExpandHUD(true);
		
		StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.ExperienceBar));
		
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS17", senderPortrait, transmissionType));
		
		if(MasterGUI.masterGUI)
			MasterGUI.masterGUI.hud.ExpandHUD(true);
		
		StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Level));
		
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS18", senderPortrait, transmissionType));
		
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS19", senderPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS20", playerPortrait, transmissionType));
		
		if(MasterGUI.masterGUI)
			MasterGUI.masterGUI.hud.ExpandHUD(true);
		
		StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Stats));
		
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS21", senderPortrait, transmissionType));
		
		StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Off));
		
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS22", senderPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS23", playerPortrait, transmissionType));
		
		// Target dummy that can be killed
		GameObject targetObject = null;
		
		targetObject = Network.Instantiate(targetPrefab,spawnLocation.position,spawnLocation.rotation,0) as GameObject;
		
		// The target is recorded right after spawning so cleanup can find it even if the sequence
		// stops partway.
		targetObjects.Add(targetObject);
		
		CharacterStatus targetStatus = targetObject.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
		// Health is forced to -1, and the loop below then waits frame by frame until isDowned
		// returns false.
		targetStatus.health = -1;
		
		yield return StartCoroutine(SendTransmissionKey(senderName,"TUTORIAL_STATS24", senderPortrait, TransmissionType.ClassicNoClick));
		
		while(targetStatus.isDowned())
			yield return null;
		
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS25", senderPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS26", playerPortrait, transmissionType));
		yield return StartCoroutine(TransmitAndWait(senderName,"TUTORIAL_STATS27", senderPortrait, transmissionType));
	
		// CleanUp is started, not yielded, so StartTutorial returns without waiting for it.
		ReadTutorialVar();
		StartCoroutine(CleanUp());
	}
	
	//custom cleanup to handle target object
	public override void CleanUpRoutine()
	{
		// Unity objects that were already destroyed compare equal to null and are skipped.
		foreach(Object entry in targetObjects)
		{
			if(entry == null)
				continue;
			
			GameObject targetObject = entry as GameObject;
			
			// Buffered RPCs are removed before Network.Destroy, both for the root view and for
			// every NetworkView that GetComponentsInChildren returns, which includes the object
			// itself.
			if(targetObject.GetComponent(typeof(NetworkView)))
				Network.RemoveRPCs((targetObject.GetComponent(typeof(NetworkView)) as NetworkView).viewID);
			
			foreach(NetworkView networkView in targetObject.GetComponentsInChildren(typeof(NetworkView)))
				Network.RemoveRPCs(networkView.viewID);
			
			Network.Destroy(targetObject);	
		}
		
		// Emptying the list keeps a later cleanup from touching targets that were already
		// destroyed.
		targetObjects.Clear();			
	}
}
