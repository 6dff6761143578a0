/*
 * A projectile that, once fired, moves itself each frame using one of several flight models:
 * straight interpolation, a ballistic arc, a steering missile, or a beam drawn between two points.
 * Fire or FireChained goes through FireRoutine, which records the target, owner and level and sets
 * the deadline bulletTimer; FireBulletRPC then activates the object on every peer. Update
 * simulates only on a peer that is not a network client and pushes the resulting transform or beam
 * endpoints to the others by RPC. When the deadline passes, End runs impact effects on the server,
 * then either resets the object on all peers or spends one chained hit.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using System;
using System.Collections;

[Serializable]
public class Bullet : MonoBehaviour {
	public BulletType bulletType;
	public float speed;
	public float lifeSpan;
	public float gravity;
	public float spinSpeed;
	public bool guided;
	public BulletSpin spinType;
	/// <summary>
	/// Vertical launch speed solved in FireRoutine so the ballistic arc reaches height zero exactly
	/// at lifeSpan.
	/// </summary>
	private float vertInitSpeed;
	private float yInit;
	private bool activeBullet;
	/// <summary>
	/// Absolute Time.time at which Update hands over to End.
	/// </summary>
	private float bulletTimer;
	/// <summary>
	/// Time.time when the current flight segment began; a missile restarts it every frame while
	/// steering.
	/// </summary>
	private float activationTime;
	private GameObject targetGameObject;
	private Vector3 targetPoint;
	private Vector3 startPoint;
	/// <summary>
	/// Transform the bullet returns to between shots, taken from the scene parent in Awake unless
	/// SetParent already set it.
	/// </summary>
	private Transform parent;
	private int bulletLevel;
	private GameObject owner;
	/// <summary>
	/// Refilled from maxChainedAttacks by Awake and Fire, decremented by End, and checked by
	/// FireChained.
	/// </summary>
	private int chainedHitsLeft;
	public int maxChainedAttacks;
	public EffectClass[] impactEffects;
	public float resetDelay;
	/// <summary>
	/// With the default maxChainedAttacks of -1, chainedHitsLeft stays non-positive, so End resets
	/// after the first impact and FireChained does nothing.
	/// </summary>
	public Bullet() {
		speed = 10;
		lifeSpan = 5f;
		gravity = -9.8f;
		guided = true;
		spinType = BulletSpin.None;
		bulletLevel = -1;
		chainedHitsLeft = -1;
		maxChainedAttacks = -1;
	}
	public virtual void Awake() {
		if(!(parent)) {
			parent = transform.parent;
		}
		// When no effects were assigned, collect EffectClass components from this object and its
		// children, in hierarchy order.
		if(impactEffects == null || impactEffects.Length <= 0) {
			Component[] componentsInChildren = GetComponentsInChildren(typeof(EffectClass));
			impactEffects = new EffectClass[componentsInChildren.Length];
			for(int i = 0; i < impactEffects.Length; i++) {
				EffectClass effectClass = (EffectClass)componentsInChildren[i];
				if(effectClass) {
					impactEffects[i] = effectClass;
				}
			}
		}
		activeBullet = false;
		// Hide every child that has a renderer, and collapse any line renderer to the origin so a
		// stale beam is not shown when the child reappears.
		foreach (Transform item_trans in transform) {
			if((Renderer)item_trans.GetComponent(typeof(Renderer))) {
				LineRenderer lineRenderer = (LineRenderer)item_trans.GetComponent(typeof(LineRenderer));
				if(lineRenderer) {
					lineRenderer.SetPosition(0, Vector3.zero);
					lineRenderer.SetPosition(1, Vector3.zero);
				}
				item_trans.active = false;
			}
		}
		// Particle and beam bullets keep their place; all other types snap back to the parent's
		// origin.
		if(bulletType != BulletType.Particles && bulletType != BulletType.Beam) {
			transform.parent = parent;
			transform.localPosition = Vector3.zero;
		}
		chainedHitsLeft = maxChainedAttacks;
	}
	public virtual void Update() {
		if(!activeBullet || Network.isClient) {
			return;
		}
		// Once the deadline passes, the bullet stops moving and End runs its impact.
		if(Time.time> bulletTimer) {
			StartCoroutine(End());
			return;
		}
		if(bulletType == BulletType.Straight) {
			if(guided && targetGameObject) {
				CharacterStatus characterStatus = (CharacterStatus)targetGameObject.GetComponent(typeof(CharacterStatus));
				if(characterStatus && characterStatus.hitRef) {
					targetPoint = characterStatus.hitRef.transform.position;
				}
				else {
					targetPoint = targetGameObject.transform.position;
				}
			}
			// lifeSpan was set to distance/speed in FireRoutine, so the fraction reaches 1 at
			// bulletTimer; the start stays fixed while a guided end point follows the target.
			transform.position = Vector3.Lerp(startPoint, targetPoint, (Time.time - activationTime) / lifeSpan);
			BulletSpinSwitch(targetPoint - transform.position);
			networkView.RPC("UpdateTransformRPC", RPCMode.Others, new object[] {
				transform.position,
				transform.rotation
			});
			return;
		}
		if(bulletType == BulletType.Ballistic) {
			if(guided && targetGameObject) {
				CharacterStatus characterStatus = (CharacterStatus)targetGameObject.GetComponent(typeof(CharacterStatus));
				if(characterStatus && characterStatus.hitRef) {
					targetPoint = characterStatus.hitRef.transform.position;
				}
				else {
					targetPoint = targetGameObject.transform.position;
				}
			}
			Vector3 lastPosition = transform.position;
			// The added 0.01 keeps the divisor positive on the final frame. Example: fired at 10
			// with lifeSpan 2, at time 11.5 timeLeft is 0.51, so 5 units of ground distance gives
			// about 9.8 units/s.
			float timeLeft = activationTime + lifeSpan - Time.time + 0.01f;
			Vector2 groundVelocity = (new Vector2(targetPoint.x, targetPoint.z) - new Vector2(transform.position.x, transform.position.z)) / timeLeft;
			transform.position += new Vector3(groundVelocity.x, 0f, groundVelocity.y) * Time.deltaTime;
			float elapsed = Time.time - activationTime;
			Vector3 position = transform.position;
			// Height comes from the closed-form arc rather than from accumulated steps, so frame
			// rate does not change the curve.
			position.y = yInit + elapsed * vertInitSpeed + 0.5f * gravity * elapsed * elapsed;
			transform.position = position;
			if(transform.position.y < 0.1f) {
				Vector3 floored = transform.position;
				floored.y = 0.1f;
				transform.position = floored;
			}
			BulletSpinSwitch(transform.position - lastPosition);
			networkView.RPC("UpdateTransformRPC", RPCMode.Others, new object[] {
				transform.position,
				transform.rotation
			});
			return;
		}
		if(bulletType == BulletType.Beam) {
			if(targetGameObject) {
				CharacterStatus characterStatus = (CharacterStatus)targetGameObject.GetComponent(typeof(CharacterStatus));
				if(characterStatus && characterStatus.hitRef) {
					targetPoint = characterStatus.hitRef.transform.position;
				}
				else {
					targetPoint = targetGameObject.transform.position;
				}
			}
			// Sent to All, including this peer, so the beam is also drawn locally; beams end only
			// by lifeSpan.
			networkView.RPC("LineRenderRPC", RPCMode.All, new object[] {
				transform.position,
				targetPoint
			});
			return;
		}
		if(bulletType == BulletType.Missile) {
			if(guided && targetGameObject) {
				CharacterStatus characterStatus = (CharacterStatus)targetGameObject.GetComponent(typeof(CharacterStatus));
				if(characterStatus && characterStatus.hitRef) {
					targetPoint = characterStatus.hitRef.transform.position;
				}
				else {
					targetPoint = targetGameObject.transform.position;
				}
			}
			Vector3 toTarget = targetPoint - transform.position;
			// More than 3 units away (squared distance over 9), the missile turns at up to 180
			// degrees per second and flies forward. It also restarts the timer, so that within 3
			// units it interpolates from its last position to the target over distance/speed.
			if(toTarget.sqrMagnitude > 9f) {
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(toTarget), 180f * Time.deltaTime);
				transform.position += transform.forward * speed * Time.deltaTime;
				// Hold the missile at least 0.2 above ground with pitch and roll cleared, so it
				// skims along the floor.
				if(transform.position.y < 0.2f) {
					Vector3 position = transform.position;
					position.y = 0.2f;
					transform.position = position;
					Vector3 eulerAngles = transform.eulerAngles;
					eulerAngles.x = 0f;
					transform.eulerAngles = eulerAngles;
					eulerAngles = transform.eulerAngles;
					eulerAngles.z = 0f;
					transform.eulerAngles = eulerAngles;
				}
				startPoint = transform.position;
				bulletTimer = Time.time + toTarget.magnitude / speed;
				activationTime = Time.time;
				lifeSpan = bulletTimer - activationTime;
			}
			else {
				transform.position = Vector3.Lerp(startPoint, targetPoint, (Time.time - activationTime) / lifeSpan);
				BulletSpinSwitch(targetPoint - transform.position);
			}
			networkView.RPC("UpdateTransformRPC", RPCMode.Others, new object[] {
				transform.position,
				transform.rotation
			});
		}
	}
	/// <summary>
	/// Tracking faces the given direction; Pitch, Yaw and Roll spin spinSpeed degrees per second
	/// about one local axis; TrackingRoll does both; None leaves rotation unchanged.
	/// </summary>
	public virtual void BulletSpinSwitch(Vector3 direction) {
		if(spinType == BulletSpin.Tracking) {
			transform.rotation = Quaternion.LookRotation(direction);
		}
		else if(spinType == BulletSpin.Pitch) {
			transform.Rotate(new Vector3(spinSpeed * Time.deltaTime, 0f, 0f), Space.Self);
		}
		else if(spinType == BulletSpin.Yaw) {
			transform.Rotate(new Vector3(0f, spinSpeed * Time.deltaTime, 0f), Space.Self);
		}
		else if(spinType == BulletSpin.Roll) {
			transform.Rotate(new Vector3(0f, 0f, spinSpeed * Time.deltaTime), Space.Self);
		}
		else if(spinType == BulletSpin.TrackingRoll) {
			transform.rotation = Quaternion.LookRotation(direction);
			transform.Rotate(new Vector3(0f, 0f, spinSpeed * Time.deltaTime), Space.Self);
		}
	}
	public virtual void Fire(GameObject target, Vector3 point, float newSpeed, float newLifeSpan, GameObject newOwner, int level) {
		chainedHitsLeft = maxChainedAttacks;
		FireRoutine(target, point, newSpeed, newLifeSpan, newOwner, level);
	}
	/// <summary>
	/// Uses the current speed and lifeSpan fields, which an earlier Straight or Missile shot will
	/// have replaced with its computed travel time.
	/// </summary>
	public virtual void Fire(GameObject target, Vector3 point, GameObject newOwner, int level) {
		Fire(target, point, speed, lifeSpan, newOwner, level);
	}
	/// <summary>
	/// Does not refill the chain count, so each chained shot spends one of the hits that remain.
	/// </summary>
	public virtual void FireChained(GameObject target, Vector3 point, float newSpeed, float newLifeSpan, GameObject newOwner, int level) {
		if(chainedHitsLeft > 0) {
			FireRoutine(target, point, newSpeed, newLifeSpan, newOwner, level);
		}
	}
	public virtual void FireChained(GameObject target, Vector3 point, GameObject newOwner, int level) {
		FireChained(target, point, speed, lifeSpan, newOwner, level);
	}
	public virtual void FireRoutine(GameObject target, Vector3 point, float newSpeed, float newLifeSpan, GameObject newOwner, int level) {
		// With no chained hits left, the object is first reset on all peers; FireBulletRPC below
		// activates it again.
		if(this.bulletType != BulletType.Particles && chainedHitsLeft <= 0) {
			networkView.RPC("Reset", RPCMode.All, new object[0]);
		}
		activationTime = Time.time;
		targetGameObject = target;
		targetPoint = point;
		lifeSpan = newLifeSpan;
		speed = newSpeed;
		owner = newOwner;
		bulletLevel = level;
		startPoint = transform.position;
		if(bulletType == BulletType.Ballistic) {
			yInit = transform.position.y;
			// Example: gravity -9.8, lifeSpan 2 and height 1 give 9.8 - 0.5 = 9.3, so y(2) = 1 +
			// 18.6 - 19.6 = 0.
			vertInitSpeed = -0.5f * gravity * lifeSpan - yInit / lifeSpan;
			bulletTimer = Time.time + lifeSpan;
			Vector3 direction;
			if(guided && targetGameObject) {
				direction = targetGameObject.transform.position - transform.position;
			}
			else {
				direction = targetPoint - transform.position;
			}
			transform.rotation = Quaternion.LookRotation(direction);
		}
		else if(bulletType == BulletType.Straight) {
			Vector3 direction;
			if(guided && targetGameObject) {
				direction = targetGameObject.transform.position - transform.position;
			}
			else {
				direction = targetPoint - transform.position;
			}
			// Flight time is distance over speed; 20 units at speed 10 gives 2 seconds.
			bulletTimer = Time.time + direction.magnitude / speed;
			direction = direction.normalized;
			transform.rotation = Quaternion.LookRotation(direction);
			lifeSpan = bulletTimer - activationTime;
		}
		else if(bulletType == BulletType.Beam) {
			bulletTimer = Time.time + lifeSpan;
		}
		else if(bulletType != BulletType.Particles) {
			if(bulletType == BulletType.Missile) {
				Vector3 toTarget = targetPoint - transform.position;
				// A missile launches along its parent's facing and is steered toward the target by
				// Update.
				transform.rotation = parent.rotation;
				bulletTimer = Time.time + toTarget.magnitude/speed;
				activationTime = Time.time;
				lifeSpan = bulletTimer - activationTime;
			}
			else {
				// Types not handled above simply live for lifeSpan.
				bulletTimer = lifeSpan + Time.time;
			}
		}
		else {
			bulletTimer = Time.time + lifeSpan;
		}
		// Very short flights are not animated. A straight shot over 0.5 units at speed 10 lasts
		// 0.05 s, so it is placed on the target and ends at once.
		if(lifeSpan > 0.1f) {
			networkView.RPC("FireBulletRPC", RPCMode.All, new object[0]);
		}
		else {
			transform.position = targetPoint;
			StartCoroutine(End());
		}
	}
	/// <summary>
	/// Runs on every peer and activates the whole hierarchy, after which Update drives the flight.
	/// </summary>
	[RPC] public virtual IEnumerator FireBulletRPC() {
		transform.gameObject.SetActiveRecursively(true);
		activeBullet = true;
		yield break;
	}
	public virtual IEnumerator End() {
		activeBullet = false;
		// Effects run on the server one after another, each awaited before the next. An effect is
		// skipped while bulletLevel plus its levelBoost is negative.
		if(Network.isServer && impactEffects != null && impactEffects.Length > 0) {
			int index = 0;
			int length = impactEffects.Length;
			while(index < length) {
				EffectClass effectClass = impactEffects[index];
				if(effectClass && bulletLevel + effectClass.levelBoost >= 0) {
					if(guided) {
						yield return StartCoroutine(effectClass.Activate(targetPoint, targetGameObject, owner, bulletLevel));
					}
					else {
						// An unguided impact passes only the point, with no target object.
						yield return StartCoroutine(effectClass.Activate(targetPoint, null, owner, bulletLevel));
					}
				}
				index++;
			}
		}
		// Out of chained hits: reset after the optional delay; otherwise the object stays live for
		// the next FireChained.
		if(chainedHitsLeft <= 0) {
			if(resetDelay > 0) {
				yield return new WaitForSeconds(resetDelay);
			}
			networkView.RPC("Reset", RPCMode.All, new object[0]);
		}
		else {
			chainedHitsLeft--;
		}
	}
	/// <summary>
	/// Children are collected into a list first and only then deactivated.
	/// </summary>
	[RPC] public virtual IEnumerator Reset() {
		transform.gameObject.SetActiveRecursively(false);
		var removeChildren = new System.Collections.Generic.List<GameObject>();
		foreach (Transform child in transform)
		{
		  removeChildren.Add(child.gameObject);
		}    
		foreach (GameObject child in removeChildren)
		{
		  child.active = false;
		}
		yield return new WaitForEndOfFrame();
	}
	[RPC]
	public virtual void LineRenderRPC(Vector3 point1, Vector3 point2) {
		foreach (Transform item_trans in transform) {
			LineRenderer lineRenderer = (LineRenderer)item_trans.GetComponent(typeof(LineRenderer));
			if(lineRenderer) {
				lineRenderer.SetPosition(0, point1);
				lineRenderer.SetPosition(1, point2);
				// Scrolls the texture by Time.time times speed so the beam appears to flow.
				lineRenderer.material.mainTextureOffset = new Vector2(Time.time*speed, 0f);
			}
		}
	}
	
	[RPC]
	public virtual void UpdateTransformRPC(Vector3 position, Quaternion rotation) {
		transform.position = position;
		transform.rotation = rotation;
		
	}
	
	/// <summary>
	/// Attaches the bullet to a new parent and zeroes its local pose, so later resets in Awake
	/// return it there.
	/// </summary>
	public virtual void SetParent(Transform trans) {
		parent = trans;
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
	public virtual void Main() {
	}
}
