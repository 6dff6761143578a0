/*
 * Drives a Unity legacy Animation component from a single character state value. Awake finds the
 * Animation on a child and, for avatars, fills the skill clips by state name. Start sets speeds
 * and wrap modes and swaps missing clips for fallbacks, so later lookups by name resolve. State
 * changes arrive through the RPC methods startAnimation and ResetAttack. While the time set by
 * lockAnimation has not passed, a new state waits in _pendingCharState, and Update promotes it
 * once the lock ends. On each frame where the character is visible, Update cross-fades to the
 * current state's clip and stores its name in currentAnimString, which GetAnimTime reads.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent(typeof(CharacterMover))]
[RequireComponent(typeof(CharacterStatus))]

public class CharacterAnimation : MonoBehaviour
{
	//members
	public AnimationClip idleAnimation;
	
	public AnimationClip walkAnimation;
	
	public AnimationClip runAnimation;
	
	public AnimationClip[] attackAnimation;
	
	public AnimationClip deathAnimation;
	
	public AnimationClip[] skillAnimation;
	
	public AnimationClip downedAnimation;
	
	public AnimationClip tauntAnimation;
	
	public float idleAnimationSpeed = 1f;
	
	public float walkMaxAnimationSpeed = 0.75f;
	
	public float runMaxAnimationSpeed = 1f;
	
	public float deathAnimationSpeed = 1;
	
	public float[] skillAnimationSpeed = new float[] {1f};
	
	public float downedAnimationSpeed = 1;
	
	public float tauntAnimationSpeed = 1;
	
	public bool broadcastAnimationState;
	
	public GameObject broadcastTarget;
	
	[HideInInspector]
	public String currentAnimString;
	
	Animation _animation;
	
	private CharacterMover mover;
	
	private CharacterStatus status;
	
	private Weapon weapon;
	
	/// <summary>
	/// Time.time until which incoming states are deferred; set by lockAnimation and started at
	/// Time.time in Start so the first state applies at once.
	/// </summary>
	private float animLockEnd;
	
	private CharacterState _characterState;
	
	/// <summary>
	/// State held back during a lock; CharacterState.None marks that nothing is waiting.
	/// </summary>
	private CharacterState _pendingCharState;
	
	//keep track of attack timing
	private float attackStartTime;
	
	/// <summary>
	/// Index into attackAnimation, picked at random by ResetAttack and sent with CharAttackStart.
	/// </summary>
	private int attackAnimationIndex;
	
	public void Awake ()
	{
		// Direct children are searched first, and the last matching child wins;
		// GetComponentInChildren is used only if no direct child has one.
		foreach (Transform t in transform)
		{
			if (t.GetComponent(typeof(Animation)))
			{
				_animation = (Animation) t.GetComponent(typeof(Animation));
			}
		}
		if (!_animation)
		{
			_animation = (Animation) GetComponentInChildren(typeof(Animation));
		}
		status = (CharacterStatus) GetComponent(typeof(CharacterStatus));
		mover = (CharacterMover) GetComponent(typeof(CharacterMover));

		if (status.isAvatar)
		{
			// For avatars the inspector list is replaced. The order matches states Skill0 to
			// Skill10, which Update maps to SkillAnim indexes 0 to 10. The speeds on the next line
			// are parallel by index, so index 8 (Barrage) plays at 0.5.
			skillAnimation = new AnimationClip[] {_animation["PC_Skill_Grenade_Launch"].clip, _animation["PC_Skill_Grenade_Throw"].clip, _animation["PC_Skill_Heal"].clip, _animation["PC_Skill_Kick"].clip, _animation["PC_Skill_Slash"].clip, _animation["PC_Skill_Steroids"].clip, _animation["PC_Skill_RocketJump"].clip, _animation["PC_Skill_RocketJump_Reverse"].clip, _animation["PC_Skill_Barrage"].clip, _animation["PC_Skill_BodySlam"].clip, _animation["PC_Skill_Revive"].clip};
			skillAnimationSpeed = new float[] {1f, 1f, 1f, 1f, 1f, 0.8f, 1f, 1f, 0.5f, 1f, 1f};
		}
	}
	
	public void Start ()
	{
		weapon = status.GetWeapon();
		animLockEnd = Time.time;
		if (!_animation)
		{
			Debug.Log("The character you would like to control doesn't have animations. Moving her might look weird.");
			return;
		}
		if (!idleAnimation)
		{
			Debug.Log("no idle animation, so can't finish initializing animations");
			return;
		}
		_animation[idleAnimation.name].speed = idleAnimationSpeed;
		_animation[idleAnimation.name].wrapMode = WrapMode.Loop;
		// Missing walk falls back to idle and missing run falls back to walk, which may itself be
		// idle, so Update's lookups by name always resolve; a fallback keeps the settings of the
		// clip it reuses.
		if (!walkAnimation)
		{
			walkAnimation = idleAnimation;
		}
		else
		{
			_animation[walkAnimation.name].speed = walkMaxAnimationSpeed;
			_animation[walkAnimation.name].wrapMode = WrapMode.Loop;
		}
		if (!runAnimation)
		{
			runAnimation = walkAnimation;
		}
		else
		{
			_animation[runAnimation.name].speed = runMaxAnimationSpeed;
			_animation[runAnimation.name].wrapMode = WrapMode.Loop;
		}
		// An empty list becomes just idle and null entries become idle; ClampForever holds the
		// last frame instead of looping.
		if (attackAnimation.Length <= 0)
		{
			attackAnimation = new AnimationClip[] {idleAnimation};
		}
		else
		{
			for (int anim = 0; anim < attackAnimation.Length; anim++)
			{
				if (!attackAnimation[anim])
				{
					attackAnimation[anim] = idleAnimation;
				}
				_animation[attackAnimation[anim].name].wrapMode = WrapMode.ClampForever;
				_animation[attackAnimation[anim].name].speed = 1f;
			}
		}
		if (deathAnimation)
		{
			_animation[deathAnimation.name].speed = deathAnimationSpeed;
			_animation[deathAnimation.name].wrapMode = WrapMode.ClampForever;
		}
		if (skillAnimation.Length <= 0)
		{
			skillAnimation = new AnimationClip[] {idleAnimation};
		}
		else
		{
			// Entries past the end of skillAnimationSpeed get speed 1.
			for (int anim = 0; anim < skillAnimation.Length; anim++)
			{
				if (!skillAnimation[anim])
				{
					skillAnimation[anim] = idleAnimation;
				}
				_animation[skillAnimation[anim].name].wrapMode = WrapMode.ClampForever;
				if (anim < skillAnimationSpeed.Length)
				{
					_animation[skillAnimation[anim].name].speed = skillAnimationSpeed[anim];
				}
				else
				{
					_animation[skillAnimation[anim].name].speed = 1f;
				}
			}
		}
		// When the taunt falls back to attackAnimation[0], the next lines switch that shared state
		// to Loop, overriding the ClampForever set above.
		if (!tauntAnimation)
		{
			tauntAnimation = attackAnimation[0];
		}
		_animation[tauntAnimation.name].wrapMode = WrapMode.Loop;
		_animation[tauntAnimation.name].speed = tauntAnimationSpeed;
	}
	
	public void Update ()
	{
		if (!_animation || !status.isVisible)
		{
			return;
		}
		
		// A pending state is applied only once the lock has strictly passed, then cleared.
		if (_pendingCharState != CharacterState.None && Time.time > animLockEnd)
		{
			_characterState = _pendingCharState;
			_pendingCharState = CharacterState.None;
		}
		
		//step animation speed towards speed of Avatar
		if (Network.isClient)
			if (_characterState == CharacterState.Walking)
				_animation[walkAnimation.name].speed = Mathf.Lerp(_animation[walkAnimation.name].speed, walkMaxAnimationSpeed, mover.speedSmoothing * Time.deltaTime);
			else
				_animation[walkAnimation.name].speed = Mathf.Lerp(_animation[walkAnimation.name].speed, 0, mover.speedSmoothing * Time.deltaTime);
		
		switch (_characterState)
		{
		case CharacterState.Walking:
			if (Network.isServer)
			{
				// The 0.01 keeps the divisor above zero. Lerp clamps v to 0..1, so speed 2 with
				// walkSpeed 4 gives v≈0.499 and an animation speed of about 0.374 when the maximum
				// is 0.75.
				float v = mover.GetSpeed() / (mover.walkSpeed + 0.01f);
				_animation[walkAnimation.name].speed = Mathf.Lerp(0f, walkMaxAnimationSpeed, v);
			}
			_animation.CrossFade(walkAnimation.name);
			currentAnimString = walkAnimation.name;				
			break;
		case CharacterState.Running:
			_animation[runAnimation.name].speed = runMaxAnimationSpeed;
			_animation.CrossFade(runAnimation.name);
			currentAnimString = runAnimation.name;
			break;
		case CharacterState.Death:
			_animation[deathAnimation.name].speed = deathAnimationSpeed;
			_animation.CrossFade(deathAnimation.name);
			currentAnimString = deathAnimation.name;
			break;
		case CharacterState.Downed:
			_animation[downedAnimation.name].speed = downedAnimationSpeed;
			_animation.CrossFade(downedAnimation.name);
			currentAnimString = downedAnimation.name;
			break;
		case CharacterState.Attacking:
			// Without a weapon, or with a swing ratio of 1 or more, the first clip plays at the
			// speed set in Start with no timing.
			if (!weapon || weapon.attackSwingRatio >= 1f)
			{
				_animation.CrossFade(attackAnimation[0].name);
				currentAnimString = attackAnimation[0].name;
			}
			else
			{
				// Only the swing part of the attack period animates, and the clip is stretched to
				// fit it. With a period of 1 and a ratio of 0.5, animLen is 0.5, so a 1 second
				// clip plays at speed 2. After that window, idle plays until the next ResetAttack.
				float animLen = weapon.attackPeriod * weapon.attackSwingRatio;
				if (Time.time < attackStartTime + animLen)
				{
					_animation.CrossFade(attackAnimation[attackAnimationIndex].name);
					_animation[attackAnimation[attackAnimationIndex].name].speed = _animation[attackAnimation[attackAnimationIndex].name].length / animLen;
					currentAnimString = attackAnimation[attackAnimationIndex].name;
				}
				else
				{
					_animation.CrossFade(idleAnimation.name);
					currentAnimString = idleAnimation.name;
				}
			}
			break;
		// SkillAnim ignores indexes beyond skillAnimation, so states such as Skill11 to Skill19
		// leave the current clip and currentAnimString unchanged unless the array is long enough.
		case CharacterState.Skill0_GrenadeLaunch:
			SkillAnim(0);
			break;
		case CharacterState.Skill1_GrenadeThrow:
			SkillAnim(1);
			break;
		case CharacterState.Skill2_Heal:
			SkillAnim(2);
			break;
		case CharacterState.Skill3_Kick:
			SkillAnim(3);
			break;
		case CharacterState.Skill4_Slash:
			SkillAnim(4);
			break;
		case CharacterState.Skill5_Steroids:
			SkillAnim(5);
			break;
		case CharacterState.Skill6_RocketJump:
			SkillAnim(6);
			break;
		case CharacterState.Skill7_RocketJumpReverse:
			SkillAnim(7);
			break;
		case CharacterState.Skill8_Barrage:
			SkillAnim(8);
			break;
		case CharacterState.Skill9_BodySlam:
			SkillAnim(9);
			break;
		case CharacterState.Skill10_Revive:
			SkillAnim(10);
			break;
		case CharacterState.Skill11:
			SkillAnim(11);
			break;
		case CharacterState.Skill12:
			SkillAnim(12);
			break;
		case CharacterState.Skill13:
			SkillAnim(13);
			break;
		case CharacterState.Skill14:
			SkillAnim(14);
			break;
		case CharacterState.Skill15:
			SkillAnim(15);
			break;
		case CharacterState.Skill16:
			SkillAnim(16);
			break;
		case CharacterState.Skill17:
			SkillAnim(17);
			break;
		case CharacterState.Skill18:
			SkillAnim(18);
			break;
		case CharacterState.Skill19:
			SkillAnim(19);
			break;			
		case CharacterState.Taunt:
			_animation[tauntAnimation.name].speed = tauntAnimationSpeed;
			_animation.CrossFade(tauntAnimation.name);
			currentAnimString = tauntAnimation.name;
			break;
		// Idle, None and any state without its own case play idle.
		case CharacterState.Idle:
		default:
			_animation[idleAnimation.name].speed = idleAnimationSpeed;
			_animation.CrossFade(idleAnimation.name);
			currentAnimString = idleAnimation.name;
			break;
		}
	}
	
	public void SkillAnim (int index)
	{
		// Speed is reapplied on each call, with the same fallback to 1 that Start uses.
		if (index < skillAnimation.Length)
		{
			if (index < skillAnimationSpeed.Length)
			{
				_animation[skillAnimation[index].name].speed = skillAnimationSpeed[index];
			}
			else
			{
				_animation[skillAnimation[index].name].speed = 1f;
			}
			_animation.CrossFade(skillAnimation[index].name);
			currentAnimString = skillAnimation[index].name;
		}
	}
	
	[RPC]
	public void startAnimation (int anim)
	{
		// While locked, _characterState keeps its old value, so the broadcast below reports the
		// old state.
		if (Time.time < animLockEnd)
		{
			_pendingCharState = (CharacterState) anim;
		}
		else
		{
			_characterState = (CharacterState) anim;
		}
		
		if (weapon)
		{
			// Placing the start one full period back means the swing window in Update, which is
			// shorter than a period, has already ended. An Attacking state set here therefore
			// shows idle until ResetAttack starts a swing.
			attackStartTime = Time.time - weapon.attackPeriod;
		}
		
		// Attacks send their clip index and other states send the state value, to broadcastTarget
		// if set or else to this object's hierarchy; DontRequireReceiver avoids an error when
		// nothing listens.
		if (broadcastAnimationState)
		{
			if (_characterState == CharacterState.Attacking)
			{
				if (broadcastTarget)
				{
					broadcastTarget.BroadcastMessage("CharAttackStart", attackAnimationIndex, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					BroadcastMessage("CharAttackStart", attackAnimationIndex, SendMessageOptions.DontRequireReceiver);
				}
			}
			else if (broadcastTarget)
			{
				broadcastTarget.BroadcastMessage("CharAnimStart", _characterState, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				BroadcastMessage("CharAnimStart", _characterState, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	[RPC]
	public void lockAnimation (float time)
	{
		// Replaces any earlier end time, so a shorter lock can cut a longer one short.
		animLockEnd = Time.time + time;
	}
	
	[RPC]
	public void ResetAttack ()
	{
		if (Time.time < animLockEnd)
		{
			_pendingCharState = CharacterState.Attacking;
		}
		else
		{
			_characterState = CharacterState.Attacking;
		}
		
		attackStartTime = Time.time;
		// The float overload of Random.Range can return its maximum, so the 0.001 keeps the
		// truncated result below Length. For 3 clips this gives 0..2.999, which casts to 0, 1 or
		// 2.
		attackAnimationIndex = (int) UnityEngine.Random.Range(0f, attackAnimation.Length - 0.001f);
		// Restarting from time zero makes a repeated attack on the same clip replay instead of
		// staying clamped on its last frame.
		_animation.Rewind(attackAnimation[attackAnimationIndex].name);
		
		if (broadcastAnimationState)
		{
			if (broadcastTarget)
			{
				broadcastTarget.BroadcastMessage("CharAttackStart", attackAnimationIndex, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				BroadcastMessage("CharAttackStart", attackAnimationIndex, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public bool animIsLocked ()
	{
		return Time.time < animLockEnd;
	}
	
	public CharacterState GetAnimation ()
	{
		return _characterState;
	}
	
	public String GetAnimString ()
	{
		return currentAnimString;
	}
	
	public float GetAnimTime ()
	{
		// Returns 0 when there is no Animation or no state named currentAnimString.
		if (_animation && _animation[currentAnimString])
		{
			return _animation[currentAnimString].time;
		}
		else
		{
			return 0;
		}
	}

	public bool CheckAnimation (CharacterState state)
	{
		// True only when the state is neither current nor pending, so callers can tell whether
		// asking for it would be new.
		bool checkState = _characterState != state;

		if (checkState)
		{
			checkState = _pendingCharState != state;
		}

		return checkState;
	}
}
