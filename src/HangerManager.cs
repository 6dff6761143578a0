/*
 * Cycles a VTOL through four phases: landed, taking off, in the air and landing. vtolstate holds
 * the phase and vtoltimer holds its start time. The server starts take-off, landing and the landed
 * phase through RPCs to every peer, and each peer animates the craft from its own clock. A landing
 * follows the first break of the wing cannon and the first break of the ICF reactor, and each
 * finished landing makes the server drop a squadron and two items before the craft lifts off
 * again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(NetworkView))]
public class HangerManager : MonoBehaviour
{
	public WingCannon wingCannon;
	public ICFManager icfManager;
	public GameObject vtolfbx;
	public GameObject vtoldust;
	public GameObject vtoljets;
	public Transform vtolTransformIn;
	public Transform vtolTransformOut;
	public GameObject specialForcesPrefab;
	public Transform[] squadronGoTo;
	public GameObject[] itemPrefabs;
	
	private float vtoltimer;
	
	private bool cannonBroken;
	private bool icfBroken;
	
	private int itemIterator;
	/// <summary>
	/// 0 landed, 1 in the air, 2 taking off, 3 landing; it starts at 0 with the timer at 0, so the
	/// first take-off comes about 2 seconds in.
	/// </summary>
	private int vtolstate;
	
	public void Start ()
	{
	}
	
	public void Update ()
	{
		switch (vtolstate)
		{
			case 0:
				//Is landed, wait to take off;
				if(((Time.time - vtoltimer) / 2.0f) > 1.0f)
					TakeOff();
				break;
			case 1:
				//Wait till the WingCannon/ICF is damaged
				if(!cannonBroken && wingCannon.isBroken)
				{
					// The flags let each break cause only one landing.
					Land();
					cannonBroken = true;
				}
				if(!icfBroken && icfManager.isBroken)
				{
					Land();
					icfBroken = true;
				}
				break;
			case 2:
				//Is taking off, wait till vtol is in air
				vtolfbx.transform.position = Vector3.Lerp(vtolTransformIn.position, vtolTransformOut.position, (Time.time - vtoltimer) / 10.0f);
				// Position eases over 10 seconds but rotation over 3; Lerp clamps its factor, so
				// the rotation holds its target after 3 seconds.
				vtolfbx.transform.rotation = Quaternion.Lerp(vtolTransformIn.rotation, vtolTransformOut.rotation, (Time.time - vtoltimer) / 3.0f);
				if((Time.time - vtoltimer) / 10.0f > 1.0f)
					InAir();
				break;
			case 3:
				//Is landing, wait till vtol has landed;
				vtolfbx.transform.position = Vector3.Lerp(vtolTransformOut.position, vtolTransformIn.position, (Time.time - vtoltimer) / 10.0f);
				vtolfbx.transform.rotation = Quaternion.Lerp(vtolTransformOut.rotation, (vtolTransformIn.rotation * Quaternion.Euler(0,1,0)), (Time.time - vtoltimer) / 10.0f);
				if((Time.time - vtoltimer) / 10.0f > 1.0f)
					Waiting();
				break;
			case 4:
				break;
			default:
				break;
		}
	}
	
	public virtual void TakeOff()
	{
		if(networkView && Network.isServer)
			networkView.RPC("TakeOffRPC",RPCMode.All);
	}
	
	[RPC]
	public void TakeOffRPC()
	{
		vtoljets.active = true;
		vtolfbx.active = true;
		vtoldust.active = true;
		vtolstate = 2;
		vtoltimer = Time.time;
	}
	
	public virtual void Land()
	{
		if(networkView && Network.isServer)
			networkView.RPC("LandRPC",RPCMode.All);
	}
	
	[RPC]
	public void LandRPC()
	{
		vtolfbx.active = true;
		vtoldust.active = true;
		vtoljets.active = true;
		vtolstate = 3;
		vtoltimer = Time.time;
	}
	
	/// <summary>
	/// Each peer calls this locally when its own take-off timer passes 10 seconds. It hides the
	/// craft and parks it 20 units up at yaw 180 in local space.
	/// </summary>
	public virtual void InAir()
	{
		vtolfbx.active = false;
		vtoldust.active = false;
		vtoljets.active = false;
		
		vtolstate = 1;
		
		Vector3 localPos = vtolfbx.transform.localPosition;
		localPos.y = 20;
		vtolfbx.transform.localPosition = localPos;
		Quaternion localRot = vtolfbx.transform.localRotation;
		Vector3 localEuler = localRot.eulerAngles;
		localEuler.y = 180;
		localRot.eulerAngles = localEuler;
		vtolfbx.transform.localRotation = localRot;
		
		vtoltimer = Time.time;
	}
	
	/// <summary>
	/// Only the server acts here: clients stay in state 3 until WaitingRPC arrives, which restarts
	/// the 2-second wait before take-off.
	/// </summary>
	public virtual void Waiting()
	{
		if(networkView && Network.isServer)
		{
			networkView.RPC("WaitingRPC",RPCMode.All);
			StartCoroutine(SpawnSquadron());
			SpawnItems(2);
		}
	}
	
	[RPC]
	public void WaitingRPC()
	{
		vtoljets.active = false;
		vtolfbx.active = true;
		vtoldust.active = true;
		vtolstate = 0;
		vtoltimer = Time.time;
	}
	
	public virtual IEnumerator SpawnSquadron()
	{
		for(int i = 0; i < squadronGoTo.Length; i++)
		{
			// One agent per squadronGoTo entry, each spawned 2 units below the landing point, sent
			// to its own target, and spaced one second apart.
			GameObject newAgent = Network.Instantiate(specialForcesPrefab,vtolTransformIn.position - 2.0f*Vector3.up, Quaternion.identity,0) as GameObject;
			if(newAgent && newAgent.GetComponent(typeof(CharacterStatus)))
				((CharacterStatus)newAgent.GetComponent(typeof(CharacterStatus))).CommandMoveTarget(squadronGoTo[i].position);
			yield return new WaitForSeconds(1f);
		}
	}
	
	public virtual void SpawnItems(int quantity)
	{
		for(int i = 0; i < quantity; i++)
		{
			int prefabIndex = UnityEngine.Random.Range(0,itemPrefabs.Length);
			// itemIterator persists across landings so items do not stack: the first landing uses
			// steps 0 and 1, the second uses 2 and 3, each step offsetting by (-1,0,1).
			Network.Instantiate(itemPrefabs[prefabIndex],new Vector3(vtolTransformIn.position.x,0.5f,vtolTransformIn.position.z) + itemIterator*new Vector3(-1.0f,0.0f,1.0f),Quaternion.identity,0);
			itemIterator++;
		}
	}
}
