using System.Collections;
using UnityEngine;

//////////////////////////////////////////////////////
// Important note: This is a Soldier specific AI that shouldn't be used for anything else
//		the ways he recieves commands and actually travels are similar to the bot system
//		however, this doesn't leave much room for customizing soldierAIMode
//
//	Requires CharacterMover
// Optionally requires NetworkView
//////////////////////////////////////////////////////

// modes of AI
/*
Used for specifying behaviors
soldierAIMode =
	FollowDefensive - close follow at 4m and attack back if attacked
	FollowAggressive - roam (if target exists) follow at 10m with 4 extra meters approach/evade and attack on sight
	FollowFormation - stand a certain offset (1m above to determine a point = multiply out the rotation) away from vector3
	GuardWhenPlayerNearby - guard position and attack on sight
	GuardWhenVisible - guard start level positions and don't attack until in screen
	JackingOff - Don't do anything really (reserved)
	
	*NOTE: if chaseDistance is lower than 3.0, then FollowAggressive gets weird stop/start switching
*/

[RequireComponent (typeof(CharacterStatus))]
public class SoldierAI : MonoBehaviour
{	
	/// <summary>
	/// Any value the switch below does not handle is treated as hold position, and the mode then
	/// becomes JackingOff.
	/// </summary>
	public SoldierAIMode soldierAIMode = SoldierAIMode.FollowDefensive;
	
	public float followDistance = 4;
	// For type FollowFormation, the guard will stand on a modifed vector3 position
	// NOTE: set the vector3 to be +Z infront facing
	public Vector3 formationOffset;
	
	// this is a self revive routine
	public bool selfRevive = false;
	public EffectClass selfReviveEffect;
	
	private float searchTimer = 0.0f;
	private bool following = false;
	
	private GameObject buddy;
	
	// Shortcuts
    private CharacterStatus status;
	
	public virtual void Start () 
	{
		// The status is cached before the client check, so it is set on every peer.
		status = GetComponent<CharacterStatus>();
		
		// Clients can't do anything!
		if (Network.isClient) return;
		
		// The first search waits a random 1 to 2 s, so soldiers spawned together do not all search
		// in the same frame.
		searchTimer = Time.time + Random.Range(1.0f, 2.0f);
	}
	
	/// <summary>
	/// This runs on the server only, and at most about once per second, because searchTimer is
	/// pushed forward by 1 s on each pass.
	/// </summary>
	public virtual void Update()
	{
		// Clients can't do anything!
		if (Network.isClient) return;
		
		// Amortized over 1s
		if (Time.time < searchTimer)
		 	return;
		
		// Self revive is optional
		if(selfRevive && status.isDowned())
		{
			// SelfReviveRoutine clears selfRevive at once, so later passes will not start it again
			// while he is still downed.
			StartCoroutine(SelfReviveRoutine());
		}
		// Basically Backup SoldierAI so this is amortized over 1s being he's usually always defending an objective
		searchTimer = Time.time + 1.0f;
		
		switch (soldierAIMode)
		{
			// ignore everything
			case SoldierAIMode.JackingOff:
				return;
			
			// follow you closely and go back & forth
			case SoldierAIMode.FollowDefensive:
				if(!following)
				{
					Collider[] objects = null;
					// The shift is masked to 0..31. If the layer name is unknown, NameToLayer
					// gives -1, and -1 & 31 = 31, so layer 31 is searched instead. The radius is a
					// fixed 5 m, whatever followDistance is.
					objects = Physics.OverlapSphere(transform.position, 5,   1 << (LayerMask.NameToLayer ("PlayersTeam1") & 31));
					for (int n = 0; n < objects.Length; n ++)
					{
						if(objects[n].gameObject.GetComponent<CharacterInput>())
						{
							// The first collider that has CharacterInput becomes the buddy.
							// following is set even when the buddy has no CharacterStatus to
							// follow.
							following = true;
							buddy = objects[n].gameObject;
							// Make him follow the person that talked to him
							if(buddy.GetComponent<CharacterStatus>())
								status.CommandFollowAtADistance(buddy, followDistance);
							break;
						}
					}
				}
				else
				{
					// No buddy is dead?
					if(!buddy)
					{
						// A destroyed buddy compares equal to null. He holds position, and the
						// next pass searches again.
						status.CommandHoldPosition();
						following = false;
					}
					else if(buddy.GetComponent<CharacterStatus>())
					{
						status.CommandFollowAtADistance(buddy, followDistance);
					}
				}
				break;

			// follow you closely and attack if a target
			// ONLY works with 3.1 Update routine!
			case SoldierAIMode.FollowAggressive:
				// no buddy so grab one
				if(!following)
				{
					Collider[] objects = null;
					objects = Physics.OverlapSphere(transform.position, 5,   1 << (LayerMask.NameToLayer ("PlayersTeam1") & 31));
					for (int n = 0; n < objects.Length; n ++)
					{
						if(objects[n].gameObject.GetComponent<CharacterInput>())
						{
							following = true;
							buddy = objects[n].gameObject;
							// Make him follow the person that talked to him
							if(buddy.GetComponent<CharacterStatus>())
								status.CommandFollowAtADistance(buddy, followDistance);
							break;
						}
					}
				}
				else
				{
					// No buddy
					if(!buddy)
					{
						status.CommandHoldPosition();
						following = false;
					}
					else
					{
						// Still don't have a EndChase target so close to him
						float chase_sqrDist = (buddy.transform.position - transform.position).sqrMagnitude;
						// With followDistance 4, he moves toward the buddy beyond 10 m and holds
						// inside 6 m. Between 6 and 10 m the last command stands. That band stops
						// the stop/start switching.
						float extended_chaseDistance = (2 * followDistance) + 2.0f;
						float evadeDistance = followDistance + 2.0f;
						// Chase targets that are farther away than 10
						if(chase_sqrDist > extended_chaseDistance * extended_chaseDistance)
						{
							status.CommandMoveTarget(buddy.transform.position);
						}
						else if(chase_sqrDist < evadeDistance * evadeDistance)
						{
							status.CommandHoldPosition();
						}
					}
				}
				break;
				
				
			// stand a certain position offset away from your point->rotation and attack if a target is near you.
			case SoldierAIMode.FollowFormation:
				// no buddy so grab one
				if(!following)
				{
					Collider[] objects = null;
					objects = Physics.OverlapSphere(transform.position, 5,   1 << (LayerMask.NameToLayer ("PlayersTeam1") & 31));
					for (int n = 0; n < objects.Length; n ++)
					{
						if(objects[n].gameObject.GetComponent<CharacterInput>())
						{
							following = true;
							buddy = objects[n].gameObject;
							// Make him follow the person that talked to him
							if(buddy.GetComponent<CharacterStatus>())
								status.CommandFollowAtADistance(buddy, followDistance);
							break;
						}
					}
				}
				else
				{
					// No buddy
					if(!buddy)
					{
						status.CommandHoldPosition();
						following = false;
					}
					else
					{
						// formationOffset is in the buddy's local space, so +Z is in front of the
						// buddy and turns with him.
						Vector3 formationPos = buddy.transform.TransformPoint(formationOffset);
						
						float form_sqrDist = (formationPos - transform.position).sqrMagnitude;
						// Once he is within followDistance of the formation point, he attacks the
						// ground there instead of moving.
						float chaseDistance = followDistance;
						
						// Chase targets that are farther away than the follow distance
						if(form_sqrDist > chaseDistance * chaseDistance)
						{
							status.CommandMoveTarget(formationPos);
						}
						else
						{
							// Attack ground in front of this dude
							status.CommandAttackGround(formationPos);
						}
					}
				}
				break;
			
			// guard point until players have arrived
			case SoldierAIMode.GuardWhenPlayerNearby:
				Collider[] nearbyColliders = null;
				// This mode uses followDistance as its detection radius. Every collider on this
				// layer is expected to carry a CharacterStatus.
				nearbyColliders = Physics.OverlapSphere(transform.position, followDistance,   1 << (LayerMask.NameToLayer ("PlayersTeam1") & 31));
				bool playerNearby = false;
				for (int n = 0; n < nearbyColliders.Length; n ++)
				{
					if(nearbyColliders[n].gameObject.GetComponent<CharacterStatus>().isAvatar)
						playerNearby = true;
				}
				
				// Turn Weapon On if a Player is nearby
				if(playerNearby)
				{
					// This is applied again every pass, so a player leaving the radius disarms him
					// on the next tick.
					GuardOnRoutine(true);
				}
				else
				{
					GuardOnRoutine(false);
				}
				
				break;
			
			// guard point until visible (invulnerable)
			case SoldierAIMode.GuardWhenVisible:
				// Guard start position and attack when visible attack when offscreen or remember position and procedure
				// Begin encounter if he sees you basically
				if(status.isVisible)
				{
					GuardOnRoutine(true);
				}
				else
				{
					GuardOnRoutine(false);
				}
				break;
			default:
				status.CommandHoldPosition();
				soldierAIMode = SoldierAIMode.JackingOff;
				break;
		}
	}
	
	// Useful for setting these exact same settings to the 
	// persistant game object that carries over between units
	public virtual void StartFollowingBuddy(GameObject _buddy, SoldierAIMode aiMode, float distance, Vector3 formation)
	{
		buddy = _buddy;
		following = true;
		soldierAIMode = aiMode;
		followDistance = distance;
		formationOffset = formation;
	}
	
	/// <summary>
	/// Arming and vulnerability always change together. On means armed and vulnerable; off means
	/// disarmed and invulnerable.
	/// </summary>
	public virtual void GuardOnRoutine(bool isOn)
	{
		status.GetWeapon().disabled = !isOn;
		status.invulnerable = !isOn;
	}
	
	/// <summary>
	/// The effect uses this soldier as both source and target. selfRevive is restored only after
	/// isDowned() turns false.
	/// </summary>
	public virtual IEnumerator SelfReviveRoutine()
	{
		// Disable self revive and activate the effect
		selfRevive = false;
		StartCoroutine(selfReviveEffect.Activate(transform.position, this.gameObject, this.gameObject, 0));
		
		// Wait for revival routine
		while(status.isDowned())	yield return null;
		
		selfRevive = true;
	}
}
