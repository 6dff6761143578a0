using UnityEngine;
using System.Collections;

[System.Serializable]
public class LaserPulser : MonoBehaviour {
	
	public Transform beamStart;
	public Transform beamEnd;
	public LineRenderer lineRendererSoft;
	public LineRenderer lineRendererHard;
	public ParticleSystem pulseParticle;
	public EffectChangeVital explosion;
	public ParticleSystem explosionParticles;
	
	[HideInInspector]
	public bool isBroken = false;
	
	private float pulseDuration;
	private float pulseTimer;
	private LayerMask hitMask;
	private Vector3 beamDirection;
	private float beamDist;
	
	/// <summary>
	/// Both endpoints are read once here. Moving beamStart or beamEnd later changes neither the
	/// direction nor the length.
	/// </summary>
	public void Awake() {
		lineRendererSoft.SetPosition (0, beamStart.position);
		lineRendererSoft.SetPosition (1, beamEnd.position);
		lineRendererSoft.SetWidth(.3f,.3f);		
		lineRendererHard.SetPosition (0, beamStart.position);
		lineRendererHard.SetPosition (1, beamEnd.position);
		// The inner line stays invisible until a pulse widens it.
		lineRendererHard.SetWidth(0,0);
		beamDirection = beamEnd.position - beamStart.position;
		beamDist = beamDirection.magnitude;
		// Only team-1 players and zombies cut the beam short.
		hitMask = (1 << LayerMask.NameToLayer("PlayersTeam1")) | (1 << LayerMask.NameToLayer("Zombies"));
	}
	
	// If the pulse on the inner line is activated, gradually increase and then decrease the width it.
	public void Update () {
		if (Time.time < pulseTimer) {
			// t runs from 0 to 1 over the pulse. For a 2 s pulse with 0.5 s left, t = 0.75, so the
			// widths are 0.5 and 0.75.
			float t = (pulseDuration - (pulseTimer - Time.time)) / pulseDuration;
			float startWidth = 0.0f;
			float endWidth = 0.0f;
			if (t < 0.5f) {
				startWidth = Mathf.Lerp(0.0f, 1.0f, t / 0.5f);
				endWidth = Mathf.Lerp(0.0f, 1.5f, t / 0.5f);
			} else {
				startWidth = Mathf.Lerp(1.0f, 0.0f, (t - 0.5f) / 0.5f);
				endWidth = Mathf.Lerp(1.5f, 0.0f, (t - 0.5f) / 0.5f);		
			}
			lineRendererHard.SetWidth(startWidth, endWidth);
		}
		// Set the endpoint to wherever the raycast detects a collision.
		RaycastHit hit;
		// A broken beam keeps its last endpoints.
		if (!isBroken) {
			if (Physics.Raycast (beamStart.position, beamDirection, out hit, beamDist, hitMask)) {
				lineRendererSoft.SetPosition (1, hit.point);
				lineRendererHard.SetPosition (1, hit.point);
			} else {
				lineRendererSoft.SetPosition (1, beamEnd.position);
				lineRendererHard.SetPosition (1, beamEnd.position);
			}
		}
	}
	
	// Enable the gradual increase/decrease in the width of the inner line, causes an explotion at the collision point of the inner line.
	public void PulseLaser (float duration) {
		if (isBroken) 
			return;
		pulseDuration = duration;
		// Each call restarts the pulse from zero width.
		pulseTimer = Time.time + duration;
		RaycastHit hit;
		if (Physics.Raycast (beamStart.position, beamDirection, out hit, beamDist, hitMask)) {
			pulseParticle.transform.position = hit.point;
			lineRendererHard.SetPosition(1, hit.point);
			// If on the server, tell the zombie and player scripts to take damage.
			if(Network.isServer) {
				// The beam is marked broken first, so one hit gives only one explosion. The
				// explosion sits 10 units along local -x.
				isBroken = true;
				StartCoroutine(explosion.Activate(transform.TransformPoint( new Vector3(-10,0,0)), explosion.gameObject, explosion.gameObject, 0));
			}
		}
		// Emitted even when nothing is hit, at the particle's last position.
		pulseParticle.Emit(1);
	}
	
	// Timed shutdown of the laser pulser.
	public IEnumerator DisableLaser () {
		// Set before the wait so no pulse fires during the second before shutdown.
		isBroken = true;
		yield return new WaitForSeconds (1);
		lineRendererSoft.active = false;
		lineRendererHard.active = false;
		explosionParticles.active = false;
		pulseParticle.active = false;
	}
	
	//Kaboom.
	public void ExplodeLaser() { explosionParticles.Play(); }
}
