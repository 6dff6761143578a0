/*
 * Runs a reactor objective with several levels: a player standing near it spends energy to build
 * charge, and each finished level changes lights, doors, pathing, spawns and a stat on every peer.
 * The reactor moves through idle (0), charging (1) and cooldown (2); the server picks each change
 * in Update and sends it by RPC, while clients only run the handlers and the local drain and
 * charge gain. Start waits for the level to begin before setting up the arrow and sounds, and
 * OnPlayerConnected pushes the current state to all peers.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
public class PowerPlantManager : MonoBehaviour {
	
	public GameObject chargingParticles;
	public GameObject progressText;
	/// <summary>
	/// Per-level charge targets, indexed by reactorLevel; the target in use adds 20 per difficulty
	/// step, e.g. level 0 at difficulty value 2 needs 30 + 40 = 70.
	/// </summary>
	public int[] totalCharge = new int[] {30, 60, 90};
	public float energyDrainRate = 1;
	public float energyGainRate = 3;
	public float cooldownTime = 10;
	public EffectCreate[] zombieSpawnEffect;
	public EffectCreate civSpawnEffect;
	public EffectCreate civPersistentCreate;
	public Light directionalLight;
	public GameObject[] lightObjects;
	public GameObject[] doors;
	public AstarManager graphUpdater;
	public Collider pathingBlocker;
	public Transform[] ambientSoundLocations;
	public AudioClip ambientAudioClip;
	
	private GameObject objectiveArrow;
	private float currentCharge;
	private int reactorLevel = 0;
	private GameObject charger = null;
	private float cooldownTimer = 0;
	private int _difficulty;	// local copy from levelmanager so it's immediately set at start
	
	// State
	private int reactorState;
	
	public IEnumerator Start () {
		// Called directly, not by RPC, so every peer, clients included, starts idle with zero
		// charge and the charging particles hidden.
		BeginIdleRPC(0);
		if (Network.isClient)
			yield break;
		
		// allow players time to start and connect, then create objective arrow
		pathingBlocker.enabled = false;
		while ( !LevelManager.levelManager || !LevelManager.levelManager.levelStarted )
			yield return null;
		
		_difficulty = (int)LevelManager.levelManager.difficulty;
		pathingBlocker.enabled = true;
	
		GameObject arrowPrefab = (GameObject)Resources.Load("Utility/Arrows/MainObjectiveArrow");
		if (arrowPrefab) {
			objectiveArrow = (GameObject)Instantiate(arrowPrefab, transform.position + 2 * Vector3.up, Quaternion.identity);
			StartCoroutine( ((ObjectiveArrow)objectiveArrow.GetComponent(typeof(ObjectiveArrow))).InitializeOn());
		}
		
		// Create ambient sounds
		StartCoroutine( LevelManager.levelManager.CreateAmbientSounds(ambientSoundLocations, ambientAudioClip,
			"City_PowerPlantAmbience", false, AudioRolloffMode.Linear, 60f, 80f, 1f) );
	}
	
	// Update is called once per frame
	public void Update () {
		int difficulty = (int)LevelManager.levelManager.difficulty;
		// Only idle and charging show progress; cooldown skips it, which is also the state kept
		// after the last level, when reactorLevel is past the end of totalCharge.
		if (reactorState < 2 && progressText && progressText.GetComponent(typeof(TextMesh)))
			((TextMesh)progressText.GetComponent(typeof(TextMesh))).text = Mathf.Round(currentCharge) + " / " + (totalCharge[reactorLevel] + 20 * difficulty);
		
		if (reactorState == 0) {	// idle mode
			if (Network.isClient)	// don't let idle do anything on client if idling
				return;
			if (reactorLevel >= totalCharge.Length)
				BeginCooldown();
			if (LevelManager.levelManager.playerList != null && LevelManager.levelManager.playerList.length > 0) {
				foreach (PlayerInfo playerInfo in LevelManager.levelManager.playerList) {
					if (!playerInfo.avatar || !playerInfo.avatar.networkView)
						continue;
					// 36 is 6 squared, so a player within 6 units starts charging; the break takes
					// only the first match, and the server's currentCharge is sent so all peers
					// begin from the same value.
					if ((transform.position - playerInfo.avatar.transform.position).sqrMagnitude < 36f) {
						networkView.RPC("BeginCharging", RPCMode.All, playerInfo.avatar.networkView.viewID, currentCharge);
						break;
					}
				}
			}
		}
		else if (reactorState == 1) {	// charging mode
			if ( charger) {
				CharacterStatus status = (CharacterStatus)charger.GetComponent(typeof(CharacterStatus));
				// Each peer drains and gains locally, scaled by frame time, while the charger has
				// more than 10 energy; with the defaults one second costs 1 energy and adds 3
				// charge.
				if (status && status.energy > 10) {
					StartCoroutine( status.ChangeVital(3, -energyDrainRate * Time.deltaTime, null, 0, charger.transform.position, charger.transform.position, 0));
					currentCharge += energyGainRate * Time.deltaTime;
				}
			}
			
			if (Network.isClient)
				return;

			if (reactorLevel >= totalCharge.Length)
				BeginCooldown();

			
			// Losing the charger or leaving the 6-unit range goes back to idle with the server's
			// charge passed along, so progress is kept; reaching the target finishes the level.
			if ( !charger || (charger.transform.position - transform.position).sqrMagnitude >= 36f)
				BeginIdle();
			else if (currentCharge >= totalCharge[reactorLevel] + 20 * difficulty)
				BeginCooldown();
		}
		else if (reactorState == 2) {	// cooldown mode
			if (Network.isClient)	// don't let cooldown do anything on client
				return;
			if (reactorLevel >= totalCharge.Length)
				return;
			// Charging opens again cooldownTime seconds after the level was finished.
			if (Time.time - cooldownTimer > cooldownTime)
				BeginIdle();
		}
	}
	
	[RPC]
	public void BeginCharging (NetworkViewID id, float charge) {
		currentCharge = charge;
		charger = NetworkView.Find(id).gameObject;
		chargingParticles.active = true;
		progressText.active = true;
		reactorState = 1;
	}
	
	public void BeginCooldown() {
		// Buffered, so players who join later also replay each finished level's lights, doors and
		// level count.
		networkView.RPC("BeginCooldownRPC", RPCMode.AllBuffered);
	}
	
	[RPC]
	public void BeginCooldownRPC() {
		currentCharge = 0;
		charger = null;
		chargingParticles.active = false;
		progressText.active = false;
		
		// The light object lit is indexed before reactorLevel is raised, so it matches the level
		// just finished; the directional light gains 0.2 intensity per level.
		MasterAudio.PlaySound3DAtVector3 ("Level_Effects", transform.position, 1f, null, 0, "City_PowerPlantJumpStart");
		if (lightObjects != null && lightObjects.Length > reactorLevel)
			lightObjects[reactorLevel].BroadcastMessage("SetScenery", true, SendMessageOptions.DontRequireReceiver);
		if (directionalLight)
			directionalLight.intensity += 0.2f;
		reactorLevel++;
		cooldownTimer = Time.time;
		reactorState = 2;
		// Only the first finished level opens the doors and removes the blocker; the server then
		// rescans the pathing graph.
		if (reactorLevel == 1 && doors.Length > 0) {
			foreach (GameObject door in doors)
				door.BroadcastMessage("SetScenery", true, SendMessageOptions.DontRequireReceiver);
			pathingBlocker.enabled = false;
			if (Network.isServer && graphUpdater)
				graphUpdater.RescanGraph(2);
		}
		
		if (objectiveArrow && objectiveArrow.GetComponent(typeof(ObjectiveArrow)))
			((ObjectiveArrow)objectiveArrow.GetComponent(typeof(ObjectiveArrow))).TurnOff();
		
		// On the first level, Easy activates only the third zombie spawn effect, and the civilian
		// effect is activated a second time.
		if (Network.isServer) {	// Only update the variable on the server
			if (reactorLevel == 1) {
				if (LevelManager.levelManager.difficulty == Difficulty.Easy) {
					// On easy, only woman area spawns, check just in case there are no spawn effects
					if (zombieSpawnEffect.Length > 2 && zombieSpawnEffect[2].GetComponent(typeof(EffectCreate)))
						((EffectCreate)zombieSpawnEffect[2].GetComponent(typeof(EffectCreate))).Activate();				
				}
				else {
					// Spawn all zombie spawns
					foreach (EffectCreate zombieEffect in zombieSpawnEffect) {
						if (zombieEffect && zombieEffect.GetComponent(typeof(EffectCreate)))
							((EffectCreate)zombieEffect.GetComponent(typeof(EffectCreate))).Activate();
					}
				}
			}
			if (civSpawnEffect && civSpawnEffect.GetComponent(typeof(EffectCreate))) {
				// on first level, civ is person at desk, requires more interaction
				((EffectCreate)civSpawnEffect.GetComponent(typeof(EffectCreate))).Activate();
				if (reactorLevel == 1)
					((EffectCreate)civSpawnEffect.GetComponent(typeof(EffectCreate))).Activate();
			}
			if (civPersistentCreate && civPersistentCreate.GetComponent(typeof(EffectCreate)))
				((EffectCreate)civPersistentCreate.GetComponent(typeof(EffectCreate))).Activate();
			
			// Update the stats (waypoints are already stored in each manager)
			Variables.variables.ModifyAdd("PowerPlantLevel", 1);
		}
	}
	
	public void BeginIdle() {
		// Sends the server's charge so clients resume from the same value.
		networkView.RPC("BeginIdleRPC", RPCMode.All, currentCharge);
	}
	
	[RPC]
	public void BeginIdleRPC(float charge) {
		currentCharge = charge;
		charger = null;
		chargingParticles.active = false;
		progressText.active = true;
		reactorState = 0;
	}
	
	public void OnPlayerConnected(NetworkPlayer _player)	// Sync Params, or making sure player connects is set
	{
		// The timer is sent as an offset because Time.time differs on each machine; SyncParams
		// adds its own Time.time back.
		networkView.RPC("SyncParams", RPCMode.All, currentCharge, cooldownTimer - Time.time, reactorState, reactorLevel);
	}
	
	[RPC]
	public void SyncParams(float charge, float timerOffset, int state, int level) {
		currentCharge = charge;
		cooldownTimer = timerOffset + Time.time;
		reactorState = state;
		reactorLevel = level;
	}
}
