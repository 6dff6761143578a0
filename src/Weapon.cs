/*
 * Weapon behaviour that fills its stats from a spreadsheet row chosen by key, finds its launch and
 * muzzle points, and gathers child Bullet objects into a reusable pool. On the server, StartFire
 * or StartSpray sets a firing mode, and Update then turns the owner toward the aim each frame.
 * When the cooldown has passed and the owner is facing the aim, Update starts AttackRoutine, which
 * rolls for a crit and applies damage through ChangeVital. Melee hits land directly, while ranged
 * shots use rays, capsule casts, an overlap sphere or pinpoint hits; each shot fires a pooled
 * bullet and sends the MuzzleFlash RPC. SetParentObject must run before any firing, because mover,
 * status and parentObject stay unset until it does, and lastFireTime is the cooldown clock shared
 * by every method.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using GoogleFu;

[System.Serializable]
public class Weapon : MonoBehaviour
{
	/// <summary>
	/// When this is non-empty and the GF_Weapon instance exists, Awake overwrites the stat fields
	/// below with the matching row.
	/// </summary>
	public string key;
	public GameObject weaponObject;
	public GameObject weaponSkinnedMeshRenderer;
	public GameObject muzzleRef;
	public GameObject launchRef;
	
	public EffectClass fireEffect;
	public EffectClass raycastHitEffect;
	public string fireSoundGroup;
	public string critSoundGroup;
	/// <summary>
	/// After Awake this holds radians, because the value is clamped to 0–90 and converted: 45
	/// becomes about 0.785.
	/// </summary>
	public float coneAngle = 0;		// degrees	
	public float firingDelay;
	public float launchDelay;
	public float damageDelay;
	public float raycastHitEffectDelay;
	/// <summary>
	/// Degrees; an attack starts only when the mover's rotation angle to the aim is below this
	/// value.
	/// </summary>
	public float angleMustFaceTarget = 20f;
	public float muzzleFlashDuration = 0.25f;
	public float damage = 2;
	public float attackPeriod = 2;
	public float range = 7;
	public float accuracy = 1;
	public DamageType damageType = DamageType.Melee;
	public float pinpointChance = 0;
	public float piercingChance = 0;
	/// <summary>
	/// Zero or less makes piercing shots use RaycastAll along a line; a positive value uses a
	/// capsule cast plus an overlap sphere of this radius.
	/// </summary>
	public float piercingRadius = -1;
	/// <summary>
	/// Compared against Random.value once per attack, so 0.1 crits on roughly one attack in ten.
	/// </summary>
	public float critChance = 0.1f;
	/// <summary>
	/// On a crit the multiplier is 1 plus this value: damage 2 with critDamage 1 deals 4.
	/// </summary>
	public float critDamage = 1f;
	public bool melee = false;
	public bool ignoreWalls = false;			// don't need visibility check when using melee attacks, since dist is so short

	/// <summary>
	/// Awake clamps this to the pool size, so a weapon with no child bullets fires zero ranged
	/// bullets per attack.
	/// </summary>
	public int bulletsPerShot = 1;
	public int bulletLevel = -1;
	/// <summary>
	/// Fire and hit effects play only when this is 0 or more.
	/// </summary>
	public int weaponEffectLevel = -1;
	public float attackSwingRatio = 0.7f;					// for hand swing and ground punching
	public AnimationClip[] attackAnimationSwap;

	/// <summary>
	/// Pool of the Bullet components found on direct children in Awake, handed out round-robin
	/// through bufferIndex.
	/// </summary>
	private Array bulletBuffer = new Array();
	private int bufferIndex = 0;

	/// <summary>
	/// Stays Off until StartFire or StartSpray sets a mode; Update checks it every frame.
	/// </summary>
	private WeaponFireType firingType = WeaponFireType.Off;
	private GameObject attackTarget = null;
	private Vector3 sprayLocation;
	/// <summary>
	/// Time.time at the start of the last attack; the cooldown is ready once Time.time -
	/// lastFireTime &gt; attackPeriod.
	/// </summary>
	private float lastFireTime = -1;

	private int damageTypeInt;
	/// <summary>
	/// Layer bitmask that every ray, capsule cast and overlap query uses to select enemies.
	/// </summary>
	private int enemyMask;

	private GameObject parentObject;
	private CharacterMover mover;
	private CharacterStatus status;
	private CharacterAnimation charAnim;

	public float[] listedDPS;

	/// <summary>
	/// Set by SetColoredAttackTimer, after which Update tints the owner's health bar background.
	/// </summary>
	private bool colorAttackTimer = false;
	// used for RTS mode when commanding different AIs
	[HideInInspector] public bool disabled = false;
	
	public void Awake()
	{
		GF_Weapon _GF_Weapon = GF_Weapon.Instance;

		if(_GF_Weapon != null && key.Length > 0)
		{
			// A missing row leaves the inspector values in place and only logs a message.
			var row = _GF_Weapon.GetRow(key);
			if(row != null)
			{
				damage = row._DAMAGE;
				attackPeriod = row._ATTACKPERIOD;
				range = row._RANGE;
				accuracy = row._ACCURACY;
				critChance =row._CRITCHANCE;
				critDamage =row._CRITDAMAGE;
				coneAngle =row._CONEANGLE;
				pinpointChance =row._PINPOINTCHANCE;
				piercingChance =row._PIERCINGCHANCE;
				piercingRadius = row._PIERCINGRADIUS;
			}
			else
				Debug.Log("couldn't find google fu row for " + gameObject.name);
		}

		// Integer form of damageType, cached for each ChangeVital call.
		damageTypeInt = (int)damageType;

		if(!weaponObject) {					// if we're self-contained		
			weaponObject = gameObject;
			if(gameObject.layer == LayerMask.NameToLayer("PlayersTeam1")) Debug.Log("no weaponObject for " + gameObject);
		}

		// Each reference falls back to a child named LaunchRef or MuzzleRef, and otherwise to
		// weaponObject itself, so later position reads find an object.
		if(!launchRef) 
			if(weaponObject.transform.Find("LaunchRef"))
				launchRef = weaponObject.transform.Find("LaunchRef").gameObject;
			else launchRef = weaponObject;

		if(!muzzleRef) 
			if(weaponObject.transform.Find("MuzzleRef"))
				muzzleRef = weaponObject.transform.Find("MuzzleRef").gameObject;
			else muzzleRef = weaponObject;

		// ugly workaround for prefab ad-buildable prefabs, find the child bullets automatically
		foreach(Transform child in transform){		
			// Only direct children are scanned, not deeper descendants.
			Bullet bullet = child.GetComponent(typeof(Bullet)) as Bullet;	
			if(bullet) bulletBuffer.Add(bullet);
		}

		foreach(Bullet bullet in bulletBuffer){
			// launchRef was resolved just above, so bullets are normally reparented onto it.
			if(launchRef) bullet.SetParent(launchRef.transform);
			else if(weaponObject) bullet.SetParent(weaponObject.transform);
			else bullet.SetParent(transform); 
		}

		// Weapons on the Zombies layer target the PlayersTeam1 and NPCHuman layers, and every
		// other weapon targets Zombies; each shift sets the bit for one layer index.
		if(gameObject.layer == LayerMask.NameToLayer("Zombies")) enemyMask = (1 << LayerMask.NameToLayer("PlayersTeam1")) | (1 << LayerMask.NameToLayer("NPCHuman"));
		else enemyMask = (1 << LayerMask.NameToLayer("Zombies"));

		// Clamp runs only after the pool is filled, so the upper bound is the real bullet count.
		bulletsPerShot = Mathf.Clamp(bulletsPerShot, 0, bulletBuffer.length);
		coneAngle = Mathf.Clamp(coneAngle, 0, 90) * Mathf.PI / 180;
	}


	// added change color
	public void Update()
	{
		// The bar turns green once the cooldown has elapsed and white while it is cooling down;
		// with periods of 1 second or less it stays green.
		if(colorAttackTimer){
			FloatingHealthBar fhb = status.GetComponent(typeof(FloatingHealthBar)) as FloatingHealthBar;
			if(attackPeriod>1){
				if(Time.time - lastFireTime>attackPeriod)
					fhb.barsBack.color = Color.green;
				else
					fhb.barsBack.color = Color.white;
			}else fhb.barsBack.color = Color.green;
		}
		// servers fight the client's interruptions
		if(Network.isClient) return;			// clients don't control locomotion - updated through networkview direct

		// In Targeted mode the target must have a CharacterStatus and the owner a status, or the
		// mode drops to Off. The owner turns toward the target every frame, but an attack starts
		// only when the cooldown is done, the facing angle is small enough and the target is in
		// horizontal range.
		if(firingType == WeaponFireType.Targeted){
			if(firingType == WeaponFireType.Targeted && attackTarget && attackTarget.GetComponent(typeof(CharacterStatus)) && status){
				CharacterStatus targetStatus = attackTarget.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
				// The shot direction runs from the weapon to the target's hitRef and keeps its
				// height, while the turning direction runs from the mover and is flattened.
				Vector3 attackTargetDirection = targetStatus.hitRef.transform.position - weaponObject.transform.position;
				Vector3 lookDirection = targetStatus.hitRef.transform.position - mover.transform.position;	
				lookDirection.y = 0;
				if(Time.time - lastFireTime >attackPeriod){
					// The squared distances avoid a square root: with range 7 and radius 0.5 the
					// check is against 56.25.
					if(mover.RotationAngleToTarget(lookDirection) < angleMustFaceTarget
					   && new Vector2(attackTargetDirection.x, attackTargetDirection.z).sqrMagnitude < (range+targetStatus.radius) * (range+targetStatus.radius)){
						mover.SetLookTarget(lookDirection);
						StartCoroutine(AttackRoutine(targetStatus, attackTargetDirection));
					}
					else mover.SetLookTarget(lookDirection);
				}
				else mover.SetLookTarget(lookDirection);
			}
			else firingType = WeaponFireType.Off;
		}
		else if(firingType == WeaponFireType.Spray){
			// Spray aims at a fixed point flattened to the horizontal and has no range check; it
			// fires whenever the cooldown is done and the owner faces the point.
			Vector3 attackTargetDirection = sprayLocation - weaponObject.transform.position;
			attackTargetDirection.y = 0;
			if(Time.time - lastFireTime > attackPeriod){
				if(mover.RotationAngleToTarget(attackTargetDirection) < angleMustFaceTarget)
				{			
					mover.SetLookTarget(attackTargetDirection);
					StartCoroutine(AttackRoutine(null, attackTargetDirection));
				}
				else mover.SetLookTarget(attackTargetDirection);
			}
			else mover.SetLookTarget(attackTargetDirection);
		}
	}

	/// <summary>
	/// Running as a coroutine lets the launchDelay wait happen without blocking Update; ranged
	/// damage from this routine is dealt per bullet.
	/// </summary>
	public IEnumerator AttackRoutine(CharacterStatus targetStatus, Vector3 attackTargetDirection)
	{
		// Set before the disabled check, so a disabled weapon still restarts its cooldown.
		lastFireTime = Time.time;
		if(disabled) yield break;

		if(fireEffect && weaponEffectLevel >= 0)
			StartCoroutine(fireEffect.Activate(weaponObject.transform.position, targetStatus ? targetStatus.gameObject : null, status.gameObject, weaponEffectLevel));

		float totalDamage=0;
		bool isCrit=false;
		if(Random.value < critChance){//crit
			totalDamage = damage * (1+critDamage);
			isCrit=true;
		}else{// no crit
			totalDamage = damage;
			isCrit=false;
		}
		// A melee attack makes one accuracy roll against the given target after launchDelay, with
		// no rays and no bullets.
		if(melee){
			if(charAnim) status.networkView.RPC("ResetAttack", RPCMode.All);
			status.SetAttackLockTimer();
			
			if(launchDelay > 0) yield return new WaitForSeconds(launchDelay);
			if(targetStatus && Random.value < accuracy)
				StartCoroutine(targetStatus.ChangeVital((int)Vital.Damage, -1 * totalDamage, status.gameObject, damageDelay, weaponObject.transform.position, attackTarget.transform.position, damageTypeInt));
			networkView.RPC("MuzzleFlash", RPCMode.All, isCrit);
			StartCoroutine(status.OnResponse(BuffResponseType.Attack, status.gameObject));
			StartCoroutine(RaycastEffectRoutine(targetStatus));
		}
		else {
			if(charAnim) status.networkView.RPC("ResetAttack", RPCMode.All);
			status.SetAttackLockTimer();
			
			if(launchDelay > 0) yield return new WaitForSeconds(launchDelay);

			// Rolled once per attack and shared by every bullet in it; when both succeed, the
			// piercing branch wins.
			bool pinpoint = false;
			bool piercing = false;
			if(Random.value < pinpointChance) pinpoint = true;
			if(Random.value < piercingChance) piercing = true;
						
			for(int i=0; i<bulletsPerShot; i++){
				
				// Round-robin: with 3 pooled bullets the index runs 0, 1, 2, 0. An empty slot
				// still advances the index but fires nothing.
				Bullet bullet = bulletBuffer[bufferIndex] as Bullet;
				++bufferIndex;
				if(bufferIndex >= bulletBuffer.length) bufferIndex = 0;	// recycle bullets
				if(!bullet){
					continue;
				}
				
				// fire in a cone, by creating a random orthogonal vector
				Vector3 bulletDirection = attackTargetDirection;
				if(!pinpoint){
					// Crossing with up gives a horizontal perpendicular as long as the aim's
					// horizontal length, so a flat aim of length 5 with a 30° cone shifts the shot
					// up to 2.5 sideways.
					Vector3 orthog = Vector3.Cross(attackTargetDirection, Vector3.up);
					bulletDirection = attackTargetDirection + Mathf.Sin(Random.Range(-coneAngle, coneAngle)) * orthog;
				}
				
				RaycastHit hitInfo = new RaycastHit();
				Vector3 bulletDestination = Vector3.zero;
				if(piercing){
					bulletDirection.y = 0;
					// A piercing shot is flattened, and its bullet always travels the full range
					// from launchRef.
					bulletDestination = launchRef.transform.position + bulletDirection.normalized * range;
					RaycastHit[] hits;
					if(piercingRadius <= 0) hits = Physics.RaycastAll(weaponObject.transform.position, bulletDirection, range + 1, enemyMask);
					else hits = Physics.CapsuleCastAll(weaponObject.transform.position, weaponObject.transform.position, piercingRadius, bulletDirection, range + 1, enemyMask);
					Array hitsTotal = new Array();
					foreach(RaycastHit h in hits) hitsTotal.Add(h);
					if(piercingRadius <= 0){
						// A vertical ray cast from 20 units above, 30 units long, also catches
						// enemies standing at the weapon's own spot.
						hits = Physics.RaycastAll(weaponObject.transform.position + new Vector3(0, 20, 0), new Vector3(0, -1, 0), 30, enemyMask);
						foreach(RaycastHit h in hits) hitsTotal.Add(h);
					}
					else{		// do a capsulecast AND an overlap sphere, bummer - good for sweeper
						// Every non-trigger enemy collider within the radius is damaged as well,
						// on top of the capsule hits, so one target can be damaged by both.
						Collider[] cols = Physics.OverlapSphere(weaponObject.transform.position, piercingRadius, enemyMask);
						for(int ci=0; ci<cols.Length; ci++){
							if(cols[ci].isTrigger) { continue;}
							targetStatus = cols[ci].transform.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
							if(targetStatus && Random.value < accuracy){
								StartCoroutine(targetStatus.ChangeVital((int)Vital.Damage, -1 * totalDamage, status.gameObject, damageDelay, weaponObject.transform.position, cols[ci].transform.position, damageTypeInt));
								StartCoroutine(RaycastEffectRoutine(targetStatus));					
							}
						}
					}
					
					// Each hit makes its own independent accuracy roll.
					foreach(RaycastHit h in hitsTotal){
						hitInfo = h;
						if(piercingRadius <= 0 && !hitInfo.collider.isTrigger){
							continue;
						}
						targetStatus = hitInfo.transform.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
						if(targetStatus && Random.value < accuracy){
							StartCoroutine(targetStatus.ChangeVital((int)Vital.Damage, -1 * totalDamage, status.gameObject, damageDelay, weaponObject.transform.position, hitInfo.point, damageTypeInt));
							StartCoroutine(RaycastEffectRoutine(targetStatus));
						}
					}
				}
				else if(pinpoint){
					// A pinpoint shot skips rays and the accuracy roll, damaging the target at its
					// hitRef or its transform; without a target the bullet just flies along the
					// aim.
					if(targetStatus){
						if(targetStatus && targetStatus.hitRef) bulletDestination = targetStatus.hitRef.transform.position; // use the specific box col accuracy
						else bulletDestination = targetStatus.transform.position;
						StartCoroutine(targetStatus.ChangeVital((int)Vital.Damage, -1 * totalDamage, status.gameObject, damageDelay, weaponObject.transform.position, bulletDestination, damageTypeInt));
						StartCoroutine(RaycastEffectRoutine(targetStatus));
					}
					else bulletDestination = launchRef.transform.position + attackTargetDirection;
					
				}
				else{
					// One ray is cast up to range + 1, with the vertical ray as a fallback; when
					// both miss, hitInfo keeps a null transform.
					if(!Physics.Raycast(weaponObject.transform.position, bulletDirection, out hitInfo, range + 1, enemyMask))
						Physics.Raycast(weaponObject.transform.position + new Vector3(0, 20, 0), new Vector3(0, -1, 0), out hitInfo, 30, enemyMask);

					if(hitInfo.transform){
						// The bullet travels the hit distance measured from weaponObject, laid out
						// from launchRef along the cone-offset direction.
						bulletDestination = launchRef.transform.position + bulletDirection.normalized * (hitInfo.point - weaponObject.transform.position).magnitude;

						targetStatus = hitInfo.transform.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
						if(targetStatus && Random.value < accuracy){
							StartCoroutine(targetStatus.ChangeVital((int)Vital.Damage, -1 * totalDamage, status.gameObject, damageDelay, weaponObject.transform.position, hitInfo.point, damageTypeInt));
							StartCoroutine(RaycastEffectRoutine(targetStatus));
						}
					}
					else bulletDestination = launchRef.transform.position + bulletDirection.normalized * range;
				}

				// The hit loops can reassign targetStatus, so the bullet homes on the last target
				// hit, or on none.
				if(targetStatus) bullet.Fire(targetStatus.gameObject, bulletDestination, status.gameObject, bulletLevel);
				else bullet.Fire(null, bulletDestination, status.gameObject, bulletLevel);

				// Sent once per bullet, so multi-bullet attacks flash and play sound several
				// times.
				networkView.RPC("MuzzleFlash", RPCMode.All, isCrit);

				// The parent is asked to lock movement for 0.2 seconds once per bullet.
				parentObject.SendMessage("LockMovement", 0.2f);			// reactivated testing
				StartCoroutine(status.OnResponse(BuffResponseType.Attack, status.gameObject));
			}

			// After a volley, owners whose CharacterInput is not under rtsControl stop firing and
			// need another StartFire; owners without CharacterInput keep firing on every cooldown.
			if(status.GetComponent<CharacterInput>()
			   && !status.GetComponent<CharacterInput>().rtsControl) StopFire();
		}
	}
	
	/// <summary>
	/// Waits raycastHitEffectDelay, then plays the hit effect on the target if the owner is not
	/// downed and the target still exists.
	/// </summary>
	public IEnumerator RaycastEffectRoutine(CharacterStatus targetStatus){
		yield return new WaitForSeconds(raycastHitEffectDelay);
		if(raycastHitEffect && !status.isDowned() && weaponEffectLevel >= 0 && targetStatus)
			StartCoroutine(raycastHitEffect.Activate(targetStatus.transform.position, targetStatus.gameObject, status.gameObject, weaponEffectLevel));
	}
	
	/// <summary>
	/// This call is ignored while paused or on a client. When the cooldown has passed, a
	/// firingDelay of zero or less attacks at once; otherwise lastFireTime is backdated: with
	/// period 2 and delay 0.5 at time 10 it becomes 8.5, so Update fires after 10.5.
	/// </summary>
	public void StartFire(GameObject target){
		if(Time.timeScale == 0 || Network.isClient) return;
		attackTarget = target;
		firingType = WeaponFireType.Targeted;
		if(Time.time - lastFireTime > attackPeriod){			// kludgey for non networked compatibility
			if(firingDelay <= 0){
				CharacterStatus targetStatus = attackTarget.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
				Vector3 attackTargetDirection = targetStatus.hitRef.transform.position - weaponObject.transform.position;
				StartCoroutine(AttackRoutine(targetStatus, attackTargetDirection));
			}
			else lastFireTime = Time.time - (attackPeriod - firingDelay);
		}
	}
	/// <summary>
	/// Only the mode changes; an AttackRoutine that is already running finishes.
	/// </summary>
	public void StopFire(){
		firingType = WeaponFireType.Off;
	}
	/// <summary>
	/// Follows the same cooldown and firingDelay timing as StartFire, aiming at a flattened point.
	/// </summary>
	public void StartSpray(Vector3 location){
		if(Time.timeScale == 0 || Network.isClient) return;
		firingType = WeaponFireType.Spray;
		sprayLocation = location;
		if(Time.time - lastFireTime > attackPeriod){			// kludgey for non networked compatibility
			if(firingDelay <= 0){
				Vector3 attackTargetDirection = sprayLocation - weaponObject.transform.position;
				attackTargetDirection.y = 0;
				StartCoroutine(AttackRoutine(null, attackTargetDirection));
			}
			else lastFireTime = Time.time - (attackPeriod - firingDelay);
		}
	}

	/// <summary>
	/// Changes the target without changing the firing mode.
	/// </summary>
	public void SetAttackTarget(GameObject target){
		attackTarget = target;
	}
	
	/// <summary>
	/// Caches the owner's components, which Update and AttackRoutine use, and puts weaponObject in
	/// the owner's weapon attach slot.
	/// </summary>
	public void SetParentObject(GameObject parent){
		parentObject = parent;
		mover = parentObject.GetComponent(typeof(CharacterMover)) as CharacterMover;
		status = parentObject.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
		charAnim = parentObject.GetComponent(typeof(CharacterAnimation)) as CharacterAnimation;
		if(weaponObject) status.bodyAttachRef[(int)AttachRef.Weapon] = weaponObject;//修改枪的位置
	}

	[RPC]
	public void MuzzleFlash(bool isCrit){
		if(muzzleRef){
			if(muzzleRef.GetComponentInChildren(typeof(MuzzleAnimate))) (muzzleRef.GetComponentInChildren(typeof(MuzzleAnimate)) as MuzzleAnimate).MuzzleFire(muzzleFlashDuration);
			if(muzzleRef.GetComponentInChildren(typeof(MinigunSpin))) (muzzleRef.GetComponentInChildren(typeof(MinigunSpin)) as MinigunSpin).SpinMinigun(muzzleFlashDuration);
		}		
		PlaySoundWeapon(isCrit);
		if(Network.isClient) lastFireTime = Time.time;
	}

	public void PlaySoundWeapon(bool isCrit){
		// A crit with a separate sound group plays the normal sound at 0.6 volume and layers the
		// crit group on top.
		if(!isCrit || fireSoundGroup == critSoundGroup || critSoundGroup==null)//判断是不是暴击或者暴击音效和普通音效相同
			MasterAudio.PlaySound3DAtVector3AndForget(fireSoundGroup, transform.position);
		else{
			MasterAudio.PlaySound3DAtVector3AndForget(fireSoundGroup, transform.position, 0.6f);
			MasterAudio.PlaySound3DAtVector3AndForget("Weapon_Crit", transform.position, 1.0f, null, 0f, critSoundGroup);
		}
	}

	// these are kluges for RTS mode
	public void DisableWeapon(){
		// Hides the weapon, its mesh and pooled bullets; firingType is left unchanged.
		weaponObject.SetActive(false);
		weaponSkinnedMeshRenderer.SetActive(false);
		foreach(Bullet bullet in bulletBuffer){
			bullet.gameObject.SetActive(false);
		}
	}

	public void EnableWeapon(){
		weaponObject.SetActive(true);
		weaponSkinnedMeshRenderer.SetActive(true);
		foreach(Bullet bullet in bulletBuffer){
			bullet.gameObject.SetActive(true);
		}
		if(charAnim){
			// Non-null swap clips replace the attack animation at the same index, only within the
			// length of that array.
			for(int i=0; i<attackAnimationSwap.Length; i++){
				if(attackAnimationSwap[i] && i < charAnim.attackAnimation.Length){
					charAnim.attackAnimation[i] = attackAnimationSwap[i];
				}		
			}
		}
	}
	
	public void SetColoredAttackTimer(NetworkPlayer player, CharacterStatus _status){
		// The tint is enabled only for the local player, and only when the given status has a
		// health bar with barsBack.
		if(_status && player!=null && Network.player==player){
			FloatingHealthBar fhb = _status.GetComponent(typeof(FloatingHealthBar)) as FloatingHealthBar;
			if(fhb && fhb.barsBack) colorAttackTimer = true;
		}
	}

	/// <summary>
	/// This places lastFireTime exactly one period back; since the checks use a strict &gt;, the
	/// cooldown passes on the next frame in which time has advanced.
	/// </summary>
	public void ResetAttackTimer(){lastFireTime = Time.time - attackPeriod;}
}

/// <summary>
/// Off is the idle mode; Update reads Targeted and Spray to choose how it aims.
/// </summary>
public enum WeaponFireType{Targeted, Spray, Off}
