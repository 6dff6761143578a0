/*
 * Drives a networked wing cannon that idles through a looping aim-and-fire animation and, on the
 * server, launches a barrage every 10 seconds that either bounces off its shield or destroys it.
 * The server owns the timing: SetSwitch lowers the shield for 3 seconds by setting shieldTimer,
 * and BarrageRoutine reads that timer one second after each strike to choose an outcome. Results
 * reach every machine by RPC, so isBroken is set everywhere through DeathAnimation. The aiming
 * animation runs locally on each machine with its own random targets, so poses may differ between
 * peers.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (NetworkView))]
public class WingCannon : MonoBehaviour {

	public SwitchTrigger switchTrigger;

	public Transform fbx;
	public Transform gun;
	public Transform barrel;
	
	public ParticleSystem firingParticles;
	public ParticleSystem shieldParticles;
	public ParticleSystem strikeParticles;
	public ParticleSystem ricochetParticles;
	public ParticleSystem explosionParticles;
	public ParticleSystem deathParticles;
	
	[HideInInspector]
	public bool isBroken = false;
	
	/// <summary>
	/// barrageTimer starts at 0, so the server's first Update starts a barrage at once; animTimer
	/// at 0 likewise lets the default phase pick a new target on the first frame.
	/// </summary>
	private float animTimer, lerpTo, shieldTimer, barrageTimer;
	private int phase;
	
	public virtual void Start () {
		phase = 0;
		lerpTo = 1;
	}
	
	public virtual void Update () {

		// BarrageRoutine sets barrageTimer before its first yield, so only one barrage starts per
		// 10 seconds; returning skips that frame's animation step.
		if (Network.isServer && !isBroken) {
			if (Time.time > barrageTimer) {
				StartCoroutine(BarrageRoutine());
				return;
			}
		}
		
		if (isBroken) {
			return;
		}
		
		// Cycle is 0 (idle, barrel eases to x=1), 1 (body yaw, 0.7 s), 2 (gun pitch, 0.7 s, then
		// fire), 3 (barrel recoil to x=-1, 0.2 s), then back to 0 with a 4 s wait.
		switch (phase) {
			case 1:
				if (Time.time > animTimer) {
					animTimer = Time.time + 0.7f;
					// The int overload of Random.Range excludes its maximum, so the pitch target
					// is 10 to 49.
					lerpTo = Random.Range(10,50);
					phase = 2;
					MasterAudio.PlaySound3DAtVector3("Skill",transform.position, 0.4f ,null, 0 ,"CYBORG_BODYSLAM");					
				} else {
					// Moves a fraction 2*deltaTime of the remaining gap each frame, about 3% at 60
					// fps, so the body eases toward the target without reaching it exactly. Angles
					// are lerped as plain 0–360 numbers, with no wrap-around.
					var rot = Mathf.Lerp(fbx.transform.localEulerAngles.y, lerpTo, 2*Time.deltaTime);					
					var angles = fbx.transform.localEulerAngles;
					angles.y = rot;
					fbx.transform.localEulerAngles = angles;
				}

				break;
			case 2:
				if (Time.time > animTimer) {
					animTimer = Time.time + 0.2f;
					lerpTo = -1;
					phase = 3;
					firingParticles.Play();
					MasterAudio.PlaySound3DAtVector3("Level_Effects",transform.position, 1 ,1, 0 ,"WingCannonFire");
				} else {					
					var rot = Mathf.Lerp(gun.transform.localEulerAngles.z, lerpTo, 2*Time.deltaTime);					
					var angles = gun.transform.localEulerAngles;
					angles.z = rot;
					gun.transform.localEulerAngles = angles;
				}
				break;
			case 3:
				if (Time.time > animTimer) {
					animTimer = Time.time + 4;
					lerpTo = 1;
					phase = 0;
				} else {
					var pos = Mathf.Lerp(barrel.transform.localPosition.x, lerpTo, 3*Time.deltaTime);					
					var posX = barrel.transform.localPosition;
					posX.x = pos;
					barrel.transform.localPosition = posX;
				}
				break;
			default:
				if (Time.time > animTimer) {
					animTimer = Time.time + 0.7f;
					// The yaw target is 270 to 359.
					lerpTo = Random.Range(270,360);
					phase = 1;
					MasterAudio.PlaySound3DAtVector3("Skill",transform.position, 0.4f ,null, 0 ,"CYBORG_BODYSLAM");					
				} else {					
					var pos = Mathf.Lerp(barrel.transform.localPosition.x, lerpTo, 0.5f*Time.deltaTime);					
					var posX = barrel.transform.localPosition;
					posX.x = pos;
					barrel.transform.localPosition = posX;
				}
				break;
		}
	}

	public virtual IEnumerator SetSwitch (StateTrigger trig) {
		// Only the server runs switch logic; clients just receive the SwitchAnimation RPC.
		if (Network.isClient)
			yield break;
			
		// Matches the 3 s shield-off window in SwitchAnimation; BarrageRoutine treats any strike
		// resolving before this time as hitting an unshielded cannon.
		shieldTimer = Time.time + 3;
		switchTrigger.switchLocked = true;
		networkView.RPC("SwitchAnimation",RPCMode.All);
		// Keeps the switch locked for the whole 10 s shield cycle (3 s off plus 7 s back on) so it
		// can't be retriggered mid-cycle.
		yield return new WaitForSeconds(10);
		switchTrigger.switchLocked = false;
	}
	
	[RPC]
	public virtual IEnumerator SwitchAnimation () {
			
		MasterAudio.PlaySound3DAtVector3("Level_Effects",transform.position, 1 ,null, 0 ,"WingCannonShieldOff");
		shieldParticles.Stop();
		switchTrigger.light.color = Color.red;
		
		yield return new WaitForSeconds(3);
		
		// A cannon destroyed while unshielded keeps its shield off; the light then stays red.
		if (!isBroken) {
		
		shieldParticles.Play();
		MasterAudio.PlaySound3DAtVector3("Effect",transform.position, 1 ,null, 0 ,"CYBORG_SHIELDBURST_BUFF");
		
		yield return new WaitForSeconds(7);
		switchTrigger.light.color = Color.green;
	}
}

	public virtual IEnumerator BarrageRoutine () {

		barrageTimer = Time.time + 10;
		networkView.RPC("BarrageAnimation",RPCMode.All);
		yield return new WaitForSeconds(1);

		// For example, with the switch pulled at t=100 the shield is down until 103: a barrage
		// started at 101.5 is checked at 102.5 and destroys the cannon, while one started at 102.5
		// is checked at 103.5 and is absorbed.
		if (Time.time > shieldTimer) {
			
			networkView.RPC("AbsorbAnimation",RPCMode.All);			
		}
		else {
			networkView.RPC("DeathAnimation",RPCMode.All);
		}
	}
	
	[RPC]
	public virtual void BarrageAnimation () {
		MasterAudio.PlaySound3DAtVector3("Skill",transform.position, 1 ,null, 0 ,"DEMO_CONCUSSIONROCKET");					

		strikeParticles.time = 0;
		strikeParticles.Play();
	}

	[RPC]
	public virtual void AbsorbAnimation () {

		ricochetParticles.time = 0;
		ricochetParticles.Play();
		MasterAudio.PlaySound3DAtVector3("Skill",transform.position, 1 ,null, 0 ,"CHOSEN_EVISCERATE");					
		
	}
	
	[RPC]
	public virtual void DeathAnimation () {
		explosionParticles.time = 0;
		explosionParticles.Play();
		MasterAudio.PlaySound3DAtVector3("Effect_Prefabs",transform.position, 1 ,null, 0 ,"IonStrike2");					

		deathParticles.Play();
		// Being set on every peer, this stops both the local animation and further server
		// barrages.
		isBroken = true;


		// Only the server counts the destruction, so the shared counter rises once per cannon
		// rather than once per peer.
		if (Network.isServer)
			Variables.variables.ModifyAdd("WingCannonDestroyed",1);
	}
}
