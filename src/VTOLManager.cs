/*
 * Runs a networked transport that rescues civilians, as a state machine stepped by UpdateRoutine.
 * The states are: 0 waits on the ground and loads passengers, 1 is a hidden countdown in the air,
 * 2 climbs over five seconds, 3 descends over five seconds, and 4 does nothing. The server drives
 * the transitions through RPCs sent to all peers; SyncParams brings joining players up to date.
 * Activation from a StateTrigger puts it in the air and raises a static level counter, and each
 * instance uses that counter to strengthen the bosses from its randomBossCreate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.NetworkView))]
public class VTOLManager : GenericListener
{
	public UnityEngine.GameObject vtolfbx;
	public UnityEngine.GameObject vtoldust;
	public UnityEngine.GameObject vtoljets;
	public UnityEngine.TextMesh passengerText;
	public UnityEngine.GameObject specialForcesPrefab;
	public UnityEngine.Vector3[] squadronOffsets;
	public EffectCreate randomBossCreate;
	public UnityEngine.Transform objectiveArrowLoc1;
	public UnityEngine.Transform objectiveArrowLoc2;
	/// <summary>
	/// Countdown seconds per difficulty index, set in the constructor.
	/// </summary>
	private int[] inAirTime;
	private UnityEngine.GameObject objectiveArrow;
	private int difficulty;
	private int passengers;
	private float vtoltimer;
	private bool hasSpawnedSpecForces;
	private int capacity;
	private int currentMinibossLevel;
	[NonSerialized]
	[UnityEngine.HideInInspector]
	public static int minibossLevel;
	public UnityEngine.AudioClip ambientAudioClip;
	/// <summary>
	/// 0 ground/loading, 1 airborne countdown, 2 climbing, 3 descending, 4 idle.
	/// </summary>
	private int vtolstate;
	
	public override void Awake()
	{
		UnityEngine.GameObject arrowPrefab = (UnityEngine.GameObject)UnityEngine.Resources.Load("Utility/Arrows/MainObjectiveArrow");
		if (arrowPrefab)
		{
			// The arrow starts at objectiveArrowLoc1 turned off; TurnOnArrow shows it and
			// ActivateRPC moves it to objectiveArrowLoc2.
			objectiveArrow = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(arrowPrefab, objectiveArrowLoc1.position, objectiveArrowLoc1.rotation);
			((ObjectiveArrow)objectiveArrow.GetComponent(typeof(ObjectiveArrow))).TurnOff();
		}
		InAir();
		// Overrides the state 1 that InAir set, so nothing happens until ActivateRPC calls InAir
		// again.
		vtolstate = 4;
		if (passengerText)
		{
			UnityEngine.Transform textTransform = passengerText.transform;
			Quaternion rotation = textTransform.rotation;
			Vector3 eulerAngles = rotation.eulerAngles;
			eulerAngles.y = 0.0F;
			rotation.eulerAngles = eulerAngles;
			textTransform.rotation = rotation;
			passengerText.active = false;
		}
	}
	
	public override System.Collections.IEnumerator Start()
	{
		while (!LevelManager.levelManager || !LevelManager.levelManager.levelStarted)
		{
			yield return null;
		}
		// The clamp keeps the index inside inAirTime; for example, any difficulty of 3 or more
		// uses 180 seconds.
		difficulty = Mathf.Clamp((int)LevelManager.levelManager.difficulty, 0, inAirTime.Length - 1);
		// The model is active only while the ambient sounds are created on its transform, and for
		// one frame after.
		vtolfbx.active = true;
		yield return StartCoroutine_Auto(LevelManager.levelManager.CreateAmbientSounds(new UnityEngine.Transform[] { vtolfbx.transform }, ambientAudioClip, "City_VTOLAmbience", true, UnityEngine.AudioRolloffMode.Linear, 10.0F, 40.0F, 1.0F));
		yield return null;
		vtolfbx.active = false;
		yield break;
	}
	
	public override void UpdateRoutine()
	{
		switch (vtolstate)
		{
		case 0:
			Oscillate();
			if (passengerText)
			{
				passengerText.text = passengers + " / " + capacity;
			}
			LoadPassengers();
			break;
		case 1:
			// Only the server ends the countdown; clients fall through and keep showing the
			// remaining time.
			if (Time.time - vtoltimer > inAirTime[difficulty] && GetComponent<NetworkView>() && Network.isServer)
			{
				GetComponent<NetworkView>().RPC("LandRPC", RPCMode.All);
			}
			else
			{
				if (passengerText)
				{
					// Example: with a 60 second limit and 12.7 seconds elapsed, 47.3 truncates to
					// 47.
					int timeLeft = (int)(inAirTime[difficulty] - (Time.time - vtoltimer));
					passengerText.text = string.Empty + timeLeft;
				}
			}
			break;
		case 2:
			Oscillate();
			Vector3 localPosition;
			localPosition = vtolfbx.transform.localPosition;
			// Mathf.Lerp clamps its fraction, so the height stops at 15 and the yaw at 180 once
			// five seconds have passed.
			localPosition.y = Mathf.Lerp(0.0F, 15.0F, (Time.time - vtoltimer) / 5.0F);
			vtolfbx.transform.localPosition = localPosition;
			Quaternion localRotation;
			localRotation = vtolfbx.transform.localRotation;
			Vector3 eulerAngles;
			eulerAngles = localRotation.eulerAngles;
			eulerAngles.y = Mathf.Lerp(0.0F, 180.0F, (Time.time - vtoltimer) / 5.0F);
			localRotation.eulerAngles = eulerAngles;
			vtolfbx.transform.localRotation = localRotation;
			if ((Time.time - vtoltimer) / 5.0F > 1)
			{
				// Called on every peer, not only the server, so each one moves locally into the
				// countdown state.
				InAir();
			}
			break;
		case 3:
			Oscillate();
			Vector3 landingPosition;
			landingPosition = vtolfbx.transform.localPosition;
			landingPosition.y = Mathf.Lerp(15.0F, 0.0F, (Time.time - vtoltimer) / 5.0F);
			vtolfbx.transform.localPosition = landingPosition;
			Quaternion landingRotation;
			landingRotation = vtolfbx.transform.localRotation;
			Vector3 landingAngles;
			landingAngles = landingRotation.eulerAngles;
			landingAngles.y = Mathf.Lerp(180.0F, 0.0F, (Time.time - vtoltimer) / 5.0F);
			landingRotation.eulerAngles = landingAngles;
			vtolfbx.transform.localRotation = landingRotation;
			if ((Time.time - vtoltimer) / 5.0F > 1)
			{
				// Waiting acts only on the server; until WaitingRPC arrives, clients stay at the
				// clamped end of the descent.
				Waiting();
			}
			break;
		case 4:
			break;
		}
		// Server-only catch-up: a single pass per detected change, however many levels behind.
		// Example: health 100 becomes 130, and regen rises by 10.
		if (UnityEngine.Network.isServer && currentMinibossLevel < minibossLevel && randomBossCreate)
		{
			System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(randomBossCreate.createdArray);
			UnityEngine.GameObject boss;
			for (; enumerator.MoveNext(); )
			{
				object current = enumerator.Current;
				object item = current;
				if (!(current is UnityEngine.GameObject))
				{
					item = global::Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(UnityEngine.GameObject));
				}
				boss = (UnityEngine.GameObject)item;
				UnityRuntimeServices.Update(enumerator, current);
				if (boss && boss.GetComponent(typeof(CharacterStatus)))
				{
					((CharacterStatus)boss.GetComponent(typeof(CharacterStatus))).maxHealth = ((CharacterStatus)boss.GetComponent(typeof(CharacterStatus))).maxHealth * 1.3F;
					((CharacterStatus)boss.GetComponent(typeof(CharacterStatus))).health = ((CharacterStatus)boss.GetComponent(typeof(CharacterStatus))).health * 1.3F;
					((CharacterStatus)boss.GetComponent(typeof(CharacterStatus))).healthRegen = ((CharacterStatus)boss.GetComponent(typeof(CharacterStatus))).healthRegen + 10;
				}
			}
			currentMinibossLevel = minibossLevel;
		}
	}
	
	public virtual void Oscillate()
	{
		// The period is 4π, about 12.6 seconds; x sways within ±1 and roll within ±3 degrees, and
		// the dust follows the same x.
		float sway = Mathf.Sin(Time.time / 2);
		Vector3 localPosition;
		localPosition = vtolfbx.transform.localPosition;
		localPosition.x = sway;
		vtolfbx.transform.localPosition = localPosition;
		Vector3 dustPosition;
		dustPosition = vtoldust.transform.localPosition;
		dustPosition.x = vtolfbx.transform.localPosition.x;
		vtoldust.transform.localPosition = dustPosition;
		Quaternion rotation;
		rotation = vtolfbx.transform.rotation;
		Vector3 eulerAngles;
		eulerAngles = rotation.eulerAngles;
		eulerAngles.z = 3 * sway;
		rotation.eulerAngles = eulerAngles;
		vtolfbx.transform.rotation = rotation;
	}
	
	public virtual void TakeOff()
	{
		if (GetComponent<NetworkView>() && Network.isServer)
		{
			GetComponent<NetworkView>().RPC("TakeOffRPC", RPCMode.All);
		}
	}
	
	[UnityEngine.RPC]
	public virtual void TakeOffRPC()
	{
		vtoljets.active = true;
		vtolfbx.active = true;
		vtoldust.active = true;
		passengerText.active = false;
		vtolstate = 2;
		vtoltimer = Time.time;
		// Emptying the load here lets the next landing fill up to capacity again.
		passengers = 0;
	}
	
	public virtual void Land()
	{
		if (GetComponent<NetworkView>() && Network.isServer)
		{
			GetComponent<NetworkView>().RPC("LandRPC", RPCMode.All);
		}
	}
	
	[UnityEngine.RPC]
	public virtual void LandRPC()
	{
		vtolfbx.active = true;
		vtoldust.active = true;
		vtoljets.active = true;
		passengerText.active = false;
		vtolstate = 3;
		vtoltimer = Time.time;
	}
	
	/// <summary>
	/// Hides the model at height 100 with yaw 180, restarts the countdown timer, and shows the
	/// countdown text.
	/// </summary>
	public virtual void InAir()
	{
		vtoltimer = Time.time;
		vtolstate = 1;
		vtolfbx.active = false;
		Vector3 localPosition;
		localPosition = vtolfbx.transform.localPosition;
		localPosition.y = 100;
		vtolfbx.transform.localPosition = localPosition;
		Quaternion localRotation;
		localRotation = vtolfbx.transform.localRotation;
		Vector3 eulerAngles;
		eulerAngles = localRotation.eulerAngles;
		eulerAngles.y = 180;
		localRotation.eulerAngles = eulerAngles;
		vtolfbx.transform.localRotation = localRotation;
		vtoldust.active = false;
		vtoljets.active = false;
		passengerText.active = true;
	}
	
	public virtual void Waiting()
	{
		if (GetComponent<NetworkView>() && Network.isServer)
		{
			GetComponent<NetworkView>().RPC("WaitingRPC", RPCMode.All);
			// The squadron spawns only once per instance, on the first landing.
			if (!hasSpawnedSpecForces)
			{
				SpawnSquadron(vtolfbx.transform.position + new UnityEngine.Vector3(0, -1, 0));
				hasSpawnedSpecForces = true;
			}
		}
	}
	
	[UnityEngine.RPC]
	public virtual void WaitingRPC()
	{
		vtoljets.active = false;
		vtolfbx.active = true;
		vtoldust.active = true;
		passengerText.active = true;
		vtolstate = 0;
		Vector3 localPosition;
		localPosition = vtolfbx.transform.localPosition;
		localPosition.y = 0;
		vtolfbx.transform.localPosition = localPosition;
		Quaternion localRotation;
		localRotation = vtolfbx.transform.localRotation;
		Vector3 eulerAngles;
		eulerAngles = localRotation.eulerAngles;
		eulerAngles.y = 0;
		localRotation.eulerAngles = eulerAngles;
		vtolfbx.transform.localRotation = localRotation;
	}
	
	/// <summary>
	/// Spawns one soldier per offset, all at the same point; each is then sent to its offset,
	/// transformed from the model's local space.
	/// </summary>
	public virtual void SpawnSquadron(UnityEngine.Vector3 location)
	{
		int i = 0;
		int length;
		length = squadronOffsets.Length;
		for (; i < length; i++)
		{
			UnityEngine.GameObject soldier = (UnityEngine.GameObject)UnityEngine.Network.Instantiate(specialForcesPrefab, location, UnityEngine.Quaternion.identity, 0);
			if (soldier && soldier.GetComponent(typeof(CharacterStatus)))
			{
				((CharacterStatus)soldier.GetComponent(typeof(CharacterStatus))).CommandMoveTarget(vtolfbx.transform.TransformPoint(squadronOffsets[i]));
			}
		}
	}
	
	public virtual void LoadPassengers()
	{
		if (UnityEngine.Network.isClient)
		{
			return;
		}
		// A full load, three with the default capacity, triggers take-off on the next update in
		// state 0.
		if (passengers >= capacity)
		{
			TakeOff();
		}
		else
		{
			// The sphere has radius 5, centred at this object's x and z at height 0, and checks
			// only the NPCHuman layer.
			global::UnityEngine.Collider[] colliders = global::UnityEngine.Physics.OverlapSphere(new UnityEngine.Vector3(transform.position.x, 0, transform.position.z), 5.0F, 1 << UnityEngine.LayerMask.NameToLayer("NPCHuman"));
			int i = 0;
			int length;
			for (length = colliders.Length; i < length; i++)
			{
				// To count, a collider must be a trigger tagged Civilian with a TimedSelfDestruct
				// and a NetworkView.
				if (colliders[i].tag == "Civilian" && colliders[i].isTrigger && colliders[i].GetComponent(typeof(TimedSelfDestruct)) && colliders[i].networkView)
				{
					if (colliders[i].GetComponent(typeof(CivilianAI)))
					{
						((CivilianAI)colliders[i].GetComponent(typeof(CivilianAI))).RescueEffect();
					}
					GetComponent<NetworkView>().RPC("LoadPassengersRPC", RPCMode.All, colliders[i].networkView.viewID);
					Variables.variables.ModifyAdd("CivEvacCount", 1);
				}
				// The count rises through LoadPassengersRPC; this check stops scanning once the
				// load is full.
				if (passengers >= capacity)
				{
					return;
				}
			}
		}
	}
	
	[UnityEngine.RPC]
	public virtual void LoadPassengersRPC(UnityEngine.NetworkViewID id)
	{
		UnityEngine.GameObject passenger = UnityEngine.NetworkView.Find(id).gameObject;
		// Clearing the tag keeps this civilian from matching again in a later scan.
		passenger.tag = "Untagged";
		passenger.SendMessage("DestroyObject");
		passengers++;
	}
	
	public override void SetSwitch(StateTrigger trig)
	{
		if (UnityEngine.Network.isClient)
		{
			return;
		}
		if (GetComponent<NetworkView>())
		{
			GetComponent<NetworkView>().RPC("ActivateRPC", RPCMode.All);
		}
		Variables.variables.ModifyAdd("LandingPadCount", 1);
		// Feeds the boss catch-up in UpdateRoutine.
		minibossLevel++;
	}
	
	[UnityEngine.RPC]
	public virtual void ActivateRPC()
	{
		InAir();
		objectiveArrow.transform.position = objectiveArrowLoc2.position;
	}
	
	public virtual void OnPlayerConnected(UnityEngine.NetworkPlayer _player)
	{
		// The timer is sent relative to the sender's clock, because Time.time differs on each
		// machine.
		GetComponent<NetworkView>().RPC("SyncParams", RPCMode.All, passengers, vtoltimer - Time.time, vtolstate, passengerText.active);
	}
	
	[UnityEngine.RPC]
	public virtual void SyncParams(int _passengers, float _timer, int _vtolstate, bool _activeText)
	{
		passengers = _passengers;
		// Example: the server sends 100 - 110 = -10; a client at time 5 stores -5, which keeps the
		// 10 seconds elapsed.
		vtoltimer = _timer + Time.time;
		vtolstate = _vtolstate;
		passengerText.active = _activeText;
	}
	
	public override void CheckArgsRoutine(UnityScript.Lang.Array info)
	{
		// Only a string "PowerPlantLevel" in the first slot reaches ActionRoutine; any other
		// string is ignored.
		if (info.length < 1)
		{
			return;
		}
		if (!(info[0] is string))
		{
			UnityEngine.Debug.Log("incorrect arguments for mission message");
		}
		else
		{
			if (global::Boo.Lang.Runtime.RuntimeServices.EqualityOperator(info[0], "PowerPlantLevel"))
			{
				ActionRoutine(info);
			}
		}
	}
	
	public override void ActionRoutine(UnityScript.Lang.Array info)
	{
		// Unlocks switches anywhere under the parent; objects without a LockSwitch receiver are
		// skipped.
		transform.parent.BroadcastMessage("LockSwitch", false, UnityEngine.SendMessageOptions.DontRequireReceiver);
		GetComponent<NetworkView>().RPC("TurnOnArrow", RPCMode.All);
	}
	
	[UnityEngine.RPC]
	public virtual void TurnOnArrow()
	{
		objectiveArrow.active = true;
		((ObjectiveArrow)objectiveArrow.GetComponent(typeof(ObjectiveArrow))).TurnOn();
	}
	
	public override void Main()
	{
	}
	
	public VTOLManager()
	{
		// Indexed by the clamped difficulty from Start: 30, 60, 120 or 180 seconds in the air.
		inAirTime = new int[]
		{
			30, 
			60, 
			120, 
			180
		};
		capacity = 3;
	}
	
	static VTOLManager()
	{
	}
}
