/*
 * Runs a timed series of effects from one object, only where Network.isClient is false. Each entry
 * in effectArray fires after its time offset, at a point and on a target chosen by its targeting
 * settings. Nothing fires until unlocked is set, either in the inspector or by Reset, which
 * restarts all timers. When the duration timer passes, the end effects run and the object is then
 * either destroyed or locked again. SetParameters supplies the target, owner and level, and the
 * level picks which duration and period values apply.
 */
using UnityEngine;

[System.Serializable] public class PersistentManager : MonoBehaviour {
	public Persistent[] effectArray;
	public EffectClass[] endEffects;
	public bool periodic;
	public float[] period = new float[1];
	public float[] duration = new float[1];
	public PersistentParent persistentParent = PersistentParent.Unchanged;
	public bool destroyWithOriginalParent = true;
	public bool unlocked;
	public bool uninterruptable;
	public bool destroyAfterOnce;
	
	private int effectLevel;
	private GameObject effectTarget;
	private GameObject owner;
	
	private float eventTimer;
	private float periodicTimer;
	private int periodLevel;
	private float durationTimer;
	private int durationLevel;
	private int effectIncrement;
	
	private Transform originalParent;

	public void Awake(){
		if (effectArray.Length <= 0) {
			Debug.Log("effect array length too short");
		} else {
			originalParent = transform.parent;
			if (originalParent == null) {
				// With no parent at start there is nothing to follow, so the destroy-with-parent
				// check is turned off.
				destroyWithOriginalParent = false;
			}
		
			effectIncrement = 0;	
			eventTimer = Time.time + effectArray[effectIncrement].timeOffset;
			
			// An empty duration or period array is replaced by a single zero, so index 0 always
			// exists.
			if (duration.Length <= 0) {
				duration = new float[1];
			}
			if (period.Length <= 0) {
				period = new float[1];
			}
				
			if (unlocked && !(durationTimer > 0)) {
				durationTimer = Time.time + duration[0];
			}
			if (periodic && !(periodicTimer > 0)) {
				periodicTimer = Time.time + period[0];
			}
		}
	}

	public void Update(){
		if (Network.isClient) {
			return;
		}
		
		if (!unlocked) return;
		
		// Unity's null comparison is true once the original parent has been destroyed.
		if (destroyWithOriginalParent && originalParent == null) {
			Destroy(gameObject);
		}
		
		if (PersistentExpired()) {	
			foreach (EffectClass effect in endEffects){
				if (effect) StartCoroutine(effect.Activate(transform.position, effectTarget, owner, effectLevel));
			}

			if (destroyAfterOnce) {
				Destroy(gameObject);
			} else {
				unlocked = false;
			}
		}
		else {	
			// Each new period restarts the series from its first entry.
			if (periodic && Time.time > periodicTimer){
				effectIncrement = 0;
				periodicTimer = Time.time + period[periodLevel];
				eventTimer = Time.time + effectArray[effectIncrement].timeOffset;
			} 
			
			// This is a loop rather than an if, so several entries that fall due within one frame
			// all fire in that frame.
			while (Time.time >= eventTimer){
				Vector3 offsetPosition = transform.TransformDirection(effectArray[effectIncrement].locationOffset);
				Vector3 offsetPositionFlat = new Vector3(offsetPosition.x, 0, offsetPosition.z);
				// Dividing by the cosine of the offset's elevation makes its horizontal length
				// equal its full length. For example, a world offset of (0, 1, 1) becomes about
				// (0, 1.41, 1.41).
				offsetPosition /= Mathf.Abs(Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(offsetPosition, offsetPositionFlat)));
				
				// A missing owner or target defaults to this object.
				if (!owner) owner = gameObject;
				if (!effectTarget) effectTarget = gameObject;
				

				Vector3 targetPosition = transform.position + offsetPosition;
				GameObject targetGameObject = null;
				switch (effectArray[effectIncrement].targetingLocation){
				case TargetingLocation.Other:
					targetPosition = effectTarget.transform.position + offsetPosition;
					break;
				case TargetingLocation.Self:
					targetPosition = owner.transform.position + offsetPosition;
					break;
				case TargetingLocation.Effect:
					
				default:
					targetPosition = transform.position + offsetPosition;
					break;
				}
						
				switch (effectArray[effectIncrement].targetingTarget){
				case TargetingTarget.Other:
					targetGameObject = effectTarget;
					break;
				case TargetingTarget.Self:
					targetGameObject = owner;
					break;
				case TargetingTarget.Null:
					
				default:
					targetGameObject = null;
					break;
				}
	
				StartCoroutine(((EffectClass)effectArray[effectIncrement].effectGO.GetComponent(typeof(EffectClass))).Activate(targetPosition, targetGameObject, owner, effectLevel));
				
				// After the last entry the index stays there, and the next event waits for the
				// duration value of this level.
				if (effectIncrement >= effectArray.Length - 1) {
					eventTimer = Time.time + duration[durationLevel];
				} else {
					effectIncrement++;
					eventTimer = Time.time + effectArray[effectIncrement].timeOffset;
				}
			}
		}
	}

	public void SetParameters(GameObject target, GameObject owner, int level){
		effectTarget = target;
		this.owner = owner;
		if (owner) gameObject.layer = owner.layer;
		
		
		// Parenting only changes when the object already has a parent.
		if (transform.parent) {
			switch (persistentParent){
			case PersistentParent.None:
				transform.parent = null;
				break;
			case PersistentParent.Target:
				if (effectTarget) {
					transform.parent = effectTarget.transform;
					transform.localPosition = Vector3.zero;
				}
				break;
			case PersistentParent.Owner:
				if (owner) {
					transform.parent = owner.transform;
					transform.localPosition = Vector3.zero;
				}
				break;
			case PersistentParent.Unchanged:
				break;
			}
		}	
		
		effectLevel = level;
		// The level is clamped into each array. For example, level 3 with two duration values uses
		// duration[1].
		durationLevel = Mathf.Clamp(effectLevel, 0, duration.Length - 1);
		periodLevel = Mathf.Clamp(effectLevel, 0, period.Length - 1);
	}

	public void Reset(){
		effectIncrement = 0;
		// Uses the level indexes set by SetParameters, which are 0 if it was never called.
		eventTimer = Time.time + effectArray[effectIncrement].timeOffset;
		durationTimer = Time.time + duration[durationLevel];
		periodicTimer = Time.time + period[periodLevel];
		unlocked = true;
	}
	
	public bool PersistentExpired(){
		return (Time.time > durationTimer);
	}
	
	public bool CanActivate(){
		// True when the effect can be interrupted or its duration has run out.
		return !uninterruptable || (uninterruptable && PersistentExpired());
	}
	
	public void StopChanneling(){
		unlocked = false;
		// Also stops any PersistentManager held as persistentObject by an EffectPersistent in the
		// entries, which in turn repeats this through its own effect array.
		foreach (Persistent persistent in effectArray) {
			if (persistent.effectGO && persistent.effectGO.GetComponent(typeof(EffectPersistent))) {
				EffectPersistent persistentEffect = (EffectPersistent)persistent.effectGO.GetComponent(typeof(EffectPersistent));
				if (persistentEffect && persistentEffect.persistentObject && persistentEffect.persistentObject.GetComponent(typeof(PersistentManager))) {
					((PersistentManager)persistentEffect.persistentObject.GetComponent(typeof(PersistentManager))).StopChanneling();
				}
			}
		}
	}
	
	public float GetDurationTimer() {
		return durationTimer;
	}
	
	
}
