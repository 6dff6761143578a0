using UnityEngine;
using Pathfinding;

//This class is responsible for movement of character controlled by the AI.
//It is not suitable for human controlled characters as it takes a vector (position)
//as an input and will then attempt to move the character towards that position.
//The AI Control script interacts with this one.
[System.Serializable]
[RequireComponent(typeof(CharacterStatus))]
public class CharacterMover : MonoBehaviour {

	//velocityType == CONSTANT
	public float walkSpeed = 2.0f;
	
	//rotateType == FREE or WITH_GRAVITY or SMOOTH_FACE
	public float rotateSpeed = 500.0f;

	//basicZombie == true, used for blocking effect so the player can pass through the basicZombie and the obstacle can't.
	public bool ignoreBasicZombieCollision = true;
	//ignoreSameTagCollision == true, ignoring collision with the same character (player or enemy)
	public bool ignoreSameTagCollision;
	//used for limit which layers collide with characters.
	public LayerMask localAvoidanceMask = 0;
	/***
	 * How many degrees the objects rotation is allowed to differ from its parent (20 means it can be 20 degrees to the left or right of the parent, so 40 total offset from parents forward vector).
	 * Does not effect third person rotation where the characters face target.
	 */ 
	public float rotateFreedom = 180.0f;

	/***
	 * Wether or not to attempt to get a straight line path to it's target, this allows 
	 * for smoother movement (especially with more characters on screen) since the character is given
	 * full facedom of movement.
	 */
	public bool testRaycastOnMove;


	[HideInInspector]
	public bool rooted = false;
	

	[HideInInspector]
	public Vector3 velocity;

	public float nextWaypointDistance = 2;
	[HideInInspector]
	public Path path;
	/// <summary>
	/// Kept equal to nextWaypointDistance squared, but Awake overwrites it, so changing
	/// nextWaypointDistance after Awake has no effect.
	/// </summary>
	private float nextWaypointDistSq = 4;
	private int currentWaypoint;
	private Vector3 targetPoint = Vector3.zero;
	private Vector3[] waypoints;
	private bool atEndOfPath = true;
	private NNConstraint constraint;

	/** How quickly the agent accelerates. */
	public float speedSmoothing = 10.0f;

	/** Determines if the character is sprinting or not. */
	[HideInInspector]
	public bool isSprinting = false;
	
	private Vector3 targetDirection;
	private Vector3 lookDirection = Vector3.forward;
	private Vector3 lookTarget = Vector3.forward;
	
	private float releaseLockTime = 0;
	private bool pauseMovement;
	private float moveSpeed;
	private CollisionFlags collisionFlags = 0;
	
	/***
	 * Too keep characters grounded, since we aren't using a rigidbody.
	 */
	public float gravity = 20.0f;
	private float verticalSpeed;
	
	//set once in awake components
	private CharacterAnimation animationComponent;
	private CharacterStatus status;

	//If not using rvoController for movement, use CharacterController with regular unity Move() to move character.
	private CharacterController controller;
	//perform lowerlevel Pathfinding local avoidance calculations on movement vectors for avoidance purposes, also does move() itself
	private Pathfinding.RVO.RVOController rvoController;

	//what layers knockback is allowed to effect
	private int knockbackMask;

	//for obstacle avoidance without pathfinding
	private Vector2 lAVector;
	//can only do one raycast to check for obstacles every x frames to avoid as much overhead as possible
	private int lACounter;

	//knockback values
	public float knockBackResistance = 0.0f;
	private float knockbackSpeed = 30.0f;
	private float knockbackTimer = 0.0f;
	private Vector3 knockbackDirection = new Vector3(0, 0, 0);
	private bool beingKnockedBack;

	
	public virtual void Awake() {
		//get serialized components in editor
		this.controller = (CharacterController)gameObject.GetComponent(typeof(CharacterController));
		this.rvoController = (Pathfinding.RVO.RVOController)gameObject.GetComponent(typeof(Pathfinding.RVO.RVOController));
		this.animationComponent = (CharacterAnimation)GetComponentInChildren(typeof(CharacterAnimation));
		this.status = (CharacterStatus)gameObject.GetComponent(typeof(CharacterStatus));
		
		//set forward looking for third person rotation
		lookDirection = transform.TransformDirection(Vector3.forward);
		
		//start point facing current forward
		targetPoint = transform.position;
		
		releaseLockTime = Time.time;
		
		// Squared so waypoint checks can compare sqrMagnitude without a square root, e.g. a
		// distance of 2 gives 4.
		nextWaypointDistSq = nextWaypointDistance*nextWaypointDistance;
		// This mask also decides whether StartPath sees a straight line to the target as blocked.
		knockbackMask = (1 << LayerMask.NameToLayer("Obstacles")) | (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("BlockPathing"));

		constraint = new NNConstraint();
		constraint.constrainWalkability = true;

		if(GetComponent<Seeker>()) {
			// XOR toggles bit 1 in both fields, so running this twice on the same Seeker restores
			// the original tags.
			GetComponent<Seeker>().traversableTags.tagsSet = (GetComponent<Seeker>().traversableTags.tagsSet ^ (1<<1));
			GetComponent<Seeker>().traversableTags.tagsChange = (GetComponent<Seeker>().traversableTags.tagsChange ^ (1<<1));
		}
	}
	
	public virtual void Start (){

	}
	
	//Knockback resistance ranges from 0.0 to 1.0, where 1.0 is complete immobility
	//knockbackVector is the impact vector that knockback should be applied to.
	//knockbackAmount should always be negative when impacting something, and can be positive to move in the direction of knockback (like external knockback from other sources)
	//kbSpeed is the speed the character should move in the event of knockback
	//canResist dictates wether or not the character should be able to resist knockback based on their own resistance
	public virtual void ApplyKnockback(Vector3 knockbackVector, float knockbackAmount, float kbSpeed, bool canResist) {
		// Full resistance blocks knockback even when canResist is false.
		if(knockBackResistance >= 1.0f) return;
		
		knockbackSpeed = kbSpeed;
		float distance = 0;
		
		//check for if knockback is impact or not, positive for external knockback
		if(knockbackAmount <= 0) {
			// A negative amount pushes against knockbackVector, e.g. -3 along v gives distance 3
			// along -v.
			distance = -1 * knockbackAmount;
			knockbackDirection = -1 * knockbackVector; 
		} else {
			distance = knockbackAmount;
			knockbackDirection = knockbackVector;
		}
		
		if(canResist && knockBackResistance > 0) {
			// With resistance 0.25 a distance of 4 becomes 3. At 0.99 or more the knockback is
			// skipped.
			if(knockBackResistance >= 0.99f) return;
			distance = distance - (knockBackResistance*distance);
		}
			
		RaycastHit hitInfo = new RaycastHit();
		// The ray starts 0.1 above the pivot.
		Vector3 onGround = new Vector3(transform.position.x, transform.position.y+0.1f, transform.position.z);
		if(Physics.Raycast(onGround, knockbackDirection, out hitInfo, distance, knockbackMask)) {
			// The duration is the time to reach the obstacle at kbSpeed, e.g. 3 units at 30 gives
			// 0.1 s, capped at 2 s. kbSpeed must be positive.
			knockbackTimer =  (hitInfo.point - onGround).magnitude / knockbackSpeed;
			knockbackTimer = Mathf.Clamp(knockbackTimer, 0, 2.0f) + Time.time;
		} else {
			knockbackTimer =  distance / knockbackSpeed;
			knockbackTimer = Mathf.Clamp(knockbackTimer, 0, 2.0f) + Time.time;
		}
		beingKnockedBack = true;
		
		//raise the character slightly out of the ground in case it was knocked into it
		Vector3 raised = transform.position;
		raised.y = transform.position.y + 0.01f;
		transform.position = raised;
	}
	
	public virtual void Update () {
		// Only the server or a non-networked game runs movement.
		if (Network.isClient) return;

		//stay locked until the lock time has passed
		if(Time.time < releaseLockTime) return;
		
		//attached to a parent, only rotate
		if(transform.parent) {
			UpdateRotateDirection();
			return;
		}

		Vector3 movement;
		if(beingKnockedBack) {
			// Knockback ignores gravity, pause and rooted, and moves at a constant speed until the
			// timer passes.
			movement = knockbackDirection * knockbackSpeed * Time.deltaTime;
			// The RVO controller takes priority whenever both components exist.
			if(rvoController) rvoController.Move(movement);
			else if(controller) collisionFlags = controller.Move(movement);
			
			if(Time.time > knockbackTimer) {
				beingKnockedBack = false;
				// Afterwards the path is rebuilt to the destination held before the knockback.
				StartPath(targetPoint);
			}
		} else {
			UpdateSmoothedMovementDirection();
		
			// Calculate actual motion
			UpdateRotateDirection();
			// Gravity runs before the rooted check. While rooted no Move happens, so
			// collisionFlags keep the result of the last move.
			ApplyGravity();

			if(rooted) {
				// The Idle RPC is sent only when CheckAnimation returns true for Idle.
				if(GetComponent(typeof(CharacterAnimation)) && ((CharacterAnimation)GetComponent(typeof(CharacterAnimation))).CheckAnimation(CharacterState.Idle)) {
					int newState = (int)CharacterState.Idle;
					networkView.RPC("startAnimation", RPCMode.All, newState);
				}
				return;
			}

			UpdateAnimation();

			movement = GetVelocity();
			movement *= Time.deltaTime;

			if(rvoController) rvoController.Move(movement);
			else if(controller) collisionFlags = controller.Move(movement);
		}
	}

	/***
	 * Decides where to go at any point.
	 * Follows the current path if there is one, otherwise heads straight to the target when testRaycastOnMove is set,
	 * then applies local avoidance.
	 */
	public virtual void UpdateSmoothedMovementDirection(){
		// Starts from last frame's direction. With no path, not at the end, not paused and
		// testRaycastOnMove off, that direction is kept unchanged.
		Vector2 nextTarget = new Vector2(targetDirection.x, targetDirection.z);

		//flatten character position for calculations
		Vector2 pos = new Vector2(transform.position.x, transform.position.z);
		
		Vector2 targetPoint2d = new Vector2(targetPoint.x, targetPoint.z);
		float sqrDist = (targetPoint2d-pos).sqrMagnitude;

		// A squared distance of 0.5 is roughly 0.71 units.
		if(sqrDist < 0.5f){
			atEndOfPath = true;
		}

		if(path!=null && path.vectorPath!=null) {
			if(currentWaypoint >= path.vectorPath.Count){
				// All waypoints used. Within about 3.16 units (squared 10) of targetPoint the
				// character stops, otherwise it paths again. This covers paths cut short at 20
				// units.
				if(sqrDist < 10) {
					nextTarget = Vector2.zero;
					path = null;
					targetPoint = transform.position;
					atEndOfPath = true;
					//necessary to let us know this doesn't have a target (keep attacker from chasing)
					SendMessage("AIPathComplete", SendMessageOptions.DontRequireReceiver);
				} else
					StartPath(targetPoint);

			} else if(!pauseMovement) {
				Vector3 node = path.vectorPath[currentWaypoint];
				Vector2 node2d = new Vector2(node.x, node.z);

				nextTarget = node2d-pos;

				// The waypoint advances once within nextWaypointDistance, but this frame still
				// heads to the old node.
				if(nextTarget.sqrMagnitude < nextWaypointDistSq) {
					currentWaypoint++;
				}

			}else nextTarget = Vector2.zero;
		} else if (atEndOfPath || pauseMovement) {

			nextTarget = Vector2.zero;
		} else {
			//move straight towards target
			if(testRaycastOnMove) {
				nextTarget = targetPoint2d-pos;
			}
		}

		//set to unit direction for local avoidance/rotation etc
		if(nextTarget.magnitude > 1)
			nextTarget = nextTarget.normalized;

		//on a local avoidance?
		if(localAvoidanceMask.value != 0 && !rvoController) {
			// Avoidance is recomputed every fifth frame. In between, the cached lAVector is
			// reused.
			if(lACounter > 3) {
				lACounter = 0;
				lAVector = Vector2.zero;

				//local avoidance
				Collider[] blockingCharacters = Physics.OverlapSphere(new Vector3(pos.x, 0, pos.y), status.radius, localAvoidanceMask);
				for(int i = 0; i < blockingCharacters.Length; i++) {
					if(ignoreBasicZombieCollision && blockingCharacters[i].tag == "BasicZombie") continue;
					if(ignoreSameTagCollision && blockingCharacters[i].tag == gameObject.tag) continue;
					
					//ensure its not this object
					if(blockingCharacters[i].gameObject != gameObject && blockingCharacters[i].GetComponent(typeof(CharacterStatus))) {
						Vector2 difference = new Vector2(blockingCharacters[i].transform.position.x, blockingCharacters[i].transform.position.z) - pos;

						//magnitude to scale move amount without expense of normalizing at the calculation level
						float distanceMagnitude = difference.sqrMagnitude;

						//if distance gets to really small the magnitude movement will sky rocket, so don't translate
						if(distanceMagnitude > 0.01f) {
							// The push is away from the other character and scales as its radius
							// over distance, e.g. radius 0.5 at distance 2 gives 0.25.
							lAVector += -((CharacterStatus)blockingCharacters[i].GetComponent(typeof(CharacterStatus))).radius * (difference) / distanceMagnitude;

							// Stops summing once the push exceeds 100 units.
							if(lAVector.sqrMagnitude > 10000) {
								break;
							}
						}
						else
							//this character gets jitterd around since literally head on now
							lAVector += new Vector2(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
					}
				}

				Vector2 targets = nextTarget + lAVector;

				//nudge character out of immobile locations, nudging to the right
				if(targets.sqrMagnitude < 0.01f && !pauseMovement) {
					Vector3 nudge;
					if(targets.sqrMagnitude > 0.0001f) nudge = Vector3.Cross(new Vector3(targets.x, 0, targets.y), Vector3.up).normalized * Random.Range(0f, 1f);
					else nudge = new Vector3(Random.Range (-0.5f, 0.5f), 0, Random.Range (-0.5f, 0.5f));
						// The nudge goes into lAVector so it lasts through the cached frames.
						lAVector += new Vector2(nudge.x, nudge.z);
				}
			} else lACounter++;
			
			nextTarget += lAVector;


			if(nextTarget.magnitude > 1) {
				nextTarget = nextTarget.normalized;
			}
		}

		// Movement is always flat. Vertical motion comes only from gravity.
		targetDirection = new Vector3(nextTarget.x, 0, nextTarget.y);
	}

	/***
	 * Decides what animation to play, and plays it.
	 */
	public virtual void UpdateAnimation() {
		//depending on how close to zero target velocity is, animation chooses what to do
		int newState = 0;
		// This uses the same 0.1 threshold as GetVelocity, so the animation and the speed agree on
		// when the character is stopped.
		if(targetDirection.sqrMagnitude < 0.1f || pauseMovement) {
			newState = (int)CharacterState.Idle;
			// Idle is only sent when leaving Walking or Running, so it is not resent every frame.
			if(animationComponent && (animationComponent.GetAnimation() == CharacterState.Walking || animationComponent.GetAnimation() == CharacterState.Running)) networkView.RPC("startAnimation", RPCMode.All, newState);
		} else {
			if(isSprinting) newState = (int)CharacterState.Running;
			else newState = (int)CharacterState.Walking;

			CharacterAnimation characterAnimation = ((CharacterAnimation)GetComponent(typeof(CharacterAnimation)));
			if(characterAnimation && characterAnimation.CheckAnimation((CharacterState)newState)) networkView.RPC("startAnimation", RPCMode.All, newState);
		}


	}

	/***
	 * Rotates character to be facing in the correct direction.
	 */
	public virtual void UpdateRotateDirection() {
		// A freedom of 1 degree or less disables all rotation.
		if(rotateFreedom <= 1.0f) return;

		//look in direction of travel
		if(targetDirection.sqrMagnitude > 0.5f && !pauseMovement)
			SetLookTarget(targetDirection);

		//rotate to look at target
		lookDirection = Vector3.RotateTowards(lookDirection, lookTarget, rotateSpeed * Mathf.Deg2Rad * Time.deltaTime, 1000.0f);
		// The vertical part is dropped so the character only turns around its up axis.
		lookDirection[1] = 0;

		//for regular rotation - rpg style type towns
		if(!transform.parent || rotateFreedom > 179.0f) {
			// The same factor is used as the Lerp fraction, about 0.145 per frame at 500 and 60
			// fps.
			if(lookDirection != Vector3.zero) transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(lookDirection), rotateSpeed * Mathf.Deg2Rad * Time.deltaTime);
		} else {
			//for parent enforced third person rotation
			Quaternion newRotationRequirement;
			if(lookDirection != Vector3.zero)
				//find rotation between objects forward and direction it wishes to face
				newRotationRequirement = Quaternion.FromToRotation(transform.parent.forward, lookDirection);
			else //apply 0 if not looking anywhere
				newRotationRequirement = transform.localRotation;

			//fix up for coplanar
			Vector3 withoutPitch = newRotationRequirement.eulerAngles;
			withoutPitch.x = 0;
			newRotationRequirement.eulerAngles = withoutPitch;

			Vector3 withoutRoll = newRotationRequirement.eulerAngles;
			withoutRoll.z = 0;
			newRotationRequirement.eulerAngles = withoutRoll;

			Vector3 wrappedYaw = newRotationRequirement.eulerAngles;
			wrappedYaw.y = newRotationRequirement.eulerAngles.y%360.0f;
			newRotationRequirement.eulerAngles = wrappedYaw;

			//clamp to the nearest edge of the allowed freedom around the parent's forward
			if(newRotationRequirement.eulerAngles.y < 360 - rotateFreedom && newRotationRequirement.eulerAngles.y > 0 + rotateFreedom) {
				if(newRotationRequirement.eulerAngles.y > 180) {
					Vector3 clampedYaw = newRotationRequirement.eulerAngles;
					clampedYaw.y = 360 - rotateFreedom;
					newRotationRequirement.eulerAngles = clampedYaw;
				} else {
					Vector3 clampedYaw = newRotationRequirement.eulerAngles;
					clampedYaw.y = 0 + rotateFreedom;
					newRotationRequirement.eulerAngles = clampedYaw;
				}
			}

			transform.localRotation = Quaternion.Lerp(transform.localRotation, newRotationRequirement, rotateSpeed * Mathf.Deg2Rad * Time.deltaTime);
		}

		//avoid rotation flipping
		if (!transform.parent) {
			// X is zeroed, read back, and then Z is zeroed.
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z);
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
		}
		//avoid rotation flipping local z and x axis to unrequired rotation next frame
		else {
			transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, transform.localEulerAngles.z);
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
		}
	}

	public virtual void ApplyGravity () {
		if (IsGrounded ())
			verticalSpeed = 0.0f;
		else
			verticalSpeed -= gravity * Time.deltaTime;
	}

	/***
	 * Also handles acceleration smoothing
	 */
	public virtual Vector3 GetVelocity() {
		// How fast are we trying to go?
		if(targetDirection.sqrMagnitude < 0.1f || pauseMovement)
			moveSpeed = Mathf.Lerp(moveSpeed, 0, speedSmoothing * Time.deltaTime);
		else
			moveSpeed = Mathf.Lerp(moveSpeed, walkSpeed, speedSmoothing * Time.deltaTime);

		// Only walkSpeed is used; isSprinting changes the animation, not the speed.
		velocity = (targetDirection * moveSpeed) + new Vector3(0, verticalSpeed, 0);

		return velocity;
	}

	public virtual void SetLookTarget(Vector3 target){
		this.lookTarget = target;
	}

	public virtual void LookAtTarget(GameObject target) {
		lookTarget = target.transform.position - this.transform.position;
	}

	public virtual float RotationAngleToTarget() {
		return RotationAngleToTarget(lookTarget);
	}

	public virtual float RotationAngleToTarget(Vector3 target) {
		//based off current forward, not the look target
		Vector3 look2d = new Vector3(target.x, 0, target.z);
		// The target is flattened but the current forward is not.
		return Vector3.Angle(transform.forward, look2d);
	}

	/***
	 * Inaccurate and no line of sight calculations. Target must be within the weapon's allowed angle.
	 */
	public virtual bool CanShootAtTarget(Vector3 target) {
		Weapon wpn = status.GetWeapon();

		if(!wpn) return false;

		//free rotating characters can always shoot at target
		if(!transform.parent || rotateFreedom > 179.0f) return true;

		//project the target onto the plane the characters up runs through
		Vector3 target2d = target - Vector3.Project(target, transform.up);
		float maxAngleDifference = wpn.angleMustFaceTarget;
		if(Vector3.Angle(transform.forward, target) < maxAngleDifference) return true;

		// This rejects targets too far above or below the plane.
		if(Vector3.Angle(target2d, target) > maxAngleDifference) return false;

		// The flattened direction must lie within the allowed freedom around the parent's forward.
		if(Mathf.Abs (Vector3.Angle(target2d, transform.parent.forward)) > rotateFreedom) return false;
		return true;
	}

	public virtual void OnDrawGizmosSelected() {
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.position, transform.position + transform.forward);
	}
	
	public virtual void StartPath (Vector3 point)  {
		// The destination is snapped to the nearest graph position and stored as targetPoint.
		Vector3 startPoint = AstarPath.active.GetNearest(point).clampedPosition;
		float distSq = (startPoint - transform.position).sqrMagnitude;
		targetPoint = startPoint;
		atEndOfPath = false;
		Vector3 rayStart = transform.position;
		// The ray height is fixed at world height 0.5, not relative to the character.
		rayStart.y = 0.5f;

		// Targets within 1 unit clear the path instead of starting one.
		if(GetComponent<Seeker>() && distSq > 1) {
			if(testRaycastOnMove) {
				Vector3 direction = point - transform.position;
				direction.y = 0;

				// A clear line drops the path, and the character then heads straight for the
				// snapped point. The ray itself is aimed at the unsnapped point.
				if(!Physics.Raycast(rayStart, direction, direction.magnitude, knockbackMask)) path = null;
				else {
					((Seeker)GetComponent(typeof(Seeker))).StartPath(transform.position, startPoint, OnPathComplete);
				}
				return;
			} 

			// 400 is 20 squared. Farther targets path only to a walkable point 20 units along,
			// while targetPoint keeps the full destination.
			if(distSq < 400) {
				((Seeker)GetComponent(typeof(Seeker))).StartPath(transform.position, startPoint, OnPathComplete);
			} else {
				//If more than 20 units get final target direction as 20 units and clamp then (lots of pathing to close to nothing optimization)
				Vector3 nextClampedNode = transform.position + (startPoint - transform.position).normalized*20;
				//clamp _node_
				nextClampedNode = AstarPath.active.GetNearest(nextClampedNode, constraint).clampedPosition;
				((Seeker)GetComponent(typeof(Seeker))).StartPath(transform.position, nextClampedNode, OnPathComplete);
			}
		} else {
			path = null;
		}
	}

	public virtual void OnPathComplete(Path p) {
		// A failed path leaves the previous path in place.
		if(!p.error) {
			path = p;
			currentWaypoint = 0;

			// The first waypoint is skipped if already within reach. This assumes the path has at
			// least one point.
			if(status.humanControlled) {
				Vector2 movementVector = new Vector2(path.vectorPath[currentWaypoint].x, path.vectorPath[currentWaypoint].z) - new Vector2(transform.position.x, transform.position.z);
				if(movementVector.sqrMagnitude < nextWaypointDistSq) {
					currentWaypoint++;
				}
			}
		}
	}
	
	public virtual bool AtEndOfPath() {
		return atEndOfPath;
	}
	
	/**Clears the path/sets it to null*/
	public virtual void DestroyPath(){
		path = null;
	}

	public virtual void LockMovement(float duration) {
		// Measured from now, so a shorter duration can end an existing lock early.
		releaseLockTime = Time.time + duration;
	}

	public virtual void PauseMovement(bool pause) {
		pauseMovement = pause;
	}

	public virtual float GetSpeed() {
		return moveSpeed;
	}

	public virtual bool IsGrounded () {
		if(!rvoController)
			return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
		else return true; //can check for this at navmesh level
	}
	
	public virtual Vector3 GetDirection () {
		return targetDirection;
	}

	public virtual void EndKnockback() {
		// Knockback ends on the next Update, which also rebuilds the path.
		knockbackTimer = 0;
	}
}
