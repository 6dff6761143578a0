/*
 * Kills units standing on a wing area and manages per-unit doom countdowns for those allowed to
 * stay a while. Every 2 seconds each peer drops timer displays whose unit is gone; the server then
 * tests each avatar against the wing colliders and either starts WingKill or creates, refreshes,
 * hides or expires that avatar's doom timer. Timer changes reach all peers through the
 * CreateDoomTimer, SyncDoomTimer and HideDoomTimer RPCs, which keep doomTimerArray matched by unit
 * on each machine. WingKill throws a unit with two knockbacks, then respawns avatars at the
 * walk-to location or destroys other units.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[RequireComponent (typeof (NetworkView))]
public class WingManager : MonoBehaviour {

	public Collider[] wingKillColliders;
	public EffectKnockback wingKillEffect1;
	public EffectKnockback wingKillEffect2;
	public GameObject timerDisplayPrefab;
	public Transform[] ambientSoundLocations;
	public AudioClip ambientAudioClip;

	private float playerCheckTimer;
	private float wingDoomTime = 40;
	/// <summary>
	/// Holds DoomTimer components untyped, so entries are cast on read; one entry per unit, removed
	/// only when that unit is destroyed.
	/// </summary>
	private Array doomTimerArray = new Array();

	public virtual IEnumerator Start () {

		// Waits each frame until the level manager exists and reports the level loaded, since
		// ambient sounds are created through it.
		while (!LevelManager.levelManager || !LevelManager.levelManager.levelLoaded)  {
			yield return null;
		} 

		LevelManager.levelManager.CreateAmbientSounds(ambientSoundLocations,ambientAudioClip,"Fortress_WindAmbience",false);
	}
	
	public virtual void Update () {
		
		if (Time.time > playerCheckTimer) {
			playerCheckTimer = Time.time + 2;
			
			for (var i=0; i<doomTimerArray.length; i++) {
				
				var doomTimer = doomTimerArray[i] as DoomTimer;
				
				if (!doomTimer.unit) {
					Destroy(doomTimer.gameObject);
					// The decrement keeps the index on the element that shifted into this slot, so
					// none is skipped.
					doomTimerArray.RemoveAt(i--);
				}
			}
			
			if (Network.isClient)
				return;
			
			var characters = LevelManager.levelManager.GetAllAvatars();
			
			foreach (GameObject entry in characters) {
				
				if (!entry)
					continue;
				
				var status = entry.GetComponent<CharacterStatus>();
				
				var inWing = false;
				
				foreach (Collider col in wingKillColliders) {
					// Casts from 50 units above straight down over 100 units, so a unit counts as
					// on the wing anywhere from 50 above to 50 below the collider's surface.
					var ray = new Ray(entry.transform.position + Vector3.up * 50, Vector3.down);
					RaycastHit hit;
					
					if (col.Raycast(ray,out hit,100)) {
						inWing = true;
						break;
					}
				}
				
				if (inWing) {
					if (status.HasBuff(BuffID.HardwareMagneticBoots)) {
						
						var hasTimer = false;
						
						foreach (DoomTimer doomTimer in doomTimerArray) {
							if (doomTimer.unit == entry) {
								// A negative value means this unit's countdown has expired, so it
								// is killed now.
								if (doomTimer.GetValue() < 0) {
									networkView.RPC("HideDoomTimer",RPCMode.All,entry.networkView.viewID);
									doomTimer.SetStopWatch(false);
								
									StartCoroutine(WingKill(entry));
									hasTimer = true;
									
									break;
								}
								else {
									// Resets the existing timer with the negated duration and
									// broadcasts the resulting value so every display matches the
									// server.
									doomTimer.SetTimer(-wingDoomTime);
									networkView.RPC("SyncDoomTimer",RPCMode.All,entry.networkView.viewID,doomTimer.GetValue());
									
									hasTimer = true;
									break;
								}
							}
						}
					
						// Units without a NetworkView cannot be named in an RPC and so never get a
						// timer.
						if (!hasTimer && entry.networkView) {
							networkView.RPC("CreateDoomTimer",RPCMode.All,entry.networkView.viewID, wingDoomTime);
						}
					
					}
					else {
					
						StartCoroutine(WingKill(entry));
					
					}
					
				}
				else {
					
					// Leaving the wing pauses and hides the timer but keeps its entry, so a return
					// refreshes it rather than creating a second one.
					foreach (DoomTimer doomTimer in doomTimerArray) {
						if (doomTimer.unit == entry) {
							doomTimer.SetStopWatch(false);
							networkView.RPC("HideDoomTimer",RPCMode.All,entry.networkView.viewID);
							break;
						}
					}
				}
			}
		}
	}

	public virtual void UnitInArea (StateTrigger trig) {
		
		// Any positive trigger state counts as entering; this path has no server check of its own.
		if (trig.state > 0) {
			StartCoroutine(WingKill(trig.@object));
		}
	}
	
	public virtual IEnumerator WingKill (GameObject go) {
		
		// Higher-tier zombies and NPC humans are never wing-killed.
		if (go.tag == "Tier2Zombie" || go.tag == "Tier3Zombie" || go.layer == LayerMask.NameToLayer("NPCHuman")) {
			yield break;
		} 
		
		// The first push comes from a point offset (20, 30, -10) from the unit; the second, 0.4 s
		// later, comes from about (1100, 100, -1000) away, flinging the unit off the wing.
		StartCoroutine(wingKillEffect1.Activate(go.transform.position + (10 * new Vector3(2,3,-1)),go,go,0));
		
		yield return new WaitForSeconds(0.4f);
		// The unit may have been destroyed during the wait, so each wait is followed by a check.
		if (!go)
			yield break;
		
		StartCoroutine(wingKillEffect2.Activate( go.transform.position + (1000 * new Vector3(1.1f,0.1f,-1)),go,go,0));
		
		yield return new WaitForSeconds(2);
		if (!go)
			yield break;

		var stat = go.GetComponent<CharacterStatus>();
		
		if (stat) {
			if (stat.isAvatar) {
				stat.GetComponent<CharacterMover>().EndKnockback();
				// Avatars are not destroyed: their knockback is ended, they are placed 20 units
				// above the walk-to point, and their health is set below zero.
				stat.transform.position = LevelManager.levelManager.playerWalkToLocation.transform.position + (Vector3.up * 20);
				stat.health = -1;
			}
			else {
				StartCoroutine(stat.DieDestroyObject());
			}
		}
	}
	
	[RPC]
	public virtual void CreateDoomTimer (NetworkViewID nvID, float duration) {
		
		var nv = NetworkView.Find(nvID);
		
		// An ID with no matching NetworkView on this peer is ignored, so no display is created
		// there.
		if (nv) {
			var timerDisplay = (GameObject)Instantiate(timerDisplayPrefab,nv.gameObject.transform.position + (Vector3.up * 3) ,Quaternion.identity);
			var doomTimer = timerDisplay.GetComponent<DoomTimer>();		
			
			doomTimer.unit = nv.gameObject;
			doomTimer.SetTimer(duration);
			doomTimer.showTimer = true;
		
			doomTimerArray.Add(doomTimer);
		}
		
	}
	
	[RPC]
	public virtual void SyncDoomTimer (NetworkViewID nvID, float duration) {
		
		var nv = NetworkView.Find(nvID);
		
		if (nv) {
			// Only the first timer for the unit is changed; a unit with no timer on this peer is
			// left alone.
			foreach (DoomTimer doomTimer in doomTimerArray) {
				if (doomTimer.unit == nv.gameObject) {
					doomTimer.SetTimer(duration);
					doomTimer.showTimer = true;
					
					break;
				}
			}
		}		
	}
	
	[RPC]
	public virtual void HideDoomTimer (NetworkViewID nvID) {
		
		var nv = NetworkView.Find(nvID);
		
		if (nv) {
			foreach (DoomTimer doomTimer in doomTimerArray) {
				if (doomTimer.unit == nv.gameObject) {					
					doomTimer.showTimer = false;					
					break;
				}
			}
		}
	}
	
}
