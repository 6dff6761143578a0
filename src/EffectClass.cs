/*
 * Base behaviour for networked game effects: a caller starts the coroutine Activate with a
 * location, an optional target and owner and a level, and subclasses override it and the empty
 * Awake/Start routines to do the work. OffsetLocation turns an input point into the effect's real
 * position. EffectDisplayPrefabRoutine broadcasts RPCs so that every peer spawns the level-matched
 * visual prefabs at the location, on the target and beside the owner, and can play a sound keyed
 * by key. The display arrays are indexed by effect level, clamped to their last entry.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class EffectClass : MonoBehaviour
{
	public string key;
	public bool shouldPlayExtraSound = false;
	
	public GameObject[] locationDisplayPrefab;
	public GameObject[] targetDisplayPrefab;
	public GameObject[] ownerDisplayPrefab;
	public Vector3 locationOffset = Vector3.zero;
	public Vector3 offsetRandomRange = Vector3.zero;
	
	[HideInInspector]
	public bool isPrefab = true;
	public int levelBoost;
	
	public virtual void Awake () {
		// Awake runs only on live instances, so isPrefab stays true only on an object that never
		// awoke, such as an unspawned asset.
		isPrefab = false;
		StartCoroutine(AwakeRoutine());
	}
	public virtual IEnumerator AwakeRoutine () { yield break; }
	
	public virtual void Start () {StartCoroutine(StartRoutine());}
	public virtual IEnumerator StartRoutine () { yield break; }
	
	public virtual void Update () {}
	
	public virtual IEnumerator Activate (Vector3 location, GameObject target, GameObject owner, int effectLevel) { yield break; }
	/// <summary>
	/// Parameterless form fires at this object's own position, with no target or owner, at level
	/// zero.
	/// </summary>
	public virtual void Activate () { StartCoroutine(Activate(transform.position, null, null, 0)); }
	
	public virtual Vector3 OffsetLocation (Vector3 location, GameObject owner) {
		Vector3 totalOffset;
		// With both offsets zero the input location is returned unchanged.
		if (locationOffset != Vector3.zero || offsetRandomRange != Vector3.zero) {
			Vector3 localOffset = locationOffset + new Vector3(UnityEngine.Random.Range(-offsetRandomRange.x, offsetRandomRange.x), UnityEngine.Random.Range(-offsetRandomRange.y, offsetRandomRange.y), UnityEngine.Random.Range(-offsetRandomRange.z, offsetRandomRange.z));
			float yAmount = localOffset.y;
			if (owner) {
				// The offset is rotated into the owner's frame when there is one, else into this
				// effect's frame.
				localOffset = owner.transform.TransformDirection(localOffset);
			} else {
				localOffset = transform.TransformDirection(localOffset);
			}
			// Keeps the rotated horizontal part but puts back the unrotated height; the division
			// by the cosine of the angle between the two vectors stretches the rotated offset. For
			// an upright owner the rotation keeps y, the angle is 0 and the cosine 1, so nothing
			// changes.
			Vector3 clippedOffset = new Vector3(localOffset.x, yAmount, localOffset.z);
			float normalizer = Mathf.Abs(Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(localOffset, clippedOffset)));
			localOffset = localOffset / normalizer;
			totalOffset = location + localOffset;
		} else totalOffset = location;
		
		return totalOffset;
	}
	
	public virtual void EffectDisplayPrefabRoutine (Vector3 location, GameObject target, GameObject owner, int effectLevel) {
		// Display needs a NetworkView; RPCMode.All makes the sender spawn the visuals too. Target
		// and owner displays are sent only when those objects have their own NetworkView, whose ID
		// the receivers resolve.
		if (!networkView) return;
		if (locationDisplayPrefab.Length > 0) networkView.RPC("LocationDisplayPrefab", RPCMode.All, location, effectLevel);
		
		if (targetDisplayPrefab.Length > 0 && target && target.networkView) networkView.RPC("TargetDisplayPrefab", RPCMode.All, target.networkView.viewID, effectLevel);
		
		if (ownerDisplayPrefab.Length > 0 && owner && owner.networkView) networkView.RPC("OwnerDisplayPrefab", RPCMode.All, owner.networkView.viewID, effectLevel);
		
		if (shouldPlayExtraSound) networkView.RPC("PlaySound", RPCMode.All);
	}
	
	[RPC]
	public virtual void LocationDisplayPrefab (Vector3 location, int effectLevel) {
		// Level picks the prefab, clamped to the array: level 5 with three prefabs uses index 2,
		// and a negative level uses index 0.
		int countToUse = Mathf.Clamp(effectLevel, 0, locationDisplayPrefab.Length - 1);
		if (!locationDisplayPrefab[countToUse]) return;
		Instantiate(locationDisplayPrefab[countToUse], location, Quaternion.identity);
	}
	
	[RPC]
	public virtual void TargetDisplayPrefab (NetworkViewID nvid, int effectLevel) {
		NetworkView targNV = NetworkView.Find(nvid);
		if (!targNV) return;
		int countToUse = Mathf.Clamp(effectLevel, 0, targetDisplayPrefab.Length - 1);
		if (!targetDisplayPrefab[countToUse]) return;
		GameObject adornment = Instantiate(targetDisplayPrefab[countToUse], targNV.transform.position, targNV.transform.rotation) as GameObject;
		// The target adornment is parented to the target, so it follows it.
		adornment.transform.parent = targNV.transform;
	}
	
	[RPC]
	public virtual void OwnerDisplayPrefab (NetworkViewID nvid, int effectLevel) {
		NetworkView ownerNV = NetworkView.Find(nvid);
		if (!ownerNV) return;
		int countToUse = Mathf.Clamp(effectLevel, 0, ownerDisplayPrefab.Length - 1);
		if (!ownerDisplayPrefab[countToUse]) return;
		GameObject adornment = Instantiate(ownerDisplayPrefab[countToUse], ownerNV.transform.position, ownerNV.transform.rotation) as GameObject;
		// The owner adornment is parented to the owner's parent, not to the owner itself.
		adornment.transform.parent = ownerNV.transform.parent;
	}
	
	[RPC]
	public virtual void PlaySound () {
		MasterAudio.PlaySound3DAtVector3("Effect", transform.position, 1f, null, 0f, key);
	}
	
	[RPC]
	public virtual void AppearanceRPC (Vector3 location, NetworkViewID targetNVID) {}
	
	[RPC]
	public virtual void ExpandOrbit () {}
	
	[RPC]
	public virtual void UpdateTransformRPC (Vector3 position, Quaternion rotation) {
		transform.position = position;
		transform.rotation = rotation;
	}
}
