using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

////Effect Stuffs
[Serializable]
public class Persistent {
	public GameObject effectGO;
	public float timeOffset;
	public Vector3 locationOffset;
	public TargetingLocation targetingLocation;
	public TargetingTarget targetingTarget;

}

[Serializable]
public class LevelBonus {
	public float maxHealth = 20;
	public float maxShields = 20;
	public float maxEnergy = 20;
	public float weaponDamage = 2;
	public float experienceGiven;
	
}

[Serializable]
public class ClientSidePrediction {
	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public float timestamp = 0.01f;
}

[Serializable]
public class AISkillUnlock {
	public SkillSet skill;
	public float fractionalHealth;
	public TargetingLocation preferredLocation;
	public TargetingTarget preferredTarget;
}

////Buff Stuffs


[Serializable]
public class Buff {
	public BuffID buffID;
	public int level;
	public float endTime;
}

[Serializable]
public class BuffData {
	//key for modifications and buff determination
	//'_Modifiers' filename lookup
	//'0/1' GoogleFu lookup string
	//'' generic part
	public string name = String.Empty;
	public BuffID buffID;
	public bool isCrowdControl;
	public bool positive = true;
	public BuffStatChange[] statChange;
	public BuffOnResponse[] response; 
	public BuffDisplayInfo[] buffDisplay;
	
	//for prefab construction and standard dump in creation
	public BuffData (BuffID _buffID, string _name, bool _isCrowdControl, bool _positive, BuffStatChange[] _statChange, BuffOnResponse[] _response, BuffDisplayInfo[] _buffDisplay) {
		buffID = _buffID;
		statChange = _statChange;
		response = _response;
		name = _name;
		isCrowdControl = _isCrowdControl;
		positive = _positive;
		buffDisplay = _buffDisplay;
	}
}

//Buffstatchange
//permanentchange
//effect
[Serializable]
public class BuffStatChange {
	public BuffType type = BuffType.Damage;
	public string key;
	public float[] amount;
	
	//Get the data structure from google fu based on the id
	public BuffStatChange (BuffType _type, BuffID _id) : this(_type, _id.ToString(), new float[1]) {
	}
	
	//Get the data structure from google fu based on the key
	public BuffStatChange (BuffType _type, string _key) : this(_type, _key, new float[1]) {
	}
	
	//Try to get the data structure from google fu based on the key
	//we resorted to this by making the default amounts so that it wouldnt crash if very important
	//otherwise wont work, because the amounts are coming from google fu's data
	public BuffStatChange (BuffType _type, string _key, float[] _defaultAmount) {
		type = _type;
		key = _key;
		GoogleFu.GF_Buff gf = GoogleFu.GF_Buff.Instance;
		// The default is used when there is no GoogleFu instance, the key is empty, or no row
		// matches the key.
		if (gf != null && key.Length > 0) {
			GoogleFu.GF_BuffRow row = gf.GetRow(key);
			// A row supplies exactly four amounts, AMOUNT0 to AMOUNT3, whatever length the default
			// has.
			if (row != null) amount = new float[] {row._AMOUNT0, row._AMOUNT1, row._AMOUNT2, row._AMOUNT3}; else {
				Debug.Log("couldn't find google fu row for " + key);
				amount = _defaultAmount;
			}
		} else amount = _defaultAmount;
	}
	
	//used for array loading where the amounts are already written
	public BuffStatChange (BuffType _type, float[] _amount) {
		type = _type;
		amount = _amount;
	}
}
[Serializable]
public class BuffOnResponse {
	public BuffResponseType type;
	public GameObject effect;
	public string effectSearch;
	public bool targetSelf;
	public bool shouldRemove;

	//can't use effects at constructor time because i"m lazy
	public BuffOnResponse (BuffResponseType _type, string _effectString, string _effectSearch, bool _targetSelf, bool _shouldRemove) {
		type = _type;
		targetSelf = _targetSelf;
		shouldRemove = _shouldRemove;
		effectSearch = _effectSearch;
		
		// Resources.Load yields null when nothing exists at "Buff/BuffOnResponse/<name>", so
		// effect can be null.
		effect = Resources.Load("Buff/BuffOnResponse/" + _effectString) as GameObject;
	}
}

[Serializable]
public class BuffDisplayInfo {
public GameObject displayPrefab;
public AttachRef attachmentPoint;
public BuffDisplayInfo (string _displayPrefabString, AttachRef _attachmentPoint) {
	// displayPrefab is null when no resource exists at "Buff/BuffDisplay/<name>".
	displayPrefab = Resources.Load("Buff/BuffDisplay/" + _displayPrefabString) as GameObject;
	attachmentPoint = _attachmentPoint;
}
}

[Serializable]
public class BuffDisplayObject {
	public GameObject displayGO;
	public int buffID;
	public BuffDisplayObject (GameObject @object, int id) {
		displayGO = @object;
		buffID = id;
	}

}

////Skill Stuffs
[Serializable]
public class ActiveSkill {
	public string name = "";
	public string key;
	public SkillCursor cursor;
	
	public GameObject effectGameObject;
	public CharacterState skillCharAnim;
	
	public float[] range = new float[1];
	public float preSkillLockTime = 0.5f;
	public float postSkillLockTime;
	public float animLockTime = 0.5f;
	
	public float[] cooldown = new float[1];
	[HideInInspector]
	public float cooldownEndTime;
	public int[] cost = new int[1];
	public bool targetsAllies;
	public TargetingLocation targetingLocation;
	public TargetingTarget targetingTarget;
	public SkillInterfaceType interfaceType;
	
	public bool resetAttackTimer;
	
	public ActiveSkill () {
		name = String.Empty;
		range = new float[1];
		preSkillLockTime = 0.5f;
		animLockTime = 0.5f;
		cooldown = new float[1];
		cost = new int[1];
	}
	
	//fix the huge arrays created from being called from the core constructor
	public virtual void Awake () {
		// ActiveSkill is not a MonoBehaviour, so Unity never calls this Awake; it must be called
		// explicitly. It restores one-element arrays where serialization left them empty.
		if (range.Length <= 0) range = new float[1];
		if (cooldown.Length <= 0) cooldown = new float[1];
		if (cost.Length <= 0) cost = new int[1];
	}
}


//iconpanel stuffs
//not in editor I think
[Serializable]
public class SkillIconClass {
public SkillIconGun[] guns;

	public SkillIconClass (SkillIconGun[] disp) {
		guns = disp;
	}
}

[Serializable]
public class SkillIconGun {
	public SkillDisplay[] icons;
	public SkillIconGun (SkillDisplay[] disp) {
		icons = disp;
	}
}

[Serializable]
public class SkillDisplay {
	//you need one of these per skill entry
	public string icon;
	public string tooltipKey;
	public SkillDisplay (string _icon, string _key) {
		icon = _icon;
		tooltipKey = _key;
	}
}

//used for directed skills mostly
[Serializable]
public class SkillCursor {
	public CursorType cursorType = CursorType.Range;
	public float[] scale = new float[] {1.0f};
	public float speed;
	public float lineStartWidthRatio = 1.0f;
}

//used for the tooltip stuff
//into google fu
[Serializable]
public class TooltipGroup {
public TooltipID id;
public string[] strings;

	public TooltipGroup (TooltipID _id, string[] _strings) {
		id = _id;
		strings = _strings;
	
	}

}
//the npc list stuff
[Serializable]
public class BriefingData {
	public Transform cameraLoc;
	public string text;
	public string key;
	public GameObject[] arrows;
}

[Serializable]
public class GunList {
 public GUIContent[] list;
 	public GunList (string gun1, string gun2) {
 		list = new GUIContent[] {new GUIContent("Assualt Rifle"), new GUIContent("Shotgun")};
 		list = new GUIContent[] {new GUIContent(gun1), new GUIContent(gun2)};
 	}
}


//Spawner Stuffs
//Contains the random spawning variables used for the spawner script
[Serializable]
public class SpawnParams {
	//used to determine what kind of enemies spawn at any given difficulty
	//how many types of enemies can spawn -1
	public int typeLimit;
	//time before all enemies start spawning
	public int startTime;
	//time at which the spawn rate should not increase anymore
	public int maxTime;
	//Chance to spawn at StartTime
	public float chanceL;
//Chance to spawn at max time
	public float chanceH;
	
	public SpawnParams () {
		typeLimit = 1;
		startTime = 120;
		maxTime = 900;
		chanceL = 0.30f;
		chanceH = 0.70f;
	}
	
	public SpawnParams (int _typeLimit, int _startTime, int _maxTime, float _chanceL, float _chanceH) {
		typeLimit = _typeLimit;
		startTime = _startTime;
		maxTime = _maxTime;
		chanceL = _chanceL;
		chanceH = _chanceH;
	}
}

[Serializable]
public class SpawnModifiers {
	public int typeLimitAdd;
	public float startTimeMult;
	public float maxTimeMult;
	public float chanceLMult;
	public float chanceHMult;
	public SpawnModifiers () {
		// Multipliers default to 1 and typeLimitAdd to 0, so a fresh SpawnModifiers leaves spawn
		// parameters unchanged.
		startTimeMult = 1;
		maxTimeMult = 1;
		chanceLMult = 1;
		chanceHMult = 1;
	}
}

//Player persist stuffs
[Serializable]
public class PlayerInfo {
	public NetworkPlayer player;
	public string name;
	public int color;
	public int spec;
	public int gun;
	public int active;
	public int passive;
	public GameObject avatar;
	public override string ToString () {
		return name + " " + gun + " " + color + " " + player;
	}
}

[Serializable]
public class ChatLine {
	public string senderName = String.Empty;
	public int senderColor;
	public float sendTime;
	public string chatString = String.Empty;
}

[Serializable]
public class ItemSpawn {
	public string color;
	public int count;
	public GameObject[] itemPrefabs;
}

[Serializable]
public class VariableInitializer {
	public string name;
	public float initialValue;

}

[Serializable]
public class ConsoleMessage {
	public ConsoleMessageType messageType;
	public UnityScript.Lang.Array messageInfo;

	public ConsoleMessage() : this(ConsoleMessageType.VariableChange) {
	}
	
	public ConsoleMessage(ConsoleMessageType type) {
		messageType = type;
		// messageInfo is never null after construction. The parameterless form uses
		// VariableChange.
		messageInfo = new UnityScript.Lang.Array();
	}

}

[Serializable]
public class GenericTimer {
	protected float timer;
	protected bool isPaused;
	protected bool stopWatchMode;
	protected float pausedTimerValue;
	
	public virtual void SetTimer (float duration) {
		// A positive duration starts a countdown. Zero or a negative value can only shorten the
		// remaining time: with 30 left, SetTimer(-10) leaves 10, and with 5 left it stays 5.
		// GetValue is read before stopWatchMode is cleared, so in stopwatch mode the elapsed time
		// is used instead.
		if (duration > 0)timer = Time.time + duration;
		else timer = Time.time + Mathf.Min(GetValue(), -1 * duration);
		
		stopWatchMode = false;
	}
	
	public virtual void SetStopWatch (bool shouldClear) { 
		// Without clearing, the stopwatch continues from the current value. A countdown with 7 s
		// left becomes a stopwatch reading 7.
		if (shouldClear) timer = Time.time;
		else timer = Time.time - GetValue();
		
		stopWatchMode = true;
	}
	
	public virtual void Pause (bool shouldPause) {
		isPaused = shouldPause;
		if (shouldPause) {
			// While paused, pausedTimerValue holds the remaining time (countdown) or the elapsed
			// time (stopwatch).
			if (stopWatchMode) pausedTimerValue = Time.time - timer;
			else pausedTimerValue = timer - Time.time;
		} else {
			// Unpausing rebuilds timer so the value resumes from where it was frozen.
			timer = stopWatchMode ? Time.time - pausedTimerValue : Time.time + pausedTimerValue;
		}
	}
	
	public virtual float GetValue () {
		return (stopWatchMode) ? GetStopWatchValue() : GetTimerValue();
	}
	
	public virtual float GetTimerValue () {
		// After expiry this goes negative; it does not clamp at zero.
		return (isPaused) ? pausedTimerValue : timer - Time.time ;
	}
	
	public virtual float GetStopWatchValue () {
		return (isPaused) ? pausedTimerValue : Time.time - timer ;
	}
}

[Serializable]
public class Objective {
	public string name;
	public bool isBonus;
	public string variableKey;
	public ObjectiveConditionType conditionType;
	public float[] conditionAmount;
	public string textDisplay;
	public int[] displayVariableLimit = new int[] {-1};
	public ObjectiveArrow[] objectiveArrows;
	[HideInInspector]
	public bool isComplete;
	
}

[Serializable]
public class Mission {
	public string name;
	public Objective[] objectives;
	public int requiredCount;
}

[Serializable]
public class ObjectiveLabel {
	public string @string;
	public Variable variable;
	public int max;
	
	//since the rest of the majority is built in here, we'll make tooltip do all the work
	public override string ToString () {
		// The variable is rounded for display. A value of 2.6 with max 5 gives "text (3/5)".
		if (!variable) return @string; else return @string + " (" + Mathf.RoundToInt(variable.variable) + "/" + max + ")";
	}
}

[Serializable]
public class TriggerAction {
	public TriggerActionType type;
	
	public bool argBool = true;
	public GameObject[] argGO;
	public float[] argFloat;
	public Vector3 argVect;
	public string argString;
}

[Serializable]
public class TriggerEvent {
	public TriggerEventType type;
	
	public bool argBool = true; // if false, use as a NOT flag
	public GameObject argGO;
	public float[] argFloat;
}

[Serializable]
public class TriggerCondition {
	public TriggerConditionType type;
	
	public string argString = String.Empty; 
	public bool argBool = true;
	public GameObject[] argGO;
	public float[] argFloat;
}


[Serializable]
public class StateTrigger {
	public int state;
	public GameObject @object;
	
	public StateTrigger () : this(0, null) {
		}
	
	public StateTrigger (int _state, GameObject _object) {
		state = _state;
		@object = _object;
	}
	
	
}

[Serializable]
public class RandMat {
	public string objectTag;
	public string materialLabel;
	
	public RandMat (string _objectTag, string _materialLabel) {
		objectTag = _objectTag;
		materialLabel = _materialLabel;
	}
}

[Serializable]
public class MaterialLibrary {
	public string label;
	public string[] mats;
	
	public MaterialLibrary (string _label, string[] _mats) {
		label = _label;
		mats = _mats;
	}
}

[Serializable]
public class DoodadLibrary {
	public string label;
	public string[] doodads;
	
	public DoodadLibrary (string _label, string[] _doodads) {
		label = _label;
		doodads = _doodads;
	}
}
