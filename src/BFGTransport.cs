/*
 * Drives an escort unit along an ordered list of rally point transforms, with movement and repair
 * logic run only when not a network client. After StartJourney it commands a move to each point in
 * turn, waits 3 seconds once within 5 units, then advances; if 90 seconds pass without advancing,
 * it teleports onto the current point. While CharacterStatus reports it downed, it regenerates
 * health, drops itself as the global enemy aggro target and turns smoke on for all peers by RPC;
 * on recovery it resumes the route and reclaims the aggro target if it is free. Passing the last
 * point adds 1 to the objective variable.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(CharacterStatus))]
public class BFGTransport : MonoBehaviour{

	public Transform[] rallyPoints;
	
	public Transform[] wheels;
	public float rotateSpeed;
	
	public string objectiveVariableKey = "BFGTArrived";
	public ParticleEmitter smokeEmitter;
	public AudioClip ambientAudioClip;
	private int currentRallyPoint;
	private bool journeyStarted;
	private float updateRPTimer;
	/// <summary>
	/// Deadline for reaching the next point; reset to now + 90 s on each advance and every frame
	/// while downed, so repair time never counts as being stuck.
	/// </summary>
	private float stuckTimer;
	private bool preparingToUpdate;
	private CharacterStatus status;
	private bool walking;
	private bool repairing;

	public void Awake(){
		StartCoroutine(AwakeRoutine());
	}

	public IEnumerator AwakeRoutine(){
		status = GetComponent(typeof(CharacterStatus)) as CharacterStatus;
		smokeEmitter.emit = false;
		yield return null;
		//Apply the character's passive skills.
		(GetComponent(typeof(CharacterSkill)) as CharacterSkill).ApplyPassiveSkill(5);
	}
	
	public void Update(){
		if (walking){
			foreach (Transform wheel in wheels){
				if (!wheel){
					continue;
				}
				// Spins about local X at rotateSpeed degrees per second, e.g. 180 at a 0.02 s
				// frame turns 3.6 degrees; this runs on clients too, driven by CharAnimStart.
				Quaternion quat = Quaternion.AngleAxis(rotateSpeed * Time.deltaTime, Vector3.right);
				wheel.localRotation = wheel.localRotation * quat;
			}
		}
		// Clients stop here, so route control, repair and RPC sending happen only on the server or
		// offline.
		if (Network.isClient){
			return;
		}
		//Control rally points.
		if (journeyStarted && currentRallyPoint < rallyPoints.Length){
			//Start the wait timer once we're close enough.
			if (!preparingToUpdate)
				if (((transform.position - rallyPoints[currentRallyPoint].position).sqrMagnitude < 5 * 5)){
					// Comparing squared distance against 25 is a 5-unit radius without a square
					// root.
					updateRPTimer = Time.time + 3.0f;
					preparingToUpdate = true;
				}
			//If we've waited long enough, update the next rally point.
			if (preparingToUpdate && Time.time > updateRPTimer){
				NextRallyPoint();
				preparingToUpdate = false;
			}
			//If our timer runs out, get unstuck.
			if (Time.time > stuckTimer){
				GetUnstuck();
			}
		}
		if (status.isDowned()){
			//Heal.
			status.health = status.health + 20 * Time.deltaTime;
			stuckTimer = Time.time + 90;
			// Once health reaches 90% of max, ChangeVital is started with these arguments every
			// frame the unit is still downed.
			if (!(status.health < (0.9f * status.maxHealth)))
				StartCoroutine(status.ChangeVital(5, 10000f, gameObject, 1.0f, transform.position, transform.position, 0));
			if (!repairing){
				repairing = true;
				if(EnemyAI.globalAgroTarget == gameObject)
					EnemyAI.globalAgroTarget = null;
				networkView.RPC("EmitSmoke", RPCMode.All, true);
			}
		}
		else if (repairing){
			//Go back to following the route.
			if (currentRallyPoint < rallyPoints.Length)
				status.CommandMoveTarget(rallyPoints[currentRallyPoint].position);
			repairing = false;
			if(EnemyAI.globalAgroTarget == null)
				EnemyAI.globalAgroTarget = gameObject;
			networkView.RPC("EmitSmoke", RPCMode.All, false);
		}
	}
	
	/// <summary>
	/// Advances the index and skips null entries by recursing, so a run of missing points is passed
	/// over in one call; running off the end calls JourneyComplete.
	/// </summary>
	public void NextRallyPoint(){
		currentRallyPoint++;
		if (currentRallyPoint >= rallyPoints.Length){
			//If we reached the end of the array, do journeycomplete.
			JourneyComplete();
		}
		else if (rallyPoints[currentRallyPoint]){
			stuckTimer = Time.time + 90;
			//If this rally point exists, go to it.
			status.CommandMoveTarget(rallyPoints[currentRallyPoint].position);
		}
		else{
			NextRallyPoint();
		}
	}
	
	//In case it gets stuck.
	public void GetUnstuck(){
		if (currentRallyPoint < rallyPoints.Length){
			if (rallyPoints[currentRallyPoint]){
				// Teleports onto the point it failed to reach, then advances as if it had arrived.
				transform.position = rallyPoints[currentRallyPoint].position;
				NextRallyPoint();
			}
		}
	}
	
	//Upload the rally points from the level generator.
	public void UploadRallyPoints(Transform[] points){
		rallyPoints = points;
	}
	
	//Start recursive movement between rally points.
	public void StartJourney(){
		journeyStarted = true;
		// Steps the index back one so NextRallyPoint lands on the current index, index 0 on the
		// first call; UploadRallyPoints must run first, and an empty array completes the journey
		// at once.
		currentRallyPoint--;
		NextRallyPoint();
		networkView.RPC("StartJourneyRPC", RPCMode.All);
	}
	
	[RPC]
	public void StartJourneyRPC(){
		StartCoroutine(LevelManager.levelManager.CreateAmbientSounds(
			new Transform[]{transform}, ambientAudioClip, "Labs_BFGTAmbience", true, AudioRolloffMode.Linear, 20f, 50f, 1.0f));
	}
	
	public void JourneyComplete(){
		if(EnemyAI.globalAgroTarget == gameObject)
			EnemyAI.globalAgroTarget = null;
		Variables.variables.ModifyAdd(objectiveVariableKey, 1f);
	}
	
	public void CharAnimStart(CharacterState state){
		if (state == CharacterState.Walking)
			walking = true;
		else
			walking = false;
	}
	
	[RPC]
	public void EmitSmoke(bool isOn){
		smokeEmitter.emit = isOn;
	}

}
