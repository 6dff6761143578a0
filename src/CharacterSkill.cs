using UnityEngine;
using System;
using System.Collections;
using GoogleFu;

[System.Serializable]
[RequireComponent(typeof(CharacterStatus))]
public class CharacterSkill : MonoBehaviour
{
	public GameObject chosenActivePrefab;
	public GameObject rangeObject;
	public GameObject[] skillCursorObjects;
	public ActiveSkill[] activeSkills;
	public ActiveSkill[] secondaryActive;
	public BuffID[] passiveSkills;
	public BuffID[] secondaryPassive;
	[HideInInspector]
	public bool silenced;
	private ActiveChooser activeChooser;
	private int enemyMask;
	private int friendMask;
	private CharacterMover mover;
	private CharacterStatus status;
	private float skillLockEndTime;
	private int numberActiveSkills;
	[HideInInspector]
	public int skillBarActiveSkills = 5;
	[HideInInspector]
	public SkillSet currentSkill = SkillSet.Q;
	[HideInInspector]
	public GameObject currentCursor;
	[HideInInspector]
	public Vector3 currentLocation;
	[HideInInspector]
	public GameObject currentTarget;
	public virtual void Awake (){
		//assign at top for convenience
		mover = GetComponent("CharacterMover") as CharacterMover;
		status = GetComponent("CharacterStatus") as CharacterStatus;
		
		GF_ActiveSkills skillTable = GF_ActiveSkills.Instance;
		if (skillTable != null){
			foreach (ActiveSkill skill in this.activeSkills){
				// Skills without a key keep the values set in the inspector.
				if (skill == null || (skill.key).Length <= 0) {
					continue;
				}
				GF_ActiveSkillsRow row = skillTable.GetRow(skill.key);
				if (row != null){
					// Each array has four entries, one per level. Later lookups clamp the level
					// into these bounds.
					skill.range = new float[]{row._RANGE0,row._RANGE1,row._RANGE2,row._RANGE3};
					skill.cooldown = new float[]{row._COOLDOWN0,row._COOLDOWN1,row._COOLDOWN2,row._COOLDOWN3};
					skill.cost = new int[]{row._COST0,row._COST1,row._COST2,row._COST3};
				} else Debug.Log("couldn't find google fu row for " + skill.name);
			}			
			foreach (ActiveSkill skill in this.secondaryActive){
				if (skill == null || (skill.key).Length <= 0) {
					continue;
				}
				GF_ActiveSkillsRow row = skillTable.GetRow(skill.key);
				if (row != null){
					skill.range = new float[]{row._RANGE0,row._RANGE1,row._RANGE2,row._RANGE3};
					skill.cooldown = new float[]{row._COOLDOWN0,row._COOLDOWN1,row._COOLDOWN2,row._COOLDOWN3};
					skill.cost = new int[]{row._COST0,row._COST1,row._COST2,row._COST3};
				} else Debug.Log("couldn't find google fu row for " + skill.name);
			}
		}
		//retrieve the number of skills the character has
		this.numberActiveSkills = (this.activeSkills).Length;
		
		//set skill check bitmasks, for enemy/friend checks
		if (this.gameObject.layer == LayerMask.NameToLayer("Zombies")){
			// Each layer becomes one bit. Zombies treat players and NPC humans as enemies, and
			// everyone else treats zombies as enemies.
			this.enemyMask = 1 << LayerMask.NameToLayer("PlayersTeam1") | 1 << LayerMask.NameToLayer("NPCHuman");
			this.friendMask = 1 << LayerMask.NameToLayer("Zombies");
		} else {
			this.enemyMask = 1 << LayerMask.NameToLayer("Zombies");
			this.friendMask = 1 << LayerMask.NameToLayer("PlayersTeam1") | 1 << LayerMask.NameToLayer("NPCHuman");
		}
		
		// Only the server creates the chooser over the network and keeps a reference to it.
		if (Network.isServer && chosenActivePrefab){
			GameObject child = Network.Instantiate(chosenActivePrefab, transform.position, transform.rotation, 0) as GameObject; 
			activeChooser = child.GetComponent("ActiveChooser") as ActiveChooser;
			child.transform.parent = this.transform.Find("ExtraData");
			child.transform.localPosition = new Vector3(0, 0, 0);
			child.transform.localEulerAngles = new Vector3(0,0,0);
		}
	}
	//This function applies one of the assigned passives, with the index from the skill bar offset by the number of active skills
	public virtual void ApplyPassiveSkill(int index){
		// Bar slots below skillBarActiveSkills are actives, so a bar index of 6 with the default
		// of 5 maps to passive slot 1. Negative results, or results past the passive array, apply
		// nothing.
		int passiveIndex = index - skillBarActiveSkills;
		if (passiveIndex >= (this.passiveSkills).Length || passiveIndex < 0 || index < 0) return;
		
		Buff newBuff = new Buff();
		newBuff.buffID = this.passiveSkills[passiveIndex];
		// The level is read by the bar index, not the passive index, so skillLevels holds actives
		// and passives in one run.
		if (index < (this.status.skillLevels).Length) newBuff.level = this.status.skillLevels[index];
		else newBuff.level = 0;
		// The old untimed buff in this slot is removed first, so reapplying replaces it rather
		// than stacking a second copy.
		this.status.RemoveUntimedBuff(passiveIndex);
		UnityScript.Lang.Array newBuffs = new UnityScript.Lang.Array();
		newBuffs.Add(newBuff);
		this.status.AddUntimedBuff(newBuffs, passiveIndex);
		return;
	}
	//This function is called on button down and creates the cursor
	public virtual void ButtonDown(Vector3 mousePoint, NetworkPlayer player, SkillSet skill, Vector3 cameraPoint){
		if (!this.ActiveSkillAvailable((int)skill)) return;
		if (this.activeSkills[(int)skill].interfaceType == SkillInterfaceType.SelfTargetInstant){ 
			// Unless quickCast is on, a self-targeted instant skill casts on press instead of
			// waiting for release.
			if ((CharacterInput)this.GetComponent("CharacterInput") && !((CharacterInput)this.GetComponent("CharacterInput")).quickCast) this.ButtonUp(mousePoint, player, skill, cameraPoint); //if self targeted, then we just cast
		}
		int skillIndex = (int)skill;
		SkillCursor cursor = this.activeSkills[(int)skill].cursor;
		
		if (this.skillCursorObjects.Length > (int)cursor.cursorType && this.skillCursorObjects[(int)cursor.cursorType]){
			if (cursor.cursorType == CursorType.Range && (this.activeSkills[(int)skill].range).Length > 0){ //range cursor
				int index;
				// The level is clamped into the range array, so level 5 with four entries uses
				// index 3, and a negative (unlearned) level uses index 0.
				if ((int)skill < (this.status.skillLevels).Length) index = Mathf.Clamp(this.status.skillLevels[(int)skill], 0, (this.activeSkills[(int)skill].range).Length - 1);
				else index = 0;
				// A skill whose range at this level is zero or less gets no range cursor.
				if (this.activeSkills[(int)skill].range[index] > 0){
					this.CreateCursor(mousePoint, skillIndex, player);
				}
			} else {
				this.CreateCursor(mousePoint, skillIndex, player);
			}
		}
	}
	
	
	//This function is called on button up and casts the actives, sets the commands in charstatus
	public virtual void ButtonUp(Vector3 mousePoint, NetworkPlayer player, SkillSet skill, Vector3 cameraPoint){
		//send a message to destroy the cursor, and if they receive it they will destroy it locally
		if (Network.player == player) this.DestroyCursor();
		else this.networkView.RPC("DestroyCursor", player);
		// The cursor is hidden before the availability check, so releasing an unusable skill still
		// clears it.
		if (!this.ActiveSkillAvailable((int)skill)) return;
		this.currentSkill = skill;
		int index;
		if ((int)skill < (this.status.skillLevels).Length) index = Mathf.Clamp(this.status.skillLevels[(int)skill], 0, (this.activeSkills[(int)skill].range).Length - 1);
		else index = 0;
		//assign variables
		SkillInterfaceType skillType = this.activeSkills[(int)skill].interfaceType;
		if (skillType == SkillInterfaceType.TargetCursor){//target the cursor
			GameObject hitObject = null;
			
			if (this.activeSkills[(int)skill].targetingLocation == TargetingLocation.Other || this.activeSkills[(int)skill].targetingTarget == TargetingTarget.Other){
				//then run a raycast and a spherecast, because we need to find a character to be the target, or a location for the location
				hitObject = null;
				//raycast
				RaycastHit hit = new RaycastHit();
				int objectMask;
				Vector3 shootDirection = mousePoint - cameraPoint;
				if (this.activeSkills[(int)skill].targetsAllies) objectMask = this.friendMask;
				else objectMask = this.enemyMask;
				// A thin ray up to 50 units is tried first. A 0.5-radius capsule is the fallback,
				// so a near miss still finds a character. The mask picks allies or enemies by
				// targetsAllies.
				if (Physics.Raycast(cameraPoint, shootDirection, out hit, 50, objectMask)){ //try a raycast (line)
					hitObject = hit.collider.gameObject;
				} else if (Physics.CapsuleCast(cameraPoint, cameraPoint, 0.5f, shootDirection, out hit, 50, objectMask)){ //then try a capsulecast (distantly reaching line)
					hitObject = hit.collider.gameObject;
				}
		
				// Returning here means nothing was cast, so no energy is spent and no cooldown
				// starts.
				if (!hitObject) { //fail because we never found anything (either collider or target or location)
					return;
				}
			}
			TargetingLocation targetingLocation = this.activeSkills[(int)skill].targetingLocation;
			// hitObject can only be set here when the block above ran for Other targeting, which
			// returns if nothing was hit.
			if (targetingLocation == TargetingLocation.Other) this.currentLocation = hitObject.transform.position; //target target
			else if (targetingLocation == TargetingLocation.Self) this.currentLocation = this.transform.position; //target self
			else { //target cursor
				this.currentLocation = mousePoint;
			}
			TargetingTarget targetingTarget = this.activeSkills[(int)skill].targetingTarget;
			if (targetingTarget == TargetingTarget.Other) this.currentTarget = hitObject; //target target
			else if (targetingTarget == TargetingTarget.Self) this.currentTarget = this.gameObject; //target self
			else this.currentTarget = null; //target null
			this.StartCoroutine(this.status.CommandSkill(this.currentLocation));
		} else if (skillType == SkillInterfaceType.TargetDirection){ //targeted in a direction (like firewave)
			// Heights are flattened so that a raised or lowered mouse point does not shorten the
			// direction. With range 10, the location is 10 units out along the ground, at the
			// mouse's height.
			Vector3 direction = (new Vector3(mousePoint.x, 0, mousePoint.z) - new Vector3(this.transform.position.x,0,this.transform.position.z)).normalized;
			this.currentLocation = this.transform.position + direction * this.activeSkills[(int)this.currentSkill].range[index];
			this.currentLocation.y = mousePoint.y;
			this.currentTarget = null;
			this.StartCoroutine(this.status.CommandSkill(this.currentLocation));
		} else if (skillType == SkillInterfaceType.SelfTargetInstant){ //instant "cast" on self
			this.currentLocation = transform.position;
			this.currentTarget = this.gameObject;
			this.StartCoroutine(this.ExecuteSkill(skill));
		}	
	}
	
	//This is called by AI scripts so the AI has skills
	public virtual void AIExecuteSkill(SkillSet _currentSkill, Vector3 _currentLocation, GameObject _currentTarget){
		if (!this.ActiveSkillAvailable((int)_currentSkill)) return;
		this.currentSkill = _currentSkill;
		this.currentLocation = _currentLocation;
		this.currentTarget = _currentTarget;
		
		SkillInterfaceType skillType = this.activeSkills[(int)this.currentSkill].interfaceType;
		// For AI callers the location and target arrive already set, so no range or direction is
		// derived.
		if (skillType == SkillInterfaceType.TargetCursor){//targeted anything, location and target are already set
			this.StartCoroutine(this.status.CommandSkill(this.currentLocation));
		} else if (skillType == SkillInterfaceType.TargetDirection){ //targeted in a direction (like firewave)
			this.StartCoroutine(this.status.CommandSkill(this.currentLocation));
		} else if (skillType == SkillInterfaceType.SelfTargetInstant){ //self instant skill
			this.currentLocation = transform.position;
			this.currentTarget = this.gameObject;
			this.StartCoroutine(this.ExecuteSkill(_currentSkill));
		}
	}
	//Execute the active skill effects
	public virtual IEnumerator ExecuteSkill(SkillSet skill) {
	//assign variables
		if (this.ActiveSkillAvailable((int)skill)){
			int skillIndex = (int)skill;
			// Every active is locked for the whole cast. For example, pre 0.3 s plus post 0.5 s
			// locks for 0.8 s from now.
			this.DisableSkills(this.activeSkills[(int)skill].preSkillLockTime + this.activeSkills[(int)skill].postSkillLockTime); //disable all active skills for the given unit of time
			this.status.blockCommand = true; //cannot move or take another command until this block is unset
			int index;
			if ((int)skill < (this.status.skillLevels).Length) index = Mathf.Clamp(this.status.skillLevels[(int)skill], 0, (this.activeSkills[(int)skill].cost).Length - 1);
			else index = 0;
			// Energy and cooldown are charged before the animation wait, so a skill cannot be cast
			// twice during its wind-up.
			this.status.energy -= this.activeSkills[(int)skill].cost[index];//subtract mana
			this.StartCooldown(skill);//start the skill on cooldown, which is synced over the network
			
			//Animation
			if (this.activeSkills[(int)skill].interfaceType != SkillInterfaceType.SelfTargetInstant){
				int anim = (int)(this.activeSkills[(int)skill].skillCharAnim);
				this.networkView.RPC("startAnimation", RPCMode.All, anim);
				this.networkView.RPC("lockAnimation", RPCMode.All, this.activeSkills[(int)skill].animLockTime);
				// One frame passes so the animation starts before the look target is set.
				yield return null; //wait until the animation starts
				this.mover.SetLookTarget(this.currentLocation - this.transform.position);
				yield return new WaitForSeconds(this.activeSkills[(int)skill].preSkillLockTime);
			}
			//Execute the skill effect
			//Create the game object attached, as a child or in the current world (specified in the prefab dragged in)
			GameObject instantiateObject = this.activeSkills[(int)skill].effectGameObject;
			if (instantiateObject){ //if there is a prefab to instantiate
				int level;
				// Revive always takes its level from reviveLevel instead of skillLevels.
				if (skillIndex <= this.numberActiveSkills && skillIndex < (this.status.skillLevels).Length) level = this.status.skillLevels[skillIndex];
				else level = 0;
				if (skill == SkillSet.Revive) level = this.status.reviveLevel;
				this.StartCoroutine(((EffectClass)instantiateObject.GetComponent("EffectClass")).Activate(this.currentLocation, this.currentTarget, this.gameObject, level));
				this.StartCoroutine(this.status.DecreaseItemCharge(skillIndex));
			} else Debug.Log("No game object attached to this skill");
			
		//Sound effect
			this.networkView.RPC("PlaySkillSound", RPCMode.All, skillIndex);
			// Self-target instant skills skip the post-lock wait and keep their current command.
			if (this.activeSkills[(int)skill].interfaceType != SkillInterfaceType.SelfTargetInstant){
				yield return new WaitForSeconds(this.activeSkills[(int)skill].postSkillLockTime);
				//unset the block, set to hold position
				this.status.blockCommand = false;
				// A running channel keeps its command instead of being replaced by hold position.
				if (!this.status.isChanneling()) this.status.CommandHoldPosition(); //dont do this if the skill is a channeled one, and the channel is ongoing
			}
			
			//reset attack timer, do this AFTER finished block, so people can lag and cancel
			if (this.activeSkills[(int)skill] != null && (this.activeSkills[(int)skill]).resetAttackTimer){
				Weapon weapon = this.status.GetWeapon();
				if (weapon) weapon.ResetAttackTimer();
			}
			// The block is cleared on every path, including the self-target instant path, which
			// never waits.
			this.status.blockCommand = false;
		}	
	}
	//Check if an active skill is available
	public virtual bool ActiveSkillAvailable(int skill){ 
		// Bounds and null checks come first so the short-circuit stops before activeSkills[skill]
		// is indexed out of range.
		if (skill >= (this.activeSkills).Length || this.activeSkills[skill] == null || this.SkillsDisabled() || this.SkillOnCooldown((SkillSet)skill) || skill >= this.numberActiveSkills || this.silenced || this.status.isDowned()) return false; //Invalid skill, on cooldown, or disabled
		int index;
		if (skill < (this.status.skillLevels).Length) index = Mathf.Clamp(this.status.skillLevels[skill], 0, (this.activeSkills[skill].cost).Length - 1);
		else index = 0;
		// Energy must be at least the cost at the clamped level. For example, energy 20 against a
		// cost of 25 fails.
		if (index < (this.activeSkills[skill].cost).Length && this.status.energy < this.activeSkills[skill].cost[index]) return false; //out of mana
		// A negative level means the skill is not learned yet. This check only applies to slots
		// that are both inside skillLevels and below skillBarActiveSkills.
		return !(skill < (this.status.skillLevels).Length && skill < this.skillBarActiveSkills && this.status.skillLevels[skill] < 0); //not learned yet
	}
	//creates a cursor
	public virtual void CreateCursor(Vector3 mousePoint, int skill, NetworkPlayer player){
		// Cursor data is computed on the server only. Clients receive it through CreateCursorRPC.
		if (Network.isClient) return; //only the server does this
		SkillCursor cursor = this.activeSkills[skill].cursor;
		//construct data
		float scale = 0; float range = 0;
		//scale and range are based on the skill level when it is known, otherwise on the first entries
		if (skill < (this.activeSkills).Length){
			if (skill < (this.status.skillLevels).Length){
				if ((cursor.scale).Length > 0){
					int index = Mathf.Clamp(this.status.skillLevels[skill], 0, (cursor.scale).Length - 1);
					scale = cursor.scale[index];
				}
				if ((this.activeSkills[skill].range).Length > 0){
					int index = Mathf.Clamp(this.status.skillLevels[skill], 0, (this.activeSkills[skill].range).Length - 1);
					range = this.activeSkills[skill].range[index];
				}
			} else {
				if ((cursor.scale).Length > 0) scale = cursor.scale[0];
				if ((this.activeSkills[skill].range).Length > 0) range = this.activeSkills[skill].range[0];
			}
		}
		
		int cursorType = (int)cursor.cursorType;
		//send minimum necessary information to the player
		if (player == Network.player) this.CreateCursorRPC(mousePoint, cursorType, scale, cursor.speed, cursor.lineStartWidthRatio, range);
		else this.networkView.RPC("CreateCursorRPC", player, mousePoint, cursorType, scale, cursor.speed, cursor.lineStartWidthRatio, range);
	}
	//creates a cursor on receiving RPC, mostly just passes to the cursorGUI script
	//called on clients as well
	[RPC]
	public virtual void CreateCursorRPC(Vector3 mousePoint, int cursorType, float scale, float speed, float lineStartWidthRatio, float range){
		// Cursor type 0 never shows a cursor object.
		if (cursorType != 0 && cursorType < this.skillCursorObjects.Length){
			this.currentCursor = this.skillCursorObjects[cursorType];
			if (this.currentCursor){
				this.currentCursor.active = true;
				this.currentCursor.transform.position = mousePoint;
				// The cursor is raised 0.2 locally so it draws above the ground layers.
				float yoffset = .2f; //small offset in the y, otherwise layers will misarrange
				Vector3 newPos = this.currentCursor.transform.localPosition;
				newPos.y = yoffset;
				this.currentCursor.transform.localPosition = newPos;
				CursorGUI cursor = (CursorGUI)this.currentCursor.GetComponentInChildren(typeof(CursorGUI));
				// The line's start width is scale times the ratio, so scale 4 with ratio 0.25
				// gives a width of 1.
				cursor.SetParams(scale, speed, scale * lineStartWidthRatio, scale, this.gameObject, range); //set parameters in the cursor itself
				cursor.InitializeCursorCorrectly(); //tells the cursor to get itself in position
			}
			
		}
		// The range circle is only shown for ranges over 1.
		if (this.rangeObject && range > 1){
			this.rangeObject.active = true;
			this.rangeObject.transform.localPosition = new Vector3(0, .2f, 0);
			CursorGUI rangecursor = (CursorGUI)this.rangeObject.GetComponentInChildren(typeof(CursorGUI));
			rangecursor.SetParams(range, 0, 0, 0, this.gameObject, 0); //set parameters in the cursor itself, only the radius of the result is used locally
		}
	}
	//hides the cursor, also on receiving RPC, and clears its params
	[RPC]
	public virtual void DestroyCursor(){
		if (this.currentCursor){
			CursorGUI cursor = (CursorGUI)this.currentCursor.GetComponentInChildren(typeof(CursorGUI));
			if (cursor) cursor.SetParams(0, 0, 0, 0, null, 0); //on servers this will clear, on clients it will be ignored anyway
			this.currentCursor.active = false;
		}
		if (this.rangeObject){
			CursorGUI cursor = (CursorGUI)this.rangeObject.GetComponentInChildren(typeof(CursorGUI));
			if (cursor) cursor.SetParams(0, 0, 0, 0, null, 0); //on servers this will clear, on clients it will be ignored anyway
			this.rangeObject.active = false;
		}
	}
	
	//tells the clients to update their skill's cooldown, since the server calculates when it ends
	[RPC]
	public virtual void syncCooldown(int skill, float duration){
		int index;
		// The server's duration overwrites the cooldown entry at the current level, and the end
		// time is rebuilt from this machine's own clock.
		if (skill < (this.status.skillLevels).Length) index = Mathf.Clamp(this.status.skillLevels[skill], 0, (this.activeSkills[skill].cooldown).Length - 1);
		else index = 0;
		if (index < (this.activeSkills[skill].cooldown).Length){
			(this.activeSkills[skill].cooldown)[index] = duration;
			this.activeSkills[skill].cooldownEndTime = duration + Time.time; //used clientside
		}
	}
	
	[RPC]
	public virtual void PlaySkillSound(int skill){
		if (skill < (this.activeSkills).Length && (this.activeSkills[skill].key).Length > 0) MasterAudio.PlaySound3DAtVector3AndForget("Skill", this.transform.position, 1f, null, 0, this.activeSkills[skill].key);
	}
	
	public virtual void StartCooldown(SkillSet skill){
		int index;
		if ((int)skill < (this.status.skillLevels).Length) index = Mathf.Clamp(this.status.skillLevels[(int)skill], 0, (this.activeSkills[(int)skill].cooldown).Length - 1);
		else index = 0;
		// Time.time 100 with an 8 s cooldown gives an end time of 108.
		this.activeSkills[(int)skill].cooldownEndTime = Time.time + this.activeSkills[(int)skill].cooldown[index];
		
		// Only a remote owner needs the RPC. On the owner's own machine the end time set above is
		// used directly.
		if (this.status.networkPlayer != Network.player) this.networkView.RPC("syncCooldown", this.status.networkPlayer, (int)skill, this.activeSkills[(int)skill].cooldown[index]); //sync it on client side
	}
	
	public virtual bool SkillOnCooldown(SkillSet skill){ //check to see if its on cooldown (only runs locally, last sync we got from the server)
		// An out-of-range or empty slot counts as not on cooldown.
		return !((int)skill >= (this.activeSkills).Length || this.activeSkills[(int)skill] == null) && Time.time < this.activeSkills[(int)skill].cooldownEndTime;
	}
	//make the skill available for use again
	public virtual void RefreshCooldown(SkillSet skill){ //good to call when called a second time
		if ((int)skill >= (this.activeSkills).Length || this.activeSkills[(int)skill] == null) return;
		// An end time of 0 is always in the past, so the skill is ready immediately.
		this.activeSkills[(int)skill].cooldownEndTime = 0;
		
	}
	public virtual void RefreshAllCooldowns(){
		for (int i = 0; i < this.activeSkills.Length; i++) if (this.activeSkills[i] != null) this.RefreshCooldown((SkillSet)i);
	}
	
	public virtual void DisableSkills(float time){ //lock skills in the current unit for the given time
		this.skillLockEndTime = Time.time + time; 
	}
	public virtual bool SkillsDisabled(){ //checks if all active skills are completely disabled
		return Time.time < this.skillLockEndTime;
	}
	public virtual Vector3 GetSkillTarget(){
		Vector3 targetPosition;
		SkillInterfaceType skillType = this.activeSkills[(int)this.currentSkill].interfaceType;
		if (skillType == SkillInterfaceType.TargetCursor){
			Vector3 current;
			if (this.currentTarget) current = this.currentTarget.transform.position;
			else current = this.currentLocation;
			TargetingTarget targetingTarget = this.activeSkills[(int)this.currentSkill].targetingTarget;
			if (targetingTarget == TargetingTarget.Other) targetPosition = current; //target target
			else if (targetingTarget == TargetingTarget.Self) if (this.activeSkills[(int)this.currentSkill].targetingLocation == TargetingLocation.Effect) targetPosition = this.currentLocation; else targetPosition = current; //target self, but if we're targeting effect as location then we target mouse point as our target
			else if (targetingTarget == TargetingTarget.Null) targetPosition = this.currentLocation; //you target null because you do not specifically need a target
			else targetPosition = this.currentLocation;
		}
		else if (skillType == SkillInterfaceType.TargetDirection) targetPosition = this.currentLocation; //targeted location in a certain direction
		else if (skillType == SkillInterfaceType.SelfTargetInstant) targetPosition = (this.gameObject).transform.position; //self targeted
		else targetPosition = (this.gameObject).transform.position; //something went wrong, and we prevent an error
		return targetPosition;
	}
	//Check to see if target is in range of the skill
	public virtual bool InSkillRange(int skill){ //check to see if the target position is in skill range
		if (skill >= this.numberActiveSkills || this.activeSkills[skill] == null){
			// Slots at or beyond numberActiveSkills always pass, since they are not range-checked.
			return true; //we return true because we assume when an invalid skill is put in, its an action skill and not one to use range on
		}
		int index;
		if (skill < (this.status.skillLevels).Length) index = Mathf.Clamp(this.status.skillLevels[skill], 0, (this.activeSkills[skill].range).Length - 1);
		else index = 0;
		SkillInterfaceType skillType = this.activeSkills[skill].interfaceType;
		if (skillType == SkillInterfaceType.TargetCursor){
			// The distance is measured in 3D to the position from GetSkillTarget, against the
			// range at the clamped level.
			if (Vector3.Distance(this.transform.position, this.GetSkillTarget()) > this.activeSkills[skill].range[index]){
				return false;
			}
		}
		else if (skillType == SkillInterfaceType.TargetDirection){
			; //no range on these targets
		}
		else if (skillType == SkillInterfaceType.SelfTargetInstant){
			; //no range on these targets
		}
		return true; 
	}
	public virtual bool InSkillRange(){ //check to see if the currently targeted position is in skill range
		return this.InSkillRange((int)this.currentSkill);
	}
	public virtual void BindActiveSkill(ActiveSkill skill, int index){
		// numberActiveSkills is fixed in Awake, so binding can only replace existing slots and
		// never grows the array.
		if (index >= this.numberActiveSkills || skill == null) return;
		this.activeSkills[index] = skill;
	}
	public virtual void UnbindActiveSkill(int index){
		if (index >= this.numberActiveSkills) return;
		this.activeSkills[index] = null;
	}
	public virtual void SwitchWeaponSkills(int weapon){
		if (weapon == 1){ //secondary weapon
			for (int i = 0; i < this.secondaryActive.Length; i++){
				// Entries are swapped, not copied, so the displaced primary skill is kept in
				// secondaryActive. A secondary without an effect prefab leaves that slot
				// unchanged.
				if (i >= this.activeSkills.Length || this.secondaryActive[i] == null || !((this.secondaryActive[i]).effectGameObject)) continue;
				ActiveSkill swap = this.activeSkills[i];
				this.activeSkills[i] = this.secondaryActive[i];
				this.secondaryActive[i] = swap;
			}
			for (int i = 0; i < this.secondaryPassive.Length; i++){
				if (i >= this.passiveSkills.Length) continue;
				BuffID swap = this.passiveSkills[i];
				this.passiveSkills[i] = this.secondaryPassive[i];
				this.secondaryPassive[i] = swap;
				// The bar index is rebuilt as i + skillBarActiveSkills so that ApplyPassiveSkill's
				// subtraction lands back on slot i.
				this.ApplyPassiveSkill(i + this.skillBarActiveSkills);
			}
		}
	}
	
	//interface between ActiveSkill and CharacterSkill
	public virtual void SetChosenSkills(int _active, int _passive){
		// activeChooser is only set on the server in Awake, so this does nothing on clients.
		if (!this.activeChooser) return;
		// The chosen active always goes into the G slot. BindActiveSkill ignores a null result.
		this.BindActiveSkill(this.activeChooser.FindActiveSkill(_active), (int)SkillSet.G);
		this.StartCoroutine(this.activeChooser.CleanActiveSkills(_active));
	}
	//Destroy Objects
	public virtual void OnDestroy(){
		foreach (ActiveSkill i in this.activeSkills){
			if (i != null && i.effectGameObject) Destroy(i.effectGameObject);
		}
		foreach (ActiveSkill i in this.secondaryActive){
			if (i != null && i.effectGameObject) Destroy(i.effectGameObject);
		}
		return;
	}
}
