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
	private int vtolstate;
	
	public override void Awake()
	{
		UnityEngine.GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("Utility/Arrows/MainObjectiveArrow");
		if ((bool)gameObject)
		{
			objectiveArrow = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gameObject, objectiveArrowLoc1.position, objectiveArrowLoc1.rotation);
			((ObjectiveArrow)objectiveArrow.GetComponent(typeof(ObjectiveArrow))).TurnOff();
		}
		InAir();
		vtolstate = 4;
		if ((bool)passengerText)
		{
			UnityEngine.Transform transform = passengerText.transform;
			Quaternion rotation = transform.rotation;
			Vector3 eulerAngles = rotation.eulerAngles;
			float value;
			eulerAngles.y = value = 0.0F;
			rotation.eulerAngles = eulerAngles;
			transform.rotation = rotation;
			passengerText.active = false;
		}
	}
	
	public override System.Collections.IEnumerator Start()
	{
		while (!LevelManager.levelManager || !LevelManager.levelManager.levelStarted)
		{
			yield return null;
		}
		difficulty = Mathf.Clamp((int)LevelManager.levelManager.difficulty, 0, inAirTime.Length - 1);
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
			if ((bool)passengerText)
			{
				passengerText.text = passengers + " / " + capacity;
			}
			LoadPassengers();
			break;
		case 1:
			if (Time.time - vtoltimer > inAirTime[difficulty] && (bool)GetComponent<NetworkView>() && Network.isServer)
			{
				GetComponent<NetworkView>().RPC("LandRPC", RPCMode.All);
			}
			else
			{
				if ((bool)passengerText)
				{
					int num = (int)(inAirTime[difficulty] - (Time.time - vtoltimer));
					passengerText.text = string.Empty + num;
				}
			}
			break;
		case 2:
			Oscillate();
			float value;
			value = Mathf.Lerp(0.0F, 15.0F, (Time.time - vtoltimer) / 5.0F);
			Vector3 localPosition;
			localPosition = vtolfbx.transform.localPosition;
			float value2;
			localPosition.y = value2 = value;
			vtolfbx.transform.localPosition = localPosition;
			float value3;
			value3 = Mathf.Lerp(0.0F, 180.0F, (Time.time - vtoltimer) / 5.0F);
			Quaternion localRotation;
			localRotation = vtolfbx.transform.localRotation;
			Vector3 eulerAngles;
			eulerAngles = localRotation.eulerAngles;
			float value4;
			eulerAngles.y = value4 = value3;
			localRotation.eulerAngles = eulerAngles;
			vtolfbx.transform.localRotation = localRotation;
			if ((Time.time - vtoltimer) / 5.0F > 1)
			{
				InAir();
			}
			break;
		case 3:
			Oscillate();
			float value5;
			value5 = Mathf.Lerp(15.0F, 0.0F, (Time.time - vtoltimer) / 5.0F);
			Vector3 localPosition2;
			localPosition2 = vtolfbx.transform.localPosition;
			float value6;
			localPosition2.y = value6 = value5;
			vtolfbx.transform.localPosition = localPosition2;
			float value7;
			value7 = Mathf.Lerp(180.0F, 0.0F, (Time.time - vtoltimer) / 5.0F);
			Quaternion localRotation2;
			localRotation2 = vtolfbx.transform.localRotation;
			Vector3 eulerAngles2;
			eulerAngles2 = localRotation2.eulerAngles;
			float value8;
			eulerAngles2.y = value8 = value7;
			localRotation2.eulerAngles = eulerAngles2;
			vtolfbx.transform.localRotation = localRotation2;
			if ((Time.time - vtoltimer) / 5.0F > 1)
			{
				Waiting();
			}
			break;
		case 4:
			break;
		}
		if (UnityEngine.Network.isServer && currentMinibossLevel < minibossLevel && (bool)randomBossCreate)
		{
			System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(randomBossCreate.createdArray);
			UnityEngine.GameObject gameObject;
			for (; enumerator.MoveNext(); )
			{
				object obj = enumerator.Current;
				object obj2 = obj;
				if (!(obj is UnityEngine.GameObject))
				{
					obj2 = global::Boo.Lang.Runtime.RuntimeServices.Coerce(obj2, typeof(UnityEngine.GameObject));
				}
				gameObject = (UnityEngine.GameObject)obj2;
				UnityRuntimeServices.Update(enumerator, obj);
				if ((bool)gameObject && (bool)((CharacterStatus)gameObject.GetComponent(typeof(CharacterStatus))))
				{
					((CharacterStatus)gameObject.GetComponent(typeof(CharacterStatus))).maxHealth = ((CharacterStatus)gameObject.GetComponent(typeof(CharacterStatus))).maxHealth * 1.3F;
					((CharacterStatus)gameObject.GetComponent(typeof(CharacterStatus))).health = ((CharacterStatus)gameObject.GetComponent(typeof(CharacterStatus))).health * 1.3F;
					((CharacterStatus)gameObject.GetComponent(typeof(CharacterStatus))).healthRegen = ((CharacterStatus)gameObject.GetComponent(typeof(CharacterStatus))).healthRegen + 10;
				}
			}
			currentMinibossLevel = minibossLevel;
		}
	}
	
	public virtual void Oscillate()
	{
		float num = Mathf.Sin(Time.time / 2);
		float value;
		value = num;
		Vector3 localPosition;
		localPosition = vtolfbx.transform.localPosition;
		float value2;
		localPosition.x = value2 = value;
		vtolfbx.transform.localPosition = localPosition;
		float localPosition2;
		localPosition2 = vtolfbx.transform.localPosition.x;
		Vector3 localPosition3;
		localPosition3 = vtoldust.transform.localPosition;
		float value3;
		localPosition3.x = value3 = localPosition2;
		vtoldust.transform.localPosition = localPosition3;
		float num2 = 3 * num;
		Quaternion rotation;
		rotation = vtolfbx.transform.rotation;
		Vector3 eulerAngles;
		eulerAngles = rotation.eulerAngles;
		float value4;
		eulerAngles.z = value4 = num2;
		rotation.eulerAngles = eulerAngles;
		vtolfbx.transform.rotation = rotation;
	}
	
	public virtual void TakeOff()
	{
		if ((bool)GetComponent<NetworkView>() && Network.isServer)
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
		passengers = 0;
	}
	
	public virtual void Land()
	{
		if ((bool)GetComponent<NetworkView>() && Network.isServer)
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
	
	public virtual void InAir()
	{
		vtoltimer = Time.time;
		vtolstate = 1;
		vtolfbx.active = false;
		int num = 100;
		Vector3 localPosition;
		localPosition = vtolfbx.transform.localPosition;
		float value;
		localPosition.y = value = num;
		vtolfbx.transform.localPosition = localPosition;
		int num2 = 180;
		Quaternion localRotation;
		localRotation = vtolfbx.transform.localRotation;
		Vector3 eulerAngles;
		eulerAngles = localRotation.eulerAngles;
		float value2;
		eulerAngles.y = value2 = num2;
		localRotation.eulerAngles = eulerAngles;
		vtolfbx.transform.localRotation = localRotation;
		vtoldust.active = false;
		vtoljets.active = false;
		passengerText.active = true;
	}
	
	public virtual void Waiting()
	{
		if ((bool)GetComponent<NetworkView>() && Network.isServer)
		{
			GetComponent<NetworkView>().RPC("WaitingRPC", RPCMode.All);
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
		int num = 0;
		Vector3 localPosition;
		localPosition = vtolfbx.transform.localPosition;
		float value;
		localPosition.y = value = num;
		vtolfbx.transform.localPosition = localPosition;
		int num2 = 0;
		Quaternion localRotation;
		localRotation = vtolfbx.transform.localRotation;
		Vector3 eulerAngles;
		eulerAngles = localRotation.eulerAngles;
		float value2;
		eulerAngles.y = value2 = num2;
		localRotation.eulerAngles = eulerAngles;
		vtolfbx.transform.localRotation = localRotation;
	}
	
	public virtual void SpawnSquadron(UnityEngine.Vector3 location)
	{
		int num = 0;
		int length;
		length = squadronOffsets.Length;
		for (; num < length; num++)
		{
			UnityEngine.GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Network.Instantiate(specialForcesPrefab, location, UnityEngine.Quaternion.identity, 0);
			if ((bool)gameObject && (bool)((CharacterStatus)gameObject.GetComponent(typeof(CharacterStatus))))
			{
				((CharacterStatus)gameObject.GetComponent(typeof(CharacterStatus))).CommandMoveTarget(vtolfbx.transform.TransformPoint(squadronOffsets[num]));
			}
		}
	}
	
	public virtual void LoadPassengers()
	{
		if (UnityEngine.Network.isClient)
		{
			return;
		}
		if (passengers >= capacity)
		{
			TakeOff();
		}
		else
		{
			global::UnityEngine.Collider[] array = global::UnityEngine.Physics.OverlapSphere(new UnityEngine.Vector3(transform.position.x, 0, transform.position.z), 5.0F, 1 << (UnityEngine.LayerMask.NameToLayer("NPCHuman") & 31));
			int num = 0;
			UnityEngine.Collider[] array2 = array;
			int length;
			for (length = array2.Length; num < length; num++)
			{
				if (((UnityEngine.Component)array2[num]).tag == "Civilian" && array2[num].isTrigger && (bool)((TimedSelfDestruct)((UnityEngine.Component)array2[num]).GetComponent(typeof(TimedSelfDestruct))) && (bool)((UnityEngine.Component)array2[num]).networkView)
				{
					if ((bool)((CivilianAI)((UnityEngine.Component)array2[num]).GetComponent(typeof(CivilianAI))))
					{
						((CivilianAI)((UnityEngine.Component)array2[num]).GetComponent(typeof(CivilianAI))).RescueEffect();
					}
					GetComponent<NetworkView>().RPC("LoadPassengersRPC", RPCMode.All, ((UnityEngine.Component)array2[num]).networkView.viewID);
					Variables.variables.ModifyAdd("CivEvacCount", (float)1);
				}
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
		UnityEngine.GameObject gameObject = ((UnityEngine.Component)UnityEngine.NetworkView.Find(id)).gameObject;
		gameObject.tag = "Untagged";
		gameObject.SendMessage("DestroyObject");
		passengers++;
	}
	
	public override void SetSwitch(StateTrigger trig)
	{
		if (UnityEngine.Network.isClient)
		{
			return;
		}
		if ((bool)GetComponent<NetworkView>())
		{
			GetComponent<NetworkView>().RPC("ActivateRPC", RPCMode.All);
		}
		Variables.variables.ModifyAdd("LandingPadCount", (float)1);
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
		GetComponent<NetworkView>().RPC("SyncParams", RPCMode.All, passengers, vtoltimer - Time.time, vtolstate, passengerText.active);
	}
	
	[UnityEngine.RPC]
	public virtual void SyncParams(int _passengers, float _timer, int _vtolstate, bool _activeText)
	{
		passengers = _passengers;
		vtoltimer = _timer + Time.time;
		vtolstate = _vtolstate;
		passengerText.active = _activeText;
	}
	
	public override void CheckArgsRoutine(UnityScript.Lang.Array info)
	{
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
