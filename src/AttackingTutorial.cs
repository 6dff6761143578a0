using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Attacking tutorial.
/// </summary>
[System.Serializable]
public class AttackingTutorial : Tutorial
{
	
	/// <summary>
	/// The target prefab.
	/// </summary>
	public GameObject targetPrefab;
	
	/// <summary>
	/// The arrow prefab.
	/// </summary>
	public GameObject arrowObject;
	
	/// <summary>
	/// The spawn locations for the targets.
	/// </summary>
	public Transform[] spawnLocations;
	
	/// <summary>
	/// The target objects.
	/// </summary>
	public UnityScript.Lang.Array targetObjects = new UnityScript.Lang.Array();
	
	//The name of the person sending the transmission
	private string senderName = string.Empty;
	
	//The name of the player
	private string playerName = string.Empty;
	
	//The sender portrait texture path
	private string senderPortrait = "GUI/Portraits/" + "BlackOpsPortrait";
	
	//The player portrait texture path
	private string playerPortrait = "GUI/Portraits/" + "MarinePortrait";
	
	/// <summary>
	/// Runs the whole attack tutorial as one coroutine: dialogue, one target to click, then three
	/// targets plus the arrow, then marking it read and starting cleanup. spawnLocations needs at
	/// least three entries.
	/// </summary>
	public override IEnumerator StartTutorial ()
	{
		// A second start while one is running exits at once, so the steps never interleave.
		if(this.tutorialInProgress)
			yield break;
				
		//Lock in
		this.tutorialInProgress = true;
		
		//Get our key bindings from the player manager
		KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
	
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_ATTACK1", this.senderPortrait, this.transmissionType));
		
		//Silence the player's skills
		((CharacterSkill)playerStatus.GetComponent(typeof(CharacterSkill))).silenced = true;
		
		yield return StartCoroutine(this.TransmitAndWait(this.playerName, "TUTORIAL_ATTACK2", this.playerPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_ATTACK3", this.senderPortrait, this.transmissionType));
		
		
		yield return StartCoroutine(this.TransmitAndWait(this.playerName, "TUTORIAL_ATTACK4", this.playerPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_ATTACK5", this.senderPortrait, this.transmissionType));
		
		
		//Cloak the player and disable the weapon
		this.playerStatus.cloaked = true;
		// The player stays cloaked and unable to fire until the first target has been clicked.
		playerStatus.GetWeapon().disabled = true;
		
		
			//Set up the targets
		GameObject[] newObj = new GameObject[3];
		// Only this first target exists during the first click step. It goes into targetObjects so
		// cleanup can remove it.
		newObj[0] = Network.Instantiate(targetPrefab, spawnLocations[0].position, spawnLocations[0].rotation, 0) as GameObject;
		targetObjects.Add(newObj[0]);
		
		yield return StartCoroutine(this.SendTransmissionKey(this.senderName, "TUTORIAL_ATTACK6", this.senderPortrait, TransmissionType.ClassicNoClick));
		
		//Tutorial waits until they have done this
		while(true)
		{
			// The step ends only on a key-up of the A or RightButton binding in a frame where the
			// mouse ray meets this target's collider within 100 units. Clicks anywhere else keep
			// the loop going.
			if(Input.GetKeyUp(keyBindings[(int)InputKey.A]) || Input.GetKeyUp(keyBindings[(int)InputKey.RightButton]))
			{
				//Shoot a ray from the camera, mouse honed
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
	            RaycastHit hit = new RaycastHit();
				
				//Check whether the ray hits the target
				if(newObj[0].collider && newObj[0].collider.Raycast(ray, out hit, 100.0f))
				{
					//Exit the loop
					break;
				}
			}
			
			// A key-up is reported only in the frame of release, so the check must run every
			// frame.
			yield return null;
		}
		
		//Disable the cloak and enable weapons
		this.playerStatus.cloaked = false;
		// The weapon works again only from here, and the loop below waits until the target object
		// is gone.
		playerStatus.GetWeapon().disabled = false;
		
		//Wait until the object is destroyed
		while(newObj[0] != null)
			yield return null;
		
		
		yield return StartCoroutine(this.TransmitAndWait(this.playerName, "TUTORIAL_ATTACK7", this.playerPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_ATTACK8", this.senderPortrait, this.transmissionType));
		
		
		yield return StartCoroutine(this.TransmitAndWait(this.playerName, "TUTORIAL_ATTACK9", this.playerPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_ATTACK10", this.senderPortrait, this.transmissionType));
		
		
		
		//Cloak the player and disable the weapon
		this.playerStatus.cloaked = true;
		// The weapon is blocked again until the arrow is clicked, so none of the three targets can
		// be shot first.
		playerStatus.GetWeapon().disabled = true;
		
		
		// targetObjects now holds four entries: the first target and these three.
		for(int i = 0; i < 3; i++)
		{
			//Set up the targets
			newObj[i] = Network.Instantiate(targetPrefab, spawnLocations[i].position, spawnLocations[i].rotation, 0) as GameObject;
			targetObjects.Add(newObj[i]);
		}			
			
		//Display the arrow object
		arrowObject.active = true;
		
		yield return StartCoroutine(this.SendTransmissionKey(this.senderName, "TUTORIAL_ATTACK11", this.senderPortrait, TransmissionType.ClassicNoClick));
		
		//Tutorial waits until they have done this
		while(true)
		{
			// Only the A binding counts in this step. The right button does not end it.
			if(Input.GetKeyUp(keyBindings[(int)InputKey.A]))
			{
				//Shoot a ray from the camera, mouse honed
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
	            RaycastHit hit = new RaycastHit();
				
				//Check whether the ray hits the arrow
				if(arrowObject.collider && arrowObject.collider.Raycast(ray, out hit, 100.0f))
				{
					break;
				}
			}
			
			yield return null;
		}
		
		
		//Disable the cloak and enable weapons
		this.playerStatus.cloaked = false;
		// The next loop continues only once all three targets are gone, in any order.
		playerStatus.GetWeapon().disabled = false;
		
		//Wait until all the targets are destroyed
		while(newObj[0] != null || newObj[1] != null || newObj[2] != null)
			yield return null;
		
		
		yield return StartCoroutine(this.TransmitAndWait(this.playerName, "TUTORIAL_ATTACK12", this.playerPortrait, this.transmissionType));
		
		yield return StartCoroutine(this.TransmitAndWait(this.senderName, "TUTORIAL_ATTACK13", this.senderPortrait, this.transmissionType));
		
		
		yield return StartCoroutine(this.TransmitAndWait(this.playerName, "TUTORIAL_ATTACK14", this.playerPortrait, this.transmissionType));

		//Read tutorial
		this.ReadTutorialVar();
		
		//Start the cleanup for this tutorial when we are done
		StartCoroutine(this.CleanUp());
	}
	
	//Cleans up tutorial resources after the tutorial has completed
	public override void CleanUpRoutine ()
	{
		//Remove target objects
		foreach(GameObject targetObject in this.targetObjects)
		{
			//If the object doesn't exist or is already destroyed, skip it
			if(targetObject == null)
				continue;

			// Buffered RPCs are cleared for the root view and for every child view before the
			// network destroy. GetComponentsInChildren also returns the root, so its view is
			// cleared in both passes.
			if(targetObject.GetComponent(typeof(NetworkView))) 
				Network.RemoveRPCs(((NetworkView)targetObject.GetComponent(typeof(NetworkView))).viewID);
			
			foreach(NetworkView nView in targetObject.GetComponentsInChildren(typeof(NetworkView)))
			{
				Network.RemoveRPCs(nView.viewID);
			}
			
			//Clean up the network object
			Network.Destroy(targetObject);
		}
		
		// After clearing, a repeated cleanup touches no targets. The arrow is still switched off.
		this.targetObjects.Clear();
		
		//Disable that arrow now
		this.arrowObject.active = false;
	}
}
