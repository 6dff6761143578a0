/*
 * Base behaviour for tutorial stations that subclasses extend through AwakeRoutine, StartTutorial
 * and CleanUpRoutine. On Awake it sets child animations to ping-pong at animSpeed from a random
 * start, shows the alert and runs CleanUp. On the host, SetSwitch records the triggering
 * character, halts other tutorials and runs every tagged tutorial's CleanUp, then locks the switch
 * and starts the tutorial. CleanUp unlocks the switch, restores the recorded player's stats and
 * skills, and restores the arrow and HUD. The transmission helpers look up text by key and wait
 * until the level manager reports no transmission.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Tutorial : MonoBehaviour
{
	public GameObject alertObject;
	public SwitchTrigger	switchObject;
	public float	animSpeed = 0.1f;
	public bool		hasReadTutorial;
	protected TransmissionType transmissionType = TransmissionType.Classic;
	protected CharacterStatus	playerStatus;
	protected bool	tutorialInProgress;
	
	public virtual void Awake ()
	{
		if (switchObject == null)
			switchObject = (SwitchTrigger)GetComponentInChildren(typeof(SwitchTrigger));	
			
		foreach (Animation curAnim in GetComponentsInChildren(typeof(Animation)))
		{
			var animState = curAnim[curAnim.clip.name];
			animState.wrapMode = WrapMode.PingPong;
			animState.speed = animSpeed;
			// A random start keeps several animations from moving in step.
			animState.time = Random.Range(0, animState.length);
			curAnim.Play();
		}
		
		if (alertObject)
			alertObject.SetActive(true);
		
		// At this point playerStatus is unset, so only the switch, arrow and HUD parts of CleanUp
		// take effect.
		StartCoroutine(CleanUp());
		StartCoroutine(AwakeRoutine());
	}
	
	public virtual IEnumerator AwakeRoutine ()
	{
		yield break;
	}
	
	public virtual IEnumerator SetSwitch (StateTrigger trigger)
	{
		// Only the host runs switch logic.
		if (Network.isClient)
			yield break;
		
		if (trigger.@object.GetComponent(typeof(CharacterStatus)))
			playerStatus = (CharacterStatus)trigger.@object.GetComponent(typeof(CharacterStatus));

		foreach (GameObject curTut in GameObject.FindGameObjectsWithTag("Tutorial"))
		{
			if (curTut.GetComponent(typeof(Tutorial)))
			{
				// This tutorial's own coroutines are left running, since this coroutine is one of
				// them, but its CleanUp still runs; each CleanUp is awaited in turn.
				if (curTut != gameObject)
					((Tutorial)curTut.GetComponent(typeof(Tutorial))).StopAllCoroutines();
				
				yield return StartCoroutine(((Tutorial)curTut.GetComponent(typeof(Tutorial))).CleanUp());
			}
		}
		
		if (switchObject)
			switchObject.LockSwitch(true);

		StartCoroutine(StartTutorial());
	}
	
	public virtual IEnumerator StartTutorial ()
	{
		yield break;
	}
	
	public virtual IEnumerator CleanUp ()
	{
		tutorialInProgress = false;
		
		if(switchObject)
			switchObject.LockSwitch(false);
		
		if(playerStatus)
		{
			playerStatus.cloaked = false;
			// The cloak, weapon and silence flags are cleared so a previous tutorial's
			// restrictions do not persist.
			playerStatus.GetWeapon().disabled = false;
			(playerStatus.GetComponent(typeof(CharacterSkill)) as CharacterSkill).silenced = false;
			
			// Reset player stats in case the last tut had cloak effects
			playerStatus.health = playerStatus.maxHealth;
			playerStatus.energy = playerStatus.maxEnergy;
			playerStatus.shields = playerStatus.maxShields;
			
			// Reset player skill points and levels
			playerStatus.unusedSkillPoints = 0;
			playerStatus.unusedMasteryPoints = 0;
			// Ten skill slots are reset to -1, and the ten maximum levels to zero.
			playerStatus.skillLevels = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
			playerStatus.maxSkillLevel = new int[10];
			(playerStatus.GetComponent(typeof(CharacterSkill)) as CharacterSkill).RefreshAllCooldowns();
			playerStatus.level = 1;
		}
		
		//Turn off tutorial arrows
		if (GUITutorialArrow.guiTutorialArrow)
			StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Off));

		//Expand the hud back up in case it was shrunk during tutorial
		if (MasterGUI.masterGUI)
			MasterGUI.masterGUI.hud.ExpandHUD(true);
		
		CleanUpRoutine();
		// With no yield in the body, all of the above runs when CleanUp is called, and the
		// returned enumerator finishes immediately.
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	public virtual void CleanUpRoutine ()
	{
	}
	
	public virtual IEnumerator SendTransmissionKey(string _sender, string key, string portrait, TransmissionType type)
	{
		// If the database is absent, the key is empty or no row matches, phrase stays null and is
		// still sent.
		string phrase = null;
		var database = GoogleFu.GF_Tooltips.Instance;

		if(database != null && key.Length > 0)
		{
			var tooltip = database.GetRow(key);
			if(tooltip != null) phrase = tooltip._ENGLISH;
		}
		
		yield return StartCoroutine(LevelManager.levelManager.SendTransmission(_sender, phrase, portrait, type));
	}
	
	public virtual IEnumerator TransmissionWait ()
	{
		// Polls once per frame until the level manager reports no transmission.
		while (LevelManager.levelManager.transmissionType != TransmissionType.None)
			yield return null;
	}
	
	public virtual IEnumerator TransmitAndWait(string _sender, string key, string portrait, TransmissionType type)
	{
		yield return StartCoroutine(SendTransmissionKey(_sender, key, portrait, type));
		yield return StartCoroutine(TransmissionWait());
	}
	
	/// <summary>
	/// Flags the tutorial var as read and hides the alert.
	/// </summary>      
	public virtual void ReadTutorialVar() 
	{
		// The TutorialsRead counter rises at most once per tutorial instance, while the alert is
		// hidden on every call.
		if(!hasReadTutorial)
		{
			hasReadTutorial = true;
			Variables.variables.ModifyAdd("TutorialsRead", 1);
		}
		
		if (alertObject)
			alertObject.SetActive(false);
	}
	
	public virtual void Main ()
	{
	}
}
