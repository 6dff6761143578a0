/*
 * Drives a rescuable civilian. On the server, UpdateRoutine advances civFSM on a timer. Once a
 * player-controlled character comes within 5 units, the civilian leaves Hiding and follows them.
 * Within 15 units of a CivilianDestination it walks there, and within 4 units it unlocks its
 * SwitchTrigger and waits until SetSwitch hands it to a new buddy. StopHiding and OnLandingPadRPC
 * run on every peer to sync the visuals. Separately, a carried explosive brought within 3 units
 * arms the civilian, after which a double click asks the server to set its health to -10.
 */
using System.Collections;
using UnityEngine;

// Uses the following BuffID values: 
// BuffID.CivilianLightUp
// BuffID.CivilianDetonationBuff

///////////////////////////////////
// Requires a CapsuleCollider
// Requires a Switch Trigger
// Requires a CharacterStatus
[RequireComponent (typeof(CapsuleCollider))]
[RequireComponent (typeof(SwitchTrigger))]
[RequireComponent (typeof(CharacterStatus))]
public class CivilianAI : GenericListener
{
	// Holding out for a hero
	
	public GameObject hidingSpot;
	/// <summary>
	/// Lowered by 1 unit in Start when a hidingSpot exists and raised by 1 in StopHiding, so the
	/// model ends at its authored height.
	/// </summary>
	public GameObject civilianFBX;
	
	public EffectClass rescueEffect;
	
	public GameObject speechBubble;
	public string heyCall = "CivilianHeyChick";
	
	public Texture foundMMI;
	/// <summary>
	/// When non-empty, the server adds 1 to this variable each time StopHiding runs.
	/// </summary>
	public string foundVariable;
	
	public bool tauntAtLandingPad = false;

	/// <summary>
	/// While visible, the first status.level entries are switched on. Nothing shown switches them
	/// off.
	/// </summary>
	public GameObject[] levelObjects;

	private CharacterStatus status;
	private float searchTimer = 0.0f;	
	/// <summary>
	/// Advanced only on the server, since clients return before the state switch.
	/// </summary>
	private CivilianAIFSM civFSM = CivilianAIFSM.Hiding;
	
	/// <summary>
	/// Makes the buffered StopHiding RPC go out once, even if the civilian drops back to Hiding and
	/// is found again.
	/// </summary>
	private bool alreadyFound = false;
	private bool hiding = true;
	private bool finalWalk = false;
	
	private GameObject buddy;
	/// <summary>
	/// Filled in Start on the server only, so it stays null on clients.
	/// </summary>
	private GameObject[] destination;
	private SwitchTrigger switchTrigger;
	
	private AnimationClip tempAnimClip;
	private float tempAnimSpeed;
	
	///////////////
	// PRM (Place your ordinance here, soldier!)
	// Glowing suit stuff
	public string explosiveTooltipKey = "ITEM_PLASTICEXPLOSIVE";
	public string ghillieTooltipKey = "ITEM_GHILLIESUIT";
	public bool lightUpGhillieSuit;
	/// <summary>
	/// Set once an explosive is attached. RequestExplode needs it, and it makes CheckArgsRoutine
	/// ignore later hits.
	/// </summary>
	private bool readyToDie = false;
	
	/// <summary>
	/// Holds the first click's time plus 1s, which OnMouseOver uses to detect a double click.
	/// </summary>
	private float clickTimer = 0;
	
	public virtual void Awake()
	{
		status = GetComponent<CharacterStatus>();
	}
	
	public virtual void Start () 
	{
		// Paired with the +1 in StopHiding, which is skipped when there is no hidingSpot, so both
		// offsets apply only together.
		if(civilianFBX && hidingSpot)
		{
			Vector3 fbxPos = civilianFBX.transform.localPosition;
			fbxPos.y = fbxPos.y - 1;
			civilianFBX.transform.localPosition = fbxPos;
		}
		
		if(speechBubble)
			speechBubble.active = false;
		
		// Clients can't do anything!
		if (Network.isClient) return;
		
		// Stays invulnerable until StopHiding clears it.
		status.invulnerable = true;
		destination = GameObject.FindGameObjectsWithTag("CivilianDestination");
		// The random 0–1s offset staggers the first search across civilians.
		searchTimer = Time.time + Random.Range(0.0f, 1f);
		
		if(hidingSpot)
		{
			// Every collider under the hiding spot moves to the PhysicsEyeCandy layer before the
			// spot is launched.
			Component[] colliders = hidingSpot.GetComponentsInChildren(typeof(Collider));
			foreach (Component col in colliders)
			{
				col.gameObject.layer = LayerMask.NameToLayer("PhysicsEyeCandy");
			}
		}
		
		switchTrigger = GetComponent<SwitchTrigger>();
		
		// Locked until the civilian reaches a landing pad, so SetSwitch cannot fire earlier.
		switchTrigger.LockSwitch(true);
	}
	
	public override void UpdateRoutine ()
	{
		// Runs on every peer, before the client early-out.
		if(status.isVisible)
		{
			for (int i = 0; i < levelObjects.Length; i ++)
				{
					// For example, level 2 activates indices 0 and 1.
					if(i < status.level)
						levelObjects[i].active = true;
				}
		}
		
		if (Network.isClient) return;
		
		if (Time.time < searchTimer) return;		// Amortized over 1s
		
		// Later passes come 1.5s apart, and the first pass after reaching a pad waits 4s.
		searchTimer = Time.time + 1.5f;
		switch (civFSM)
		{
			case CivilianAIFSM.Hiding:
				Collider[] objects = null;
				objects = Physics.OverlapSphere(transform.position, 5,   1 << (LayerMask.NameToLayer ("PlayersTeam1") & 31));
				for (int m = 0; m < objects.Length; m ++)
				{
					// Only colliders with CharacterInput count, and the first one found becomes
					// the buddy.
					if(objects[m].gameObject.GetComponent<CharacterInput>())
					{
						civFSM = CivilianAIFSM.Following;
						
						if(!alreadyFound)
						{
							alreadyFound = true;
							networkView.RPC("StopHiding", RPCMode.AllBuffered);
						}
						buddy = objects[m].gameObject;		// Automatically save the grabbed object for follow mode
						// Make him follow the person that talked to him
						if(buddy.GetComponent<CharacterStatus>())
							status.CommandFollowAtADistance(buddy, -3.0f);
						break;
					}
				}
				break;
			case CivilianAIFSM.Following:
				// No buddy or buddy is dead?
				if(!buddy || (buddy.GetComponent<CharacterStatus>() && buddy.GetComponent<CharacterStatus>().isDowned()))
				{
					status.CommandHoldPosition();
					civFSM = CivilianAIFSM.Hiding;
				}
				else if(destination != null && destination.Length > 0)
				{
					for(int d = 0; d < destination.Length; d ++)
					{
						// A distance under 15 units (squared 225) triggers the approach. There is
						// no break, so if several destinations qualify, the last one in the array
						// is the move target.
						if((destination[d].transform.position - transform.position).sqrMagnitude < 15.0f * 15.0f)
						{
							status.CommandMoveTarget(destination[d].transform.position);
							civFSM = CivilianAIFSM.ApproachLandingPad;
						}
					}
				}
				break;
			
			case CivilianAIFSM.ApproachLandingPad:
				if(destination != null && destination.Length > 0)
				{
					for(int k = 0; k < destination.Length; k ++)
					{
						// A distance under 4 units (squared 16) counts as arriving on the pad.
						if((destination[k].transform.position - transform.position).sqrMagnitude < 4.0f * 4.0f)
						{
							civFSM = CivilianAIFSM.OnLandingPad;
							
							// Unlocking lets the switch reach SetSwitch, and the 4s delay
							// postpones the next state check.
							switchTrigger.LockSwitch(false);
							searchTimer = Time.time + 4.0f;
							
							if(tauntAtLandingPad)
								status.CommandTaunt();
							
							networkView.RPC("OnLandingPadRPC", RPCMode.All);
						}
					}
				}
				break;
			
			// Leaves this state only through SetSwitch on the server.
			case CivilianAIFSM.OnLandingPad:
				// Wait another trigger
				break;
			
			case CivilianAIFSM.LeaveLandingPad:
				if(!buddy)
				{
					status.CommandHoldPosition();
					civFSM = CivilianAIFSM.Hiding;
				}
				else if(destination != null && destination.Length > 0)
				{
					bool stop = false;
					for(int o = 0; o < destination.Length; o ++)
					{
						// Following resumes only once the civilian is more than 20 units from
						// every destination. Because 20 exceeds Following's 15-unit check, it does
						// not turn straight back to a pad.
						if((destination[o].transform.position - transform.position).sqrMagnitude < 20.0f * 20.0f)
						{
							stop = true;
						}
					}
					
					if(!stop && buddy)
						civFSM = CivilianAIFSM.Following;
				}
				break;
			default:
				status.CommandHoldPosition();
				civFSM = CivilianAIFSM.Hiding;
				break;
		}
	}
	
	[RPC]
	public virtual void StopHiding()
	{
		// The RPC runs on every peer, so only the server increments the count, which keeps it to
		// one per find.
		if(foundVariable.Length > 0)
		{
			if(Network.isServer)
				Variables.variables.ModifyAdd(foundVariable, 1f);
		}
		
		GetComponent<MinimapIcon>().UpdateIcon(foundMMI);
		MasterAudio.PlaySound3DAtVector3 ("Level_Effects", this.transform.position, 1f, null, 0f, heyCall);
		status.invulnerable = false;
		
		// An existing Rigidbody means the spot was already launched.
		if(!hidingSpot || hidingSpot.GetComponent<Rigidbody>())
			return;
		
		
		if(civilianFBX)
		{
			Vector3 fbxPos = civilianFBX.transform.localPosition;
			fbxPos.y = fbxPos.y + 1.0f;
			civilianFBX.transform.localPosition = fbxPos;
		}
		// make hide the apple fly
		hidingSpot.AddComponent<Rigidbody>();
		if(hidingSpot.rigidbody)
		{
			hidingSpot.rigidbody.mass = 0.1f;
			hidingSpot.rigidbody.angularDrag = 0.05f;
			hidingSpot.rigidbody.useGravity = true;
			hidingSpot.rigidbody.isKinematic = false;
			// Pushes the freed spot upward and along -Z at a slightly random x.
			hidingSpot.rigidbody.AddForceAtPosition(new Vector3(0,1,-1),
				new Vector3(Random.Range(-0.1f, 0.1f), -0.5f, 0));
			
			// Unparented so the spot no longer moves with the civilian.
			hidingSpot.transform.parent = null;
			
			if(hidingSpot.GetComponent<TimedSelfDestruct>())
			{
				hidingSpot.GetComponent<TimedSelfDestruct>().DestroyObject();
			}
		}
	}
	
	public virtual void RescueEffect()
	{
		if(!rescueEffect)
			return;
		
		Vector3 tempPos = transform.position;
		// The effect plays at the civilian's x and z, on the plane y = 0.
		tempPos.y = 0;	// water level
		
		StartCoroutine(rescueEffect.Activate(tempPos, null, null, 0));
	}
	
	[RPC]
	public virtual void OnLandingPadRPC()
	{
		if(speechBubble)
		{
			speechBubble.active = true;
			Quaternion bubbleRot = speechBubble.transform.rotation;
			// Zeroes the bubble's yaw while keeping its x and z angles.
			bubbleRot.eulerAngles = new Vector3(bubbleRot.eulerAngles.x, 0, bubbleRot.eulerAngles.z);
			speechBubble.transform.rotation = bubbleRot;
		}
	}
	
    public virtual void SetSwitch(StateTrigger trig)
    {
    	if(speechBubble)
			speechBubble.active = false;
		
		// Only the server acts, and only when the triggering object has a CharacterStatus. That
		// object becomes the new buddy.
		if(Network.isServer && trig.@object && trig.@object.GetComponent<CharacterStatus>() )
		{
			buddy = trig.@object;
			
			// Update civilianFSM
			civFSM = CivilianAIFSM.LeaveLandingPad;
			
			// Relocked so further triggers are ignored until the next pad arrival.
			switchTrigger.LockSwitch(true);
			
			status.CommandFollowAtADistance(buddy, -3.0f);
		}
    }
    
    ////////////////////////
	// Explosive placing stuffs
	public virtual void OnMouseOver()
	{
		if(Input.GetKeyUp (KeyCode.Mouse0))
		{
			// The first click sets clickTimer to now + 1. Any click while Time.time ≤ clickTimer +
			// 1 requests the explosion, so a click at t=10 followed by one at t=11.5 counts as a
			// double click (11.5 ≤ 12).
			if(Time.time > clickTimer + 1.0f)
			{
				clickTimer = Time.time + 1.0f;
			}
			else
			{
				if(Network.isServer)
				{
					RequestExplode(Network.player);
				}
				else
				{
					networkView.RPC("RequestExplode", RPCMode.Server, Network.player);
				}
			}
		}
	}
	
	[RPC]
	public virtual void RequestExplode(NetworkPlayer player)
	{
		// Checked before the client test, so clients reject requests too. The only effect is
		// health -10 on the server.
		if(!readyToDie)	return;
		
		if (Network.isClient) return;
		
		status.health = -10;
	}
	
	///////////////////////////
	// This is used for listening for when an item hit them and them also
	// to check if placing the proper item
	// NOTE: this can also be used for other details later along the line
	public override void CheckArgsRoutine(UnityScript.Lang.Array info)
	{
		if(readyToDie)
			return;
		
		// Expects [attacker GameObject, Item, hit position Vector3].
		if(info.length < 3)
			return;
		
		// [Object attacker, Item attackerItem, Vector3 hitPos]
		if (info[1] is Item && info[2] is Vector3 && info[0] is GameObject)
		{
			Item atkItem = null;
			
			if((Item)info[1])
				atkItem = info[1] as Item;
			Vector3 hitPos = (Vector3)info[2];
			GameObject attacker =  info[0] as GameObject;
			
			if(atkItem.tooltipKey == explosiveTooltipKey)
			{
				// The attacker must be within 3 units (squared 9).
				if((transform.position - attacker.transform.position).sqrMagnitude < (3.0f * 3.0f))
				{
					// destroy the Item
					if(!atkItem.beingCarried)
						return;
					
					atkItem.beingCarried = false;
					Network.Destroy(atkItem.gameObject);
					
					Buff suicide = new Buff();
					suicide.buffID = BuffID.CivilianDetonationBuff;
					suicide.endTime = Time.time + 1000;
					suicide.level = 0;
					
					status.AddBuff(suicide);
					
					// Change his death prefab
					status.deathPrefab = Resources.Load("EffectPrefabs/Particles/BloodExplosion") as GameObject;
									
					// After arming, the civilian walks 10% slower and its capsule grows by 1 in
					// both radius and height.
					GetComponent<CharacterMover>().walkSpeed *= 0.9f;
					GetComponent<CapsuleCollider>().radius += 1.0f;
					GetComponent<CapsuleCollider>().height += 1.0f;
					
					readyToDie = true;
				}
			}
			
			// Checked whether or not the explosive branch ran.
			if(atkItem.tooltipKey == ghillieTooltipKey)
			{
				if(lightUpGhillieSuit)
					StartCoroutine(WeedRoutine());
			}
		}
		else
		{
			Debug.Log("incorrect arguments for use item message");
		}
	}
	
	public virtual IEnumerator WeedRoutine()
	{
		// After 1s the routine continues only if the civilian is cloaked.
		yield return new WaitForSeconds(1);
		
		if(!status.cloaked)
		{
			yield break;
		}
		
		
		Buff lightUp = new Buff();
		lightUp.buffID = BuffID.CivilianLightUp;
		// The light-up buff lasts 60s.
		lightUp.endTime = Time.time + 60;
		lightUp.level = 0;
		
		status.AddBuff(lightUp);
		
		if(GetComponent<CharacterSkill>())
			GetComponent<CharacterSkill>().AIExecuteSkill(SkillSet.Q, this.transform.position, this.gameObject);
		
		StartCoroutine(SkillFollowUp());
	}
	
	public virtual IEnumerator SkillFollowUp()
	{
		// Re-issues movement after the skill. The Following and LeaveLandingPad branches set
		// civFSM to Hiding, so the next UpdateRoutine pass re-runs the 5-unit player search.
		switch (civFSM)
		{
			case CivilianAIFSM.Hiding:
				
				break;
			
			case CivilianAIFSM.ApproachLandingPad:
				if(destination != null && destination.Length > 0)
				{
					for(int d = 0; d < destination.Length; d ++)
					{
						if((destination[d].transform.position - transform.position).sqrMagnitude < 15.0f * 15.0f)
						{
							status.CommandMoveTarget(destination[d].transform.position);
							civFSM = CivilianAIFSM.ApproachLandingPad;
						}
					}
				}
				break;
			
			case CivilianAIFSM.OnLandingPad:
				// Wait another trigger
				break;
			
			case CivilianAIFSM.Following:
			case CivilianAIFSM.LeaveLandingPad:
				if(buddy)
				{
					status.CommandFollowAtADistance(buddy, -3.0f);
					civFSM = CivilianAIFSM.Hiding;
				}
				else
				{
					status.CommandHoldPosition();
					civFSM = CivilianAIFSM.Hiding;
				}
				break;
			default:
				status.CommandHoldPosition();
				civFSM = CivilianAIFSM.Hiding;
				break;
		}
		yield break;
	}
}

// To da choppa!
