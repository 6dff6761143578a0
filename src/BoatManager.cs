/*
 * Runs a transport-escort mission. On the host it waits for the level and power grid, spawns the
 * transport with the rally points, and after level start spawns a squadron, orders it toward the
 * first rally point and fires the effect repeatedly. A listener message naming missionString
 * starts a countdown that UpdateRoutine displays, and StartBFGTJourney then sets the transport
 * moving and makes the soldiers follow it. It also makes the transport the global enemy target and
 * sends an RPC that attaches the objective arrow. activeSoldiers is filled by SpawnSquadron and
 * read by both Start and StartBFGTJourney.
 */
using UnityEngine;
using System.Collections;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class BoatManager : GenericListener
{
	public string missionString;
	
	public GameObject soldierPrefab;
	public Transform soldierSpawn;	
	public int soldiersPerSquadron = 4;
	/// <summary>
	/// Indexed by soldier position in the squadron; any soldier whose index is past the end of this
	/// array gets no offset. With the default four soldiers and four entries, each soldier has its
	/// own slot.
	/// </summary>
	public Vector3[] squadronOffsets = new Vector3[] {
		new Vector3(2, 0, 0), 
		new Vector3(0, 0, -2), 
		new Vector3(-2, 0, 0), 
		new Vector3(0, 0, 2)
		};
	
	public GameObject transportPrefab;
	public Transform transportSpawn;
	
	public Transform [] rallyPoints;
	public int startJourneyDelay = 30;
	public TextMesh countdownTimerText;
	
	public EffectCreate zombieAttackCreateEffect;
	[HideInInspector] public GameObject objectiveArrow;
	
	/// <summary>
	/// Holds spawned soldier objects, which may since have been destroyed, so each entry is tested
	/// before use.
	/// </summary>
	private Array activeSoldiers = new Array();
	private GameObject bfgTransport;
	private float countdownTimer;
	
	public override IEnumerator Start ()
	{
		// The arrow is created hidden here and only shown and parented later by
		// AssignObjectiveArrow.
		GameObject arrowPrefab = (GameObject)Resources.Load("Utility/Arrows/MainObjectiveArrow");
		if (arrowPrefab)	
		{
			objectiveArrow = (GameObject)Instantiate(arrowPrefab, transform.position, transform.rotation);
			(objectiveArrow.GetComponent(typeof(ObjectiveArrow)) as ObjectiveArrow).TurnOff();
		}
		
		// Polls once per frame because the grid calls below need a loaded level and a ready grid.
		while(!LevelManager.levelManager || !LevelManager.levelManager.levelLoaded){
			yield return null;
		}
		
		while(!PowerGridManager.powerGridManager.gridReady){
			yield return null;
		}
		PowerGridManager.powerGridManager.SetSource(3,1);
		PowerGridManager.powerGridManager.SetSource(3,2);
		
		// Only the host spawns, since Network.Instantiate replicates the objects to clients.
		if (!Network.isClient){	
			// Spawned before level start, so the transport already exists when StartBFGTJourney
			// checks bfgTransport.
			SpawnBFGTransport(transportSpawn.position);
			
			while(!LevelManager.levelManager.levelStarted){
				yield return null;
			}		
			
			// The squadron is only spawned and ordered when rallyPoints[0] exists to be read
			// below.
			if(rallyPoints.Length >= 1)
			{
				SpawnSquadron(soldierSpawn.position);
				
				yield return new WaitForSeconds(5);
				
				if(zombieAttackCreateEffect)
					zombieAttackCreateEffect.Activate();
				yield return new WaitForSeconds(2);

				// Each target is the first rally point plus the soldier's offset: a rally point at
				// (10,0,10) sends soldier 1 to (10,0,8).
				for(int i=0;i<activeSoldiers.length;i++)
				{
					GameObject go = (GameObject)activeSoldiers[i];
					
					if (go)
					{
						Vector3 soldierMove;
						
						if(squadronOffsets.Length > i)
							soldierMove = rallyPoints[0].position + squadronOffsets[i];
						else 
							soldierMove = rallyPoints[0].position;
				
						if (go.GetComponent(typeof(CharacterStatus)))
							(go.GetComponent(typeof(CharacterStatus)) as CharacterStatus).CommandAttackGround(soldierMove);
						
						if (go.GetComponent(typeof(CharacterSkill)))
							(go.GetComponent(typeof(CharacterSkill)) as CharacterSkill).AIExecuteSkill(SkillSet.D, go.transform.position, go);	
					}
				}
			}
			
			// Runs whether or not a squadron was spawned: eight more activations, two seconds
			// apart.
			if(zombieAttackCreateEffect)
				zombieAttackCreateEffect.Activate();
			yield return new WaitForSeconds(2);

			if(zombieAttackCreateEffect)
				zombieAttackCreateEffect.Activate();
			yield return new WaitForSeconds(2);

			if(zombieAttackCreateEffect)
				zombieAttackCreateEffect.Activate();
			yield return new WaitForSeconds(2);

			if(zombieAttackCreateEffect)
				zombieAttackCreateEffect.Activate();
			yield return new WaitForSeconds(2);

			if(zombieAttackCreateEffect)
				zombieAttackCreateEffect.Activate();
			yield return new WaitForSeconds(2);

			if(zombieAttackCreateEffect)
				zombieAttackCreateEffect.Activate();
			yield return new WaitForSeconds(2);

			if(zombieAttackCreateEffect)
				zombieAttackCreateEffect.Activate();
			yield return new WaitForSeconds(2);

			if(zombieAttackCreateEffect)
				zombieAttackCreateEffect.Activate();
			yield return new WaitForSeconds(2);
		}
	}
	
	public override void UpdateRoutine()
	{
		// countdownTimer is an absolute time; set at 100 with a delay of 30 it is 130, and at
		// 112.7 the cast truncates 17.3 to 17. Before any trigger it is 0, so the text is cleared.
		if (countdownTimer > Time.time)
		{
			int secondsLeft = (int)(countdownTimer - Time.time);
			countdownTimerText.text = string.Empty + secondsLeft;
		}
		else 
			countdownTimerText.text = string.Empty;
	}
	
	public override void CheckArgsRoutine (Array info)
	{
		// The first argument must be the mission name string; only a match with missionString runs
		// the action.
		if (!(info[0] is string))
			Debug.Log("incorrect arguments for mission listener");
		else 
		{
			string missionName = (string)info[0];
			
			if (missionName == missionString)
				ActionRoutine(info);
		}
	}
	
	public override void ActionRoutine (Array info)
	{
		// Uses the same delay the coroutine waits, so the display reaches zero as the journey
		// starts.
		countdownTimer = Time.time + startJourneyDelay;
		StartCoroutine(StartBFGTJourney());
	}	

	
	public virtual void SpawnSquadron (Vector3 location)
	{
		for (int i = 0; i < soldiersPerSquadron; i++)
		{
			// if soldier index is less than squadron offsets, use that index for offset position, else use default value
			Vector3 offsetPos;
			
			if (squadronOffsets.Length > i)
				offsetPos = location + squadronOffsets[i];
			else	offsetPos = location;
			
			GameObject soldier = (GameObject)Network.Instantiate(soldierPrefab, offsetPos, Quaternion.identity, 0);			
			activeSoldiers.Add(soldier);
		}
	}
	
	public virtual void SpawnBFGTransport (Vector3 location)
	{
		// The transport receives the whole rallyPoints array.
		bfgTransport = (GameObject)Network.Instantiate(transportPrefab, location, Quaternion.identity, 0);
		if (bfgTransport.GetComponent(typeof(BFGTransport)))
			(bfgTransport.GetComponent(typeof(BFGTransport)) as BFGTransport).UploadRallyPoints(rallyPoints);
	}
	
	public virtual IEnumerator StartBFGTJourney ()
	{
		// If the transport or its component is missing, or this is a client, the coroutine ends at
		// once without waiting.
		if (bfgTransport && bfgTransport.GetComponent(typeof(BFGTransport)) && !Network.isClient)
		{
			yield return new WaitForSeconds(startJourneyDelay);
			(bfgTransport.GetComponent(typeof(BFGTransport)) as BFGTransport).StartJourney();
			
			for(int i=0; i<activeSoldiers.length; i++)
			{
				GameObject go = (GameObject)activeSoldiers[i];
				// The offset is doubled for the formation, so (2,0,0) becomes (4,0,0) relative to
				// the transport.
				Vector3 offset = squadronOffsets.Length > i ? squadronOffsets[i] : Vector3.zero;
				
				if(go && go.GetComponent(typeof(SoldierAI)))
					(go.GetComponent(typeof(SoldierAI)) as SoldierAI).StartFollowingBuddy(bfgTransport, SoldierAIMode.FollowFormation, 5, 2*offset);
			}
			
			EnemyAI.globalAgroTarget = bfgTransport;
			// Buffered, so peers that connect later also run the arrow assignment.
			networkView.RPC("AssignObjectiveArrow", RPCMode.AllBuffered, bfgTransport.networkView.viewID);
		}
	}
	
	[RPC]
	public virtual void AssignObjectiveArrow (NetworkViewID nvid)
	{
		// If the view is not found on this peer, nothing changes; otherwise the transport is
		// activated and the arrow sits one unit above it.
		NetworkView nView = NetworkView.Find(nvid);
		if (nView != null)
		{
			nView.gameObject.SetActive(true);
			objectiveArrow.SetActive(true);
			objectiveArrow.transform.parent = nView.transform;
			objectiveArrow.transform.localPosition = Vector3.up;
		}
	}
		
}
