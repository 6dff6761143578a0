/*
 * Networked pickup that spins on the ground, hides itself and disables its colliders while
 * carried, and shows again where it is dropped. State changes travel as RPCs; a newly connected
 * player receives the current position and carried flag through OnPlayerConnected and
 * SyncPosition. Charges and tooltip text are also kept in step by RPC, and the tooltip is built
 * from tooltipKey one frame after Start.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
[RequireComponent(typeof(NetworkView))]
[RequireComponent(typeof(GUISkillTooltip))]
public class Item : MonoBehaviour
{
	public GameObject itemObject;
	public Texture icon;
	public string tooltipKey;
	[HideInInspector]
	public string tooltip = "01000100tooltip ";
	public bool neededForQuest = false;
	[HideInInspector]
	public bool beingCarried = false;
	public int levelRequirement = -1;
	public bool gearBuffExists = false;
	public ItemLocation gearLocation = ItemLocation.Backpack;
	public BuffID[] gearBuffIDs;
	public bool consLimitedCharges = false;
	public int consNumberCharges;
	public ActiveSkill consActiveSkill;

	public virtual IEnumerator Start ()
	{
		// Gear with a buff never has limited charges.
		if(gearBuffExists)
			consLimitedCharges = false;
		yield return null;
		tooltip = ((GUISkillTooltip)GetComponent(typeof(GUISkillTooltip))).GetItemTooltip(tooltipKey);
	}

	public virtual void Update ()
	{
		if(!beingCarried && itemObject)
		{
			float yRot = itemObject.transform.rotation.eulerAngles.y;
			// Spins 60 degrees per second about the vertical axis while not carried.
			yRot += 60*Time.deltaTime;
			Quaternion quat = itemObject.transform.rotation;
			quat.eulerAngles = new Vector3(quat.eulerAngles.x, yRot, quat.eulerAngles.z);
			itemObject.transform.rotation = quat;
		}
	}

	[RPC]
	public virtual void PickedUp()
	{
		HideItem();
		foreach(Collider col in GetComponentsInChildren(typeof(Collider)))
		{
			col.enabled = false;
		}
		beingCarried = true;
	}

	[RPC]
	public virtual void Dropped(Vector3 location)
	{
		ShowItem();
		foreach(Collider col in GetComponentsInChildren(typeof(Collider)))
		{
			col.enabled = true;
		}
		beingCarried = false;
		// The drop location's height is discarded, so the item always lands at y 0.
		transform.position = new Vector3(location.x,0,location.z);
	}

	public virtual IEnumerator DestroyItem()
	{
		yield return new WaitForSeconds(0.5f);
		// Clearing buffered RPCs for this view and every child view keeps players who join later
		// from replaying them on a destroyed object.
		Network.RemoveRPCs(((NetworkView)GetComponent(typeof(NetworkView))).viewID);
		foreach(NetworkView nv in GetComponentsInChildren(typeof(NetworkView)))
		{
			Network.RemoveRPCs(nv.viewID);
		}
		Network.Destroy(gameObject);
	}

	[RPC]
	public virtual void DecrementCharges()
	{
		consNumberCharges--;
	}

	[RPC]
	public virtual void SyncCharges(int _charges)
	{
		consNumberCharges = _charges;
	}

	[RPC]
	public virtual void HideItem()
	{
		foreach(ParticleEmitter parEm in GetComponentsInChildren(typeof(ParticleEmitter)))
		{
			parEm.ClearParticles();
		}
		foreach(Renderer childRenderer in GetComponentsInChildren(typeof(Renderer)))
		{
			childRenderer.enabled = false;
		}
		foreach(Collider col in GetComponentsInChildren(typeof(Collider)))
		{
			col.enabled = false;
		}
	}

	[RPC]
	public virtual void ShowItem()
	{
		foreach(Renderer childRenderer in GetComponentsInChildren(typeof(Renderer)))
		{
			childRenderer.enabled = true;
		}
		foreach(Collider col in GetComponentsInChildren(typeof(Collider)))
		{
			col.enabled = true;
		}
	}

	[RPC]
	public virtual void AddToTooltip(string addedStat)
	{
		tooltip += addedStat;
	}
	
	public virtual void OnPlayerConnected(NetworkPlayer _player)
	{
		// Sent only to the joining player, so existing clients are unaffected.
		if(networkView)
			networkView.RPC("SyncPosition", _player, new object[] {transform.position, beingCarried});
	}
	
	[RPC]
	public virtual void SyncPosition(Vector3 loc, bool carried)
	{
		transform.position = loc;
		// Dropped also resets the height to 0, overriding loc.y.
		if(carried)
			PickedUp();
		else
			Dropped(loc);
	}
}
