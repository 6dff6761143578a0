/*
 * Server-side area search that finds units around an effect and runs a per-unit routine on each.
 * Start builds layer masks from this object's own layer, so zombies treat players and NPC humans
 * as enemies and everyone else treats zombies as enemies. Activate offsets the location, picks a
 * radius by level, and either hits the single target when the radius is zero or less, or gathers
 * colliders by sphere or swept capsule, filters them and starts EffectRoutine per hit. Subclasses
 * override EffectRoutine and NoHitsRoutine to apply the actual damage or modifier.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class EffectSearch : EffectClass
{
	//use this for anything that damages
	//if you need to make a modifier, derive from this
	public float[] radius = new float[1];
	
	public TargetTeam targetTeam = TargetTeam.Enemies;
	public SearchShape searchShape = SearchShape.SphereLocation;
	/// <summary>
	/// Zero or less means no limit on hits.
	/// </summary>
	public int maxCount = -1;
	public bool dontIncludeTarget = false;
	
	public GameObject[] hitUnitDisplayPrefab;
	
	private int enemyMask;
	private int friendMask;
	
	public override IEnumerator StartRoutine ()
	{
		DetermineMasks();
		// Ensures radius[0] exists so Activate can index it.
		if (radius.Length <= 0) radius = new float[1];
		StartRoutine2();
		
		yield break;
	}
	
	public virtual void StartRoutine2 () {}
	
	public virtual void DetermineMasks () {
		if (gameObject.layer == LayerMask.NameToLayer("Zombies")) {
			enemyMask = 1 << LayerMask.NameToLayer("PlayersTeam1") | 1 << LayerMask.NameToLayer("NPCHuman");
			friendMask = 1 << LayerMask.NameToLayer("Zombies");
		} else {
			enemyMask = 1 << LayerMask.NameToLayer("Zombies");
			friendMask = 1 << LayerMask.NameToLayer("PlayersTeam1") | 1 << LayerMask.NameToLayer("NPCHuman");
		}
	}
	
	
	public override IEnumerator Activate (Vector3 _location, GameObject target, GameObject owner, int effectLevel)
	{
		//if we are not the server, do nothing, 
		//because this is a pure server side thing
		if (Network.isClient) yield break;
		
		// levelBoost raises the level before it picks the radius and the display prefabs.
		effectLevel += levelBoost;
		
		Vector3 location = OffsetLocation(_location, owner);
		int countToUse = Mathf.Clamp(effectLevel, 0, radius.Length - 1);
		
		//set the prefab to display
		//this also sets up networking
		EffectDisplayPrefabRoutine(location, target, owner, effectLevel);
		
		// A radius of zero or less skips the search: the target, if any, gets the effect, else the
		// location-only overload runs with the owner.
		if (radius[countToUse] <= 0) {
			if (target) {
				// Checking this stops a coroutine from being started on a destroyed component.
				if (this) StartCoroutine(EffectRoutine(location, target, owner, effectLevel));
			} else {
				if (this) StartCoroutine(EffectRoutine(location, owner, effectLevel));
			}
			//we hit only whoever we targetted once
		}
		else
		{
		
		Collider[] collects = null;
		int mask;
		
		switch (targetTeam)
		{
			case TargetTeam.Enemies:
				mask = enemyMask;
				break;
			case TargetTeam.Allies:
				mask = friendMask;
				break;
			case TargetTeam.Both:
			default:
				mask = enemyMask | friendMask;
				break;
		}
		
		switch (searchShape) {
			case SearchShape.CapsuleTargLoc:
				// The capsule sweeps from the target towards the location, falling back to the
				// owner and then to this object. Equal end points make it a sphere cast. Example:
				// target (0,0,0), location (10,0,0), radius 2 gives cMag 10 and an origin at
				// (-2,0,0), swept 10 units along +x.
				if (!target) target = owner ? owner : gameObject;
				RaycastHit[] cH = null;
				Vector3 cRange = location - target.transform.position;
				float cMag = cRange.magnitude;
				Vector3 cOrigin = target.transform.position - cRange / cMag * radius[countToUse];
				cH = Physics.CapsuleCastAll(cOrigin, cOrigin, radius[countToUse], cRange, cMag, mask);
				
				collects = new Collider[cH.Length];
				for (int z = 0; z < cH.Length; z++) collects[z] = cH[z].collider;
				break;
			case SearchShape.SphereTarget:
				if (target) {
					collects = Physics.OverlapSphere(target.transform.position, radius[countToUse], mask);
				} else {
					collects = Physics.OverlapSphere(location, radius[countToUse], mask);
				}
				break;
			case SearchShape.SphereLocation:
			default:
				collects = Physics.OverlapSphere(location, radius[countToUse], mask);
				break;
		}
		
		int hitCount = 0;
		bool isApply = true;
		foreach (Collider hit in collects) {
			//do any extra checks here so that the child sheild object isnt caught by the target search
			if (!hit || !hit.GetComponent(typeof(CharacterStatus)) || hit.isTrigger) {
				continue;
			}
			if (maxCount > 0) {
				// Once maxCount hits are applied, the rest of the colliders are ignored.
				if (hitCount >= maxCount) break;
			}
			if (dontIncludeTarget) {
				if (hit.gameObject == target) {
					// The excluded target is not counted either.
					continue;
				}
			}
			//otherwise apply effect coroutine
			if (this) StartCoroutine(EffectRoutine(location, hit.gameObject, owner, effectLevel));
			HitUnitDisplayRoutine(hit.gameObject, effectLevel);
			hitCount += 1;
			
			// Toggling isApply waits for end of frame after every second hit, so two units are
			// processed per frame.
			isApply = !isApply;
			if (isApply) yield return new WaitForEndOfFrame();
		}
		
		// NoHitsRoutine runs when no collider passed the filters.
		if (hitCount == 0) StartCoroutine(NoHitsRoutine(location, owner, effectLevel));
		}	
	}
	
	/// <summary>
	/// Default per-unit and location-only handlers do nothing until overridden.
	/// </summary>
	public virtual IEnumerator EffectRoutine (Vector3 location, GameObject target, GameObject owner, int effectLevel) 
	{	
		yield break;
	}
	
	public virtual IEnumerator EffectRoutine (Vector3 location, GameObject owner, int effectLevel) 
	{	
		yield break;
	}
	
	public virtual IEnumerator NoHitsRoutine (Vector3 location, GameObject owner, int effectLevel) 
	{
		yield break;
	}
	
	public virtual IEnumerator FireBulletRoutine (Bullet bullet, GameObject target, Vector3 location, GameObject owner, int level) { yield break; }
	public virtual IEnumerator FireBulletChainedRoutine (Bullet bullet, GameObject target, Vector3 location, GameObject owner, int level) { yield break; }
	public virtual void DetermineLaunchRef (GameObject owner) {}
	
	public virtual void HitUnitDisplayRoutine (GameObject target, int effectLevel) {
		// Like the other displays, this needs NetworkViews on both this effect and the hit unit.
		if (hitUnitDisplayPrefab.Length > 0 && networkView && target && target.networkView) networkView.RPC("HitUnitDisplayPrefab", RPCMode.All, target.networkView.viewID, effectLevel);
	}
	
	[RPC]
	public virtual void HitUnitDisplayPrefab (NetworkViewID nvid, int effectLevel) {
		NetworkView targNV = NetworkView.Find(nvid);
		if (!targNV) return;
		int countToUse = Mathf.Clamp(effectLevel, 0, hitUnitDisplayPrefab.Length - 1);
		if (!hitUnitDisplayPrefab[countToUse]) return;
		GameObject adornment = Instantiate(hitUnitDisplayPrefab[countToUse], targNV.transform.position, targNV.transform.rotation) as GameObject;
		// The adornment is placed at the hit unit but parented to that unit's parent.
		adornment.transform.parent = targNV.transform.parent;
	}
	
}
