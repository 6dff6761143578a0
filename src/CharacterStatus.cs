/*
 * Holds one character's vitals, level, buffs, items and orders, and drives its behaviour over the
 * network. Awake fills the stats from a table row, builds the level curve and bonuses, binds child
 * objects by name and picks sound sets. On the server, Update regenerates vitals, levels up,
 * expires buffs and steps a two-level state machine: the command is the order given, the action is
 * what the character is doing now. Damage, healing, experience and revives all pass through the
 * ChangeVital coroutine, which ends in the Downed command or the Die coroutine. Buffs and equipped
 * items change stats through ApplyBuffStatChanges, and RPCs copy the results to the other peers.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

/// <summary>
/// The capsule collider's radius is set from the radius field in Awake, and every RPC in this class
/// goes through the required NetworkView.
/// </summary>
[System.Serializable]
[RequireComponent (typeof(CapsuleCollider))]
[RequireComponent (typeof(NetworkView))]

public class CharacterStatus : MonoBehaviour
{
	/// <summary>
	/// Row key for the character stats table; Awake does the lookup only when the key is non-empty,
	/// and otherwise the inspector values stay.
	/// </summary>
	public string key;
	
	/// <summary>
	/// ChangeVital drops negative amounts for vital types 0, 1, 2 and 6 while this is set, and
	/// AllowedToAttackTarget refuses such a target.
	/// </summary>
	public bool invulnerable = false;
	
	/// <summary>
	/// Zombies get no shields or energy, a flat level curve and no shield or energy regen. Their
	/// Update logic runs on alternate frames, and their serialized state leaves out experience,
	/// shields and energy.
	/// </summary>
	public bool isZombie = false;
	public bool isAvatar = false;
	/// <summary>
	/// Decides what lethal health damage does: true moves the character into the Downed command,
	/// where vital type 5 can revive it; false starts Die.
	/// </summary>
	public bool canBeRevived = true;
	
	// vitals, stat trackers
	public float health = 6f;
    /// <summary>
    /// Replaced by the table value in Awake. LevelUp and MaxHealth buffs raise it while keeping the
    /// current health proportion.
    /// </summary>
    public float maxHealth = 6f;

	/// <summary>
	/// Flat armor used with diminishing returns: damage is multiplied by 1 - a/(50 + a), where a =
	/// healthArmor * effectiveHealthArmor. For example, 50 armor at effectiveness 1 halves health
	/// damage, and 25 armor removes a third of it.
	/// </summary>
	public int healthArmor = 0;
	public float effectiveHealthArmor = 1f; // armor effectiveness (multiplicative)
	
	/// <summary>
	/// Added per second in Update. The result is clamped to -1..maxHealth, so regen alone never
	/// pulls a character at or below zero back above the death check.
	/// </summary>
	public float healthRegen = 1f;
			
	/// <summary>
	/// Absorbs vital type 2 and 6 damage first; any shortfall below zero bleeds through to health.
	/// </summary>
	public float shields = 6f;
	public float effectiveShieldArmor = 1f; // armor effectiveness (multiplicative)
    public float maxShields = 6f;
	/// <summary>
	/// Reduces shield damage with the same a/(50 + a) curve as healthArmor, using shieldArmor *
	/// effectiveShieldArmor.
	/// </summary>
	public int shieldArmor = 0;
	/// <summary>
	/// Applied in Update only to non-zombies, clamped to 0..maxShields.
	/// </summary>
	public float shieldRegen = 1f;
	public float shieldRechargeEfficiency = 1f; // depletion rate of energy relative to recharge rate (energy -= re. a / re. eff.) 
	public float shieldRechargeSpeed = 1f; // speed of recharging charge
	
	/// <summary>
	/// Spent by RechargeShields and clamped to 0..maxEnergy wherever it changes.
	/// </summary>
	public float energy = 6f;
    public float maxEnergy = 6f;
	public float energyRegen = 1f;
	
	/// <summary>
	/// Probability in 0..1 of ignoring a damage hit completely. It is compared against Random.value
	/// in vital types 0, 1 and 2, but not in the armor-ignoring type 6.
	/// </summary>
	public float dodge = 0f;
	
	/// <summary>
	/// Search radius for FindClosestEnemy, and also the distance that splits fast from slow
	/// repathing while chasing; Awake caches its square.
	/// </summary>
	public float attackAcquireRange = 7;
			
	/// <summary>
	/// Footprint size. It sets the collider radius, pads the range in CanHitTarget, scales buff
	/// displays above 0.5 and sets how deep the corpse sinks in Die.
	/// </summary>
	public float radius = .3f;
	
	/// <summary>
	/// Lets this character pick cloaked targets in AllowedToAttackTarget; Awake turns it on for
	/// every non-zombie.
	/// </summary>
	public bool trueSight = false;
	/// <summary>
	/// Cloaked characters can only be targeted by characters with trueSight, and
	/// HoldPositionRoutine stops them from attacking on their own.
	/// </summary>
	public bool cloaked = false;
		
	/// <summary>
	/// Fraction cut from crowd-control buff durations when they are added; 0.25 turns a 4 second
	/// stun into 3 seconds.
	/// </summary>
	public float crowdControlReduction = 0;
	
	public int reviveLevel = 0;
	
	// experience
	[HideInInspector]
	public int experience = 0;
	/// <summary>
	/// Experience handed out when this character dies, split across players in Die; LevelUp grows
	/// it by levelBonuses.experienceGiven.
	/// </summary>
	[HideInInspector]
	public int experienceGiven = 0;
	/// <summary>
	/// Multiplier on the killer's extra share in Die. The ExpBoostBonus buff scales it through
	/// expBoostTracker.
	/// </summary>
	public float expBoostBonus = 1f;
	/// <summary>
	/// Cumulative experience thresholds indexed by level: Update levels up while experience &gt;=
	/// levelUpPoints[level]. Awake sizes it to maxLevel + 1.
	/// </summary>
	[HideInInspector]
	public int[] levelUpPoints;
	[HideInInspector]
	public int level = 1;
	/// <summary>
	/// Per-level increments, computed once in Awake from the starting stats and added by each
	/// LevelUp.
	/// </summary>
	public LevelBonus levelBonuses;
	
	// level, skills, points
	public int[] maxSkillLevel;
	/// <summary>
	/// Ten entries. SyncPlayerSkillLevels sends indices 0 to 9, and skill-level buffs index it by
	/// (buff type - 100) / 10.
	/// </summary>
	public int[] skillLevels = new int[10];
	/// <summary>
	/// LevelUp adds one per level, except at levels 6 and 12, which give a mastery point instead.
	/// </summary>
	public int unusedSkillPoints = 1;
	[HideInInspector]
	public int unusedMasteryPoints = 0;
	/// <summary>
	/// Leveling stops here. levelUpPoints gets maxLevel + 1 entries so that levelUpPoints[level] is
	/// valid up to this level.
	/// </summary>
	public int maxLevel = 20;
	
	// player data
	public Texture portrait;
	[HideInInspector]
	public string playerName;
	/// <summary>
	/// Candidate weapon objects indexed by the gun choice in InitializeStats, which disables all of
	/// them before enabling the chosen one.
	/// </summary>
	public GameObject[] weaponList;
							
	private GameObject camera; // camera for player
	
	// death info
	public GameObject deathPrefab;
	
	// vital particles
	public GameObject[] vitalParticles;	
	
	/// <summary>
	/// Chooses the death and vital sound name sets in Awake.
	/// </summary>
	public CharacterSoundType characterSoundType;
	/// <summary>
	/// Two death sound names. DieRPC uses entry 0 for directional and default deaths, and entry 1
	/// for pool, shock and fire deaths.
	/// </summary>
	private string[] deathSoundGroup;
	/// <summary>
	/// Nine names indexed like vitalParticles, by vital particle type; entries left empty mark
	/// types with no specific sound.
	/// </summary>
	private string[] vitalSounds;
	
	// client side prediction
	private Array clientSideBuffer = new Array();
	
	// internal
	private CharacterCommand command;
	/// <summary>
	/// Update switches first on command (the order, such as AttackTarget or Follow) and then on
	/// action (Idle, Moving, Attacking or Skill). Commands are set only by the Command methods;
	/// actions are set by the Action methods.
	/// </summary>
	private CharacterAction action;
	/// <summary>
	/// Current target. GenericCommandRoutine clears it on every new command, and Update passes it
	/// to the weapon each frame.
	/// </summary>
	[HideInInspector]
	public GameObject attackTarget;
	/// <summary>
	/// Shared slot: the character being followed, the item being walked to, or the
	/// PersistentManager being channelled, depending on the command.
	/// </summary>
	[HideInInspector]
	public GameObject followTarget;
	/// <summary>
	/// Set by CommandFollowAtADistance. A negative value only sets how far the character may lag
	/// behind, while a positive value is also a minimum gap the character backs away to keep.
	/// </summary>
	private float followDistance;
	
	// pathing
	public float chaseUpdatePeriod1 = .5f;
	/// <summary>
	/// Repath intervals while chasing: period 1 applies inside attackAcquireRange and period 2
	/// outside it, so a target 0.5 s vs 5 s away in those zones gets paths refreshed twice a second
	/// up close and every five seconds when far.
	/// </summary>
	public float chaseUpdatePeriod2 = 5;
	private float chaseTimer1;
	private float chaseTimer2;
	
	/// <summary>
	/// Time until which an attack swing can't be interrupted. SetAttackLockTimer sets it, Update's
	/// attacking branches check it, and CommandAttackTarget and CommandSkill wait for it.
	/// </summary>
	private float attackLockTimer = 0;
		
	// components
	private Weapon weapon;
	/// <summary>
	/// Movement controller found in Awake. Most commands and actions call it without a null check.
	/// </summary>
	private CharacterMover mover;
	private CharacterAnimation animationComponent;
	private CharacterSkill skills;
	/// <summary>
	/// Untyped input component. CreateParticleCursor reads its rtsControl property and invokes
	/// ParticleCursor on it through runtime reflection.
	/// </summary>
	[HideInInspector]
	public object charInput;
	
	// buffs
	private Array activeBuffs = new Array();
	/// <summary>
	/// Buffs whose response is marked shouldRemove; OnResponse fills it, and ResponseRemove drains
	/// it at the end of the frame.
	/// </summary>
	private Array buffsToRemove = new Array();
	/// <summary>
	/// Ten slots, each holding an Array of Buff objects that have no timer (item gear). The slot
	/// index is gearLocation + itemGearBuffOffset.
	/// </summary>
	private Array untimedBuffs = new Array(10);
	/// <summary>
	/// Spawned display objects tagged with their buff id, so RemoveBuffDisplay can destroy every
	/// display of one buff.
	/// </summary>
	private Array buffDisplays = new Array();
	
	// stat trackers
	private float damageTracker = 1;
	/// <summary>
	/// Each tracker is the multiplier currently applied to a base stat. To change it, the stat is
	/// divided by the clamped old tracker, the amount is added to the tracker, and the stat is
	/// multiplied by the clamped new one. Damage 10 with a +0.5 buff becomes 15, and removing the
	/// buff gives 15 / 1.5 = 10 again; the clamp is 0.1..5.
	/// </summary>
	private float attackSpeedTracker = 1;
	private float rangeTracker = 1;
	private float coneAngleTracker = 1;
	private float movementSpeedTracker = 1;
	private float expBoostTracker = 1;
	private float shieldEfficiencyTracker = 1;
	private float sightRangeTracker = 1;
	private float awarenessTracker = 1;
	
	// item proficiency
	public int proficiency = 0;
	
	// items
	[HideInInspector]
	public GameObject[] items = new GameObject[7];
	
	// item grabbing
	private int itemGrabRadius = 2;
	
	// item related constants
	private int itemGearBuffOffset = 3;
	/// <summary>
	/// Item slot i maps to skill index i + 9, and gear location g maps to untimed buff slot g + 3.
	/// A consumable in slot 2 is skill 11, and gear at location 4 uses buff slot 7.
	/// </summary>
	private int itemSkillIndexOffset = 9;
	
	// player collider reference
	[HideInInspector]
	public GameObject hitRef;
	/// <summary>
	/// Attachment points by index: 0 head, 1 back, 2 and 3 left and right hand, 4 and 5 feet, 6 the
	/// gun hand used as the shot origin, 7 below the body. hitRef is the point that shots aim at,
	/// and items carried by the character are parented to it.
	/// </summary>
	public GameObject [] bodyAttachRef = new GameObject[8];
	
	// network player/view properties
	[HideInInspector]
	public NetworkPlayer networkPlayer;
	/// <summary>
	/// Human-controlled characters can only attack visible targets and can re-issue the same attack
	/// command. On level up they sync skills and auto-equip items, and on clients they keep
	/// tracking server positions while parented.
	/// </summary>
	[HideInInspector]
	public bool humanControlled = false;
	/// <summary>
	/// Set by HidePlayer and ShowPlayer. While false, the server turns off state synchronization
	/// and human players can't target this character.
	/// </summary>
	[HideInInspector]
	public bool isVisible = true;	
	
	/// <summary>
	/// Set and cleared by the BlockCommand buff; while set, GenericCommandRoutine refuses every
	/// command.
	/// </summary>
	[HideInInspector]
	public bool blockCommand = false;
	
	// masks
	private LayerMask enemyMask;
	private LayerMask friendMask;
	/// <summary>
	/// Layers that block shots, combined with enemyMask in CanHitTarget so that whatever the ray
	/// hits first decides line of sight.
	/// </summary>
	private LayerMask weaponRaycastMask;
	/// <summary>
	/// Layers that stop the drop direction in DropItem.
	/// </summary>
	private LayerMask blockPathingMask;
	
	// animation constants
	private int attackingAnimInt = 6;
	/// <summary>
	/// Animation values cast to CharacterState and sent through the startAnimation RPC: 1 idle and
	/// 6 attack. Elsewhere 7 is death, 8 downed and 9 taunt.
	/// </summary>
	private int idleAnimInt = 1;
	
	/// <summary>
	/// Set when the character is downed or starts dying. It stops Update, commands, new buffs and
	/// every vital change except a revive (type 5); only a revive clears it.
	/// </summary>
	private bool deathLock = false;
		
	// shield particles
	float shieldParticlesTimer = 0;
	/// <summary>
	/// Frame skip counter for zombies in Update.
	/// </summary>
	private float updateCounter = 0;
	
	// target acquire range squared
	private float attackAcquireRangeSquared;
	
	// cache components
    public void Awake()
    {
		// cache mover, animation, skills components
		mover = GetComponentInChildren(typeof(CharacterMover)) as CharacterMover;
		animationComponent = GetComponentInChildren(typeof(CharacterAnimation)) as CharacterAnimation;
		skills = GetComponentInChildren(typeof(CharacterSkill)) as CharacterSkill;
		
		// cache weapon reference
		if (!weapon)
		{
			// The weapon is searched only if none was assigned. SetParentObject ties it to this
			// character so its shots belong to this object.
			weapon = GetComponentInChildren(typeof(Weapon)) as Weapon;
			if (weapon) weapon.SetParentObject(gameObject);
		}
		
		// check for skill level array
		if (skills && skillLevels.Length <= 0) skillLevels = new int[5];
				
		// get base stats
		GoogleFu.GF_CharacterStats gf_characterStats = GoogleFu.GF_CharacterStats.Instance;
		// With no table instance or an empty key, the inspector values are kept unchanged.
		if(gf_characterStats != null && key.Length > 0) {
			GoogleFu.GF_CharacterStatsRow gf_row = gf_characterStats.GetRow(key);
			
			if(gf_row != null) {
				// walkspeed
				if (mover) mover.walkSpeed = gf_row._WALKSPEED;
				
				// max health
				maxHealth = gf_row._MAXHEALTH;
				// Current vitals are reset to the new maximums, so every character starts full.
				health = maxHealth;
				
				// health armor
				healthArmor = gf_row._HEALTHARMOR;
				
				// effective health armor
				effectiveHealthArmor = gf_row._EFFECTIVEHEALTHARMOR;
				
				// health regen
				healthRegen = gf_row._HEALTHREGEN;
				
				// effective shield armor
				effectiveShieldArmor = gf_row._EFFECTIVESHIELDARMOR;
				
				// maximum shields
				maxShields = gf_row._MAXSHIELDS;
				shields = maxShields;
				
				// shield armor
				shieldArmor = gf_row._SHIELDARMOR;
				
				// shield regen
				shieldRegen = gf_row._SHIELDREGEN;
				
				// shield recharge efficiency
				shieldRechargeEfficiency = gf_row._SHIELDRECHARGEEFFICIENCY;
				
				// shield recharge speed
				shieldRechargeSpeed = gf_row._SHIELDRECHARGESPEED;
				
				// max energy
				maxEnergy = gf_row._MAXENERGY;
				energy = maxEnergy;
				
				// energy regen
				energyRegen = gf_row._ENERGYREGEN;
				
				// dodge
				dodge = gf_row._DODGE;
				
				// crowd control reduction
				crowdControlReduction = gf_row._CROWDCONTROLREDUCTION;
				
				// proficiency
				proficiency = gf_row._PROFICIENCY;
				
				// exp boost bonus
				expBoostBonus = gf_row._EXPBOOSTBONUS;
				
				// sight range, awareness
				FogOfWarCircleRevealer frr = GetComponent(typeof(FogOfWarCircleRevealer)) as FogOfWarCircleRevealer;
				// The fog revealer takes its radius from sight range and its auto-reveal radius
				// from awareness. The SightRange and Awareness buffs later adjust these same two
				// values.
				if(frr) {
					frr.radius = gf_row._SIGHTRANGE;
					frr.autoRevealRadius = gf_row._AWARENESS;
				}
			} else Debug.Log("couldn't find google fu row for "+gameObject.name);
		}
		
		// level up points and level bonuses
		levelUpPoints = new int[maxLevel + 1];
		// Loop index reused by the level curve and the client buffer seeding below.
		int i = 0;
		
		// Zombies get a linear curve of 10000 experience per level (level 3 at 30000) and bonuses
		// of 5% max health, 5% experience given and 1% weapon damage per level. Everyone else gets
		// an accelerating curve and health, shield and energy bonuses.
		if(isZombie)
		{
			cloaked = false;
			
			// remove shields, energy, energy
			shields = 0;
			// Zeroing the maximums as well keeps regen clamps and shield recharge at zero for
			// zombies.
			maxShields = 0;
			shieldRegen = 0;
			shieldArmor = 0;
			energy = 0;
			maxEnergy = 0;
			energyRegen = 0;
	
			// level up points
			for(i=0; i < levelUpPoints.Length; i++)
				levelUpPoints[i] = 10000*i;
			
			// level bonuses
			levelBonuses.maxHealth = 0.05f*maxHealth;
			levelBonuses.maxShields = 0;
			levelBonuses.maxEnergy = 0;
			levelBonuses.experienceGiven = 0.05f*experienceGiven;
			if(weapon) levelBonuses.weaponDamage = 0.01f*weapon.damage;
		}
		else
		{
			// Non-zombies can see cloaked characters.
			trueSight = true;
			
			// level up points
			levelUpPoints[0] = 0;
			// Each step adds 100 * (i + 3) to the previous threshold: 400 for level 2, 900 for
			// level 3, 1500 for level 4 and 2200 for level 5.
			for(i=1; i < levelUpPoints.Length; i++)
				levelUpPoints[i] = 100*(i+3) + levelUpPoints[i-1];
	
			// level bonuses
			levelBonuses.maxHealth = 0.02f*maxHealth;
			levelBonuses.maxShields = 0.02f*maxShields;
			levelBonuses.maxEnergy = 0.05f*maxEnergy;
		}
			    
		// radius
		if(GetComponent(typeof(CapsuleCollider)) as CapsuleCollider) {
			// Small radii are scaled and large ones padded: 0.3 gives a collider radius of 0.45,
			// and 2 gives 2.5.
			if (radius < 1)
				(GetComponent(typeof(CapsuleCollider)) as CapsuleCollider).radius = radius*1.5f;
			else	
				(GetComponent(typeof(CapsuleCollider)) as CapsuleCollider).radius = radius+0.5f;
		}
		
		// range threshold
		attackAcquireRangeSquared = attackAcquireRange*attackAcquireRange;
		
		// targeting masks
		if (gameObject.layer == LayerMask.NameToLayer ("Zombies"))
		{
			// Team masks come from layer names. Zombies hunt the player team and NPC humans, and
			// everyone else hunts zombies.
			enemyMask = (1 << LayerMask.NameToLayer("PlayersTeam1")) | (1 << LayerMask.NameToLayer("NPCHuman"));
			friendMask = (1 << LayerMask.NameToLayer("Zombies"));
		}
		else
		{
			enemyMask = (1 << LayerMask.NameToLayer("Zombies"));
			friendMask = (1 << LayerMask.NameToLayer("PlayersTeam1")) | (1 << LayerMask.NameToLayer("NPCHuman"));
		}
		// Obstacles and line-of-sight blockers stop weapon rays.
		weaponRaycastMask = (1 << LayerMask.NameToLayer("Obstacles")) | (1 << LayerMask.NameToLayer("BlockFOWLOS"));
		// Obstacles and pathing blockers stop dropped items from landing behind walls.
		blockPathingMask = (1 << LayerMask.NameToLayer("Obstacles")) | (1 << LayerMask.NameToLayer("BlockPathing"));
	
		// setup na body attach references
		Component [] children = GetComponentsInChildren(typeof(Transform));
		
		// BindBodyAttach fills only empty slots, so references set in the inspector take priority.
		// Slots 3 and 6 are both bound to the right hand.
		if (bodyAttachRef.Length <= 0) bodyAttachRef = new GameObject[8];
		BindBodyAttach(0, "Head", children);
		BindBodyAttach(1, "UBack", children);
		BindBodyAttach(2, "Hand_L", children);
		BindBodyAttach(3, "Hand_R", children);
		BindBodyAttach(4, "Foot_L", children);
		BindBodyAttach(5, "Foot_R", children);
		BindBodyAttach(6, "Hand_R", children);
		BindBodyAttach(7, "AttachRefBelow", children);
		
		// Covers slots past index 7 when the inspector array is longer, so every slot holds at
		// least this object.
		for (int baIndex = 0; baIndex < bodyAttachRef.Length; baIndex++)
		{
			if (!bodyAttachRef[baIndex]) bodyAttachRef[baIndex] = gameObject;
		}
		
		// setup hit reference if not already done
		if (!hitRef)
		{
			// The first child named "HitRef" wins.
			foreach (Component child in children)
			{
				if (child.gameObject.name == "HitRef") // search for hit reference named "HitRef"
				{
					hitRef = child.gameObject;
					break;
				}
			}
			if (!hitRef) hitRef = bodyAttachRef[1]; // if hit reference does not exist, assume Back attach is desired reference
		}
		
		// setup vital particle references
		if (vitalParticles.Length <= 0) vitalParticles = new GameObject[9];
		BindVitalParticles(0, "HealthDamageParticle", children);
		BindVitalParticles(1, "HealthHealParticle", children);
		BindVitalParticles(2, "ShieldDamageParticle", children);
		BindVitalParticles(3, "ShieldHealParticle", children);
		BindVitalParticles(4, "EnergyDamageParticle", children);
		BindVitalParticles(5, "EnergyHealParticle", children);
		BindVitalParticles(6, "ExperienceGainParticle", children);
		BindVitalParticles(7, "LevelUpParticle", children);
		BindVitalParticles(8, "ReviveParticle", children);
		
		FloatingHealthBar bar = GetComponent(typeof(FloatingHealthBar)) as FloatingHealthBar;
		if(bar) {
			// Four bars in the order background, health, shield, energy.
			bar.bars = new GUITexture[4];
			
			// setup floating status bars
			BindHealthBars(0, "BackgroundBar", children);
			BindHealthBars(1, "HealthBar", children);
			BindHealthBars(2, "ShieldBar", children);
			BindHealthBars(3, "EnergyBar", children);
		}
		
		// client index
		for(i = 0; i < 5; i++)
		{
			// Seeds five snapshots at the spawn position with timestamps 0, 0.001 and so on.
			// ExtrapolateTransform always reads indices 0 and 1, and OnSerializeNetworkView keeps
			// the length fixed by pushing one and popping one.
			ClientSidePrediction sideNode = new ClientSidePrediction();
			sideNode.timestamp = i/1000f;
			sideNode.position = transform.position;
			clientSideBuffer.Add(sideNode);
		}
		
		// stunned to start
		command = CharacterCommand.HoldPosition;
		// Starts in HoldPosition and Idle. The direct assignments define the state before
		// CommandHoldPosition also clears targets and destroys any path.
		action = CharacterAction.Idle;
		CommandHoldPosition();
		
		// creature sounds assignment
		switch(characterSoundType)
		{
		// Human and robotic types share the humanoid death sounds and have a full set of vital
		// sounds.
		case CharacterSoundType.Marine:
		case CharacterSoundType.BlackOps:
		case CharacterSoundType.Demo:
		case CharacterSoundType.Cyborg:
		case CharacterSoundType.SoldierNPC:
			deathSoundGroup = new string[] 
			{
				"Death_Zombie_Humanoid_Quick", 
				"Death_Zombie_Humanoid_Slow"
			};
			// Entries line up with the vital particle types 0 to 8; the experience entry (6) is
			// empty.
			vitalSounds = new string[] 
			{
				"Hit_Flesh", // health damage
				"Heal_Health", // health heal
				"Hit_Shields", // shield damage
				"Heal_Shields", // sheild heal
				"Damage_Energy", // resource damage
				"Heal_Energy", // resource heal
				string.Empty,
				"LevelUp", // level up
				"Revive" // revive
			};
			break;
		// Same as the human set except for the metallic hit sound.
		case CharacterSoundType.Mechanical:
			deathSoundGroup = new string[] 
			{
				"Death_Zombie_Humanoid_Quick", 
				"Death_Zombie_Humanoid_Slow"
			};
			vitalSounds = new string[] 
			{
				"Hit_Mech", // health damage
				"Heal_Health", // health heal
				"Hit_Shields", // shield damage
				"Heal_Shields", // sheild heal
				"Damage_Energy", // resource damage
				"Heal_Energy", // resource heal
				string.Empty,
				"LevelUp", // level up
				"Revive" // revive
			};
			break;		
		// Creature types repeat one death sound in both slots, so every death type plays it, and
		// they have only hit and heal vital sounds.
		case CharacterSoundType.LargeHumanoidZombie:
			deathSoundGroup = new string[] 
			{
				"Death_Zombie_Humanoid_Boss", 
				"Death_Zombie_Humanoid_Boss"
			};
			vitalSounds = new string[] 
			{
				"Hit_Flesh", // health damage
				"Heal_Health", // health heal
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty
			};
			break;
		case CharacterSoundType.DogZombie:
			deathSoundGroup = new string[] 
			{
				"Death_Zombie_Dog", 
				"Death_Zombie_Dog"
			};
			vitalSounds = new string[]
			{
				"Hit_Flesh", // health damage
				"Heal_Health", // health heal
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty
			};
			break;
		case CharacterSoundType.LargeDogZombie:
			deathSoundGroup = new string[]
			{
				"Death_Zombie_Dog_Boss", 
				"Death_Zombie_Dog_Boss"
			};
			vitalSounds = new string[]
			{
				"Hit_Flesh", // health damage
				"Heal_Health", // health heal
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty
			};
			break;
		case CharacterSoundType.SpiderZombie:
			deathSoundGroup = new string[] 
			{
				"Death_Zombie_Spider", 
				"Death_Zombie_Spider"
			};
			vitalSounds = new string[]
			{
				"Hit_Flesh", // health damage
				"Heal_Health", // health heal
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty
			};
			break;
		case CharacterSoundType.FliesZombie:
			deathSoundGroup = new string[] 
			{
				"Death_Zombie_Flies", 
				"Death_Zombie_Flies"
			};
			vitalSounds = new string[]
			{
				"Hit_Flesh", // health damage
				"Heal_Health", // health heal
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty
			};
			break;
		case CharacterSoundType.HumanoidZombie:
		// HumanoidZombie and any type not listed above fall through to this set.
		default:
			deathSoundGroup = new string[] 
			{
				"Death_Zombie_Humanoid_Quick", 
				"Death_Zombie_Humanoid_Slow"
			};
			vitalSounds = new string[]
			{
				"Hit_Flesh", // health damage
				"Heal_Health", // health heal
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty
			};
			break;
		}
    }

	// form an ordered hierarchy of bodypart references used for various client effects
	public void BindBodyAttach(int index, string name, object children)
	{
		// Fills only an existing empty slot with the first child of that name, or with this object
		// if no child matches. children is the Transform array from Awake, passed as object and
		// enumerated.
		if(bodyAttachRef.Length > index && !bodyAttachRef[index])
		{
			foreach (Transform child in (IEnumerable)children)
			{
				if (child.gameObject.name == name)
				{
					bodyAttachRef[index] = child.gameObject;
					break;
				}
			}
			if (!bodyAttachRef[index]) bodyAttachRef[index] = this.gameObject;
		}
	}
	public void BindVitalParticles(int index, string name, object children)
	{
		// Unlike the body attach points, a missing particle leaves its slot null; ChangeVital and
		// VitalParticle check for null before using a slot.
		if(vitalParticles.Length > index && !vitalParticles[index])
		{
			foreach (Transform child in (IEnumerable)children)
			{
				if (child.gameObject.name == name)
				{
					vitalParticles[index] = child.gameObject;
					break;
				}
			}
		}
	}
	/// <summary>
	/// Called only from Awake after a FloatingHealthBar was found. It stores the GUITexture of the
	/// first child with the given name that has one.
	/// </summary>
	public void BindHealthBars(int index, string name, object children)
	{
		FloatingHealthBar bar = GetComponent(typeof(FloatingHealthBar)) as FloatingHealthBar;
		if(bar.bars.Length > index)
		{
			foreach (Transform child in (IEnumerable)children)
			{
				if (child.gameObject.name == name)
				{
					if(child.GetComponent(typeof(GUITexture)) as GUITexture)
					{
						bar.bars[index] = child.GetComponent(typeof(GUITexture)) as GUITexture;
						break;
					}
				}
			}
		}
	}
	
	// primary entry point
    public void Update()
    {
		// A downed character only has its vitals held at zero or above: no regen, no commands and
		// no buff expiry until a type 5 ChangeVital revives it.
		if(isDowned()) {
			if(health < 0) health = 0;
			if(shields < 0) shields = 0;
			if(energy < 0) energy = 0;
		} else {
			if (deathLock) return;
			// Clients only smooth toward server snapshots and run no game logic. On the server,
			// state sync is unreliable while visible and off while hidden, so hidden characters
			// stop streaming their state.
			if (Network.isClient) ExtrapolateTransform();
			else
			{
				// if player is visible, set state sync on, otherwise set it off
				if (isVisible && networkView)
					networkView.stateSynchronization = NetworkStateSynchronization.Unreliable;
				else
					networkView.stateSynchronization = NetworkStateSynchronization.Off;
				
				// check vitals
				health = Mathf.Clamp (health + healthRegen*Time.deltaTime, -1f, maxHealth);
				// Health is clamped at -1 rather than 0, so a character at zero or below still
				// reaches the death check below.
				if(!isZombie)
				{
					shields = Mathf.Clamp (shields + shieldRegen*Time.deltaTime, 0f, maxShields);
					energy = Mathf.Clamp (energy + energyRegen*Time.deltaTime, 0f, maxEnergy);
				}
				// Applies one point of health damage through ChangeVital with damage type 2, so
				// downing or dying takes the normal route, with armor and dodge applied.
				if (health <= 0)
				{
					StartCoroutine(ChangeVital(0,-1,gameObject,0,transform.position,transform.position,2));
				}
				
				// level ups
				if (level < maxLevel && experience >= levelUpPoints[level])
					LevelUp();
		
				// maintain buffs
				if(isZombie) {
					// With integer arguments, Random.Range(1, 2) always returns 1, so zombies run
					// buff expiry and command handling only on every other frame.
					if(updateCounter > 0) {
						updateCounter--;
						return;
					} else {
						updateCounter = Random.Range(1, 2);
					}
				}
				
				// Removes buffs whose end time has passed; removal also reverts their stat changes
				// and tells all peers to remove the display.
				int j = 0;
				for (j = 0; j < activeBuffs.length; j++)
					if (Time.time > ((Buff)activeBuffs[j]).endTime)
						RemoveBuff(j);
				
				// Command dispatch: each case checks whether its order is finished or still valid
				// and switches action or command as needed.
				switch (command)
				{
				// Attack-move: while moving, the nearest enemy is looked up every frame and
				// attacked once it can be hit. When the path ends with no target, the command
				// ends.
				case CharacterCommand.AttackGround:
					switch (action)
					{
					case CharacterAction.Attacking:
						// Only after the swing lock ends can the character drop a lost target and
						// resume moving toward the ground point.
						if (Time.time > attackLockTimer)
						{
							if (!attackTarget || !CanHitTarget())
								ActionMoving();
						}
						break;
					case CharacterAction.Moving:
						// look for enemies
						attackTarget = FindClosestEnemy(attackAcquireRange);
						
						// check for stop condition
						if (attackTarget && CanHitTarget()) ActionAttacking();
						else if (mover.AtEndOfPath()) CommandHoldPosition();
						break;
					}
					break;
				// can be entered by right clicking, moving not interrupted
				case CharacterCommand.MoveTarget:
					// check for stopping condition
					if (mover.AtEndOfPath()) CommandHoldPosition();
					break;
				// can be entered by right clicking on enemies
				// moving may be interrupted by other commands,
				// movement interruption may only occur
				// if player is over chase range (hysteresis)
				case CharacterCommand.AttackTarget:				
					// A dead, invisible, cloaked or invulnerable target ends the command.
					if (!attackTarget || !AllowedToAttackTarget(attackTarget))
						CommandHoldPosition();
					else
					{
						switch (action)
						{
						case CharacterAction.Attacking:
							// When the swing lock is over, the character moves again if ShouldMove
							// says so, either from EnemyAI or because the target can't be hit.
							if (Time.time > attackLockTimer)
							{
								// check for move/pathing condition
								if (ShouldMove())
								{
									ActionMoving();
									mover.StartPath(MovePosition());
								}
							}
							break;
						// Close targets get fresh paths every chaseUpdatePeriod1 seconds and
						// distant ones every chaseUpdatePeriod2 seconds. Reaching the end of the
						// path also forces a new one.
						case CharacterAction.Moving:
							// check for attack/stop condition
							if (!ShouldMove()) // if attacking/sitting position
							{
								ActionAttacking();
							}
							else if ((transform.position - MovePosition()).sqrMagnitude < attackAcquireRangeSquared)
							{
								if (Time.time > chaseTimer1 || mover.AtEndOfPath())
								{
									mover.StartPath(MovePosition());
									chaseTimer1 = Time.time + chaseUpdatePeriod1;
								}
							}
							else
							{
								if (Time.time > chaseTimer2 || mover.AtEndOfPath())
								{
									mover.StartPath(MovePosition());
									chaseTimer2 = Time.time + chaseUpdatePeriod2;
								}
							}
							break;
						case CharacterAction.Idle:
							// ActionAttacking checks the target itself, so an invalid target
							// leaves the character idle.
							ActionAttacking();
							break;
						}
					}
					break;
				case CharacterCommand.Skill:
					switch (action)
					{
					// If the skill target has moved out of range, the character walks toward it
					// again; once SkillsDisabled returns false, the command ends in HoldPosition.
					case CharacterAction.Skill:							
						// check for out of range condition
						if (!skills.InSkillRange())
						{
							ActionMoving();
							mover.StartPath(skills.GetSkillTarget());
						}
						
						if (!skills.SkillsDisabled()) CommandHoldPosition();
						break;
					// Walks until InSkillRange is true, then casts; the path to the skill target
					// is refreshed every chaseUpdatePeriod1 seconds.
					case CharacterAction.Moving:
						// check for out of range condition
						if (skills.InSkillRange()) ActionSkill();
						else if (Time.time > chaseTimer1 || mover.AtEndOfPath())
						{
							mover.StartPath(skills.GetSkillTarget());
							chaseTimer1 = Time.time + chaseUpdatePeriod1;
						}
						break;
					}
					break;
				case CharacterCommand.Follow:
					if (!followTarget) CommandHoldPosition();
					else
					{
						// variables used to adjust moving/attacking cycle
						float moveSqrRange = (followDistance <= 0) ? -followDistance + 2 : followDistance + 2; // catch up distance for following
						// Both values are plain distances that get squared at the comparisons.
						// CommandFollow's -3 gives a catch-up range of 5 and no minimum gap. A
						// distance of 4 means catching up beyond 6 and backing off inside 4.
						float attackSqrRange = (followDistance <= 0) ? 0 : followDistance; // stops movement at this range (negative threat)
						
						// calculate distance between player and followtarget
						float sqrDistance = (transform.position - followTarget.transform.position).sqrMagnitude; 
						
						// check for transitions
						switch (action)
						{
						// Inside the catch-up range the character stops, or backs away if closer
						// than the minimum gap. Outside it, the character chases with the same
						// fast and slow repath periods as an attack chase.
						case CharacterAction.Moving:
							// check for attack/stop condition
							if (sqrDistance <= moveSqrRange*moveSqrRange) // if attacking/sitting position
							{
								// The retreat point lies followDistance units from the current
								// position, in the direction away from the target.
								if (sqrDistance < attackSqrRange*attackSqrRange) // too close, back away
								{
									if (Time.time > chaseTimer1 || mover.AtEndOfPath())
									{
										Vector3 tempVectorFollow = (transform.position - followTarget.transform.position).normalized * followDistance + transform.position;
										mover.StartPath(tempVectorFollow);
										chaseTimer1 = Time.time + chaseUpdatePeriod1;
										chaseTimer2 = Time.time + chaseUpdatePeriod2;
									}
								}
								else ActionIdle();
							}
							else if (sqrDistance < attackAcquireRangeSquared) // if in pursuing range
							{
								if (Time.time > chaseTimer1 || mover.AtEndOfPath())
								{
									mover.StartPath(followTarget.transform.position);
									chaseTimer1 = Time.time + chaseUpdatePeriod1;
								}
							}
							else // if out of pursuing range
							{
								if (Time.time > chaseTimer2 || mover.AtEndOfPath())
								{
									mover.StartPath(followTarget.transform.position);
									chaseTimer2 = Time.time + chaseUpdatePeriod2;
								}
							}
							break;
						case CharacterAction.Idle:
							// An idle follower starts moving when the target pulls beyond catch-up
							// range or comes inside the minimum gap; otherwise it behaves as in
							// HoldPosition and may attack nearby enemies.
							if (sqrDistance > moveSqrRange*moveSqrRange) // check for move/pathing condition
							{
								ActionMoving();
								mover.StartPath(followTarget.transform.position);
							}
							else if (sqrDistance < attackSqrRange*attackSqrRange)
							{
								ActionMoving();
								Vector3 tempVectorFollow = (transform.position - followTarget.transform.position).normalized * followDistance + transform.position;
								mover.StartPath(tempVectorFollow);
							}
							else
								HoldPositionRoutine();
							break;
						}
					}
					break;
				// item functions
				case CharacterCommand.PickUpItem:
					// The walk toward an item is cancelled if the item vanishes or can no longer
					// be picked up.
					if (!followTarget || !CanPickUpItem(followTarget)) CommandHoldPosition();
					else
					{
						// Distance is measured on the ground plane only; itemGrabRadius 2 means
						// within 2 units horizontally, compared as a squared value of 4.
						if ((new Vector2(followTarget.transform.position.x, followTarget.transform.position.z) -
						new Vector2(transform.position.x, transform.position.z)).sqrMagnitude < itemGrabRadius*itemGrabRadius)
						{
							PickUpItem(followTarget);
							CommandHoldPosition();
						}
					}
					break;
				// persistent manager functions
				case CharacterCommand.Channeling:
					// Channelling continues until the target disappears or its PersistentManager
					// is no longer unlocked.
					if(!followTarget || !(followTarget.GetComponent(typeof(PersistentManager)) as PersistentManager).unlocked) CommandHoldPosition();
					break;
				
				// hook to other classes functions
				// non interruptable command 
				case CharacterCommand.Taunt: break;
				
				// downed command
				case CharacterCommand.Downed: break;
				
				// non command stopping
				case CharacterCommand.SprayAndPray: break;
				
				// main loop (zombies and avatars)
				case CharacterCommand.HoldPosition:
					// HoldPosition is the default loop: idle characters acquire and attack nearby
					// enemies and stop when the target is lost.
					HoldPositionRoutine();
					
					break;
				
				// if a command is left unhandled, set it to hold position
				default:
					// Any command not handled above falls back to HoldPosition.
					CommandHoldPosition();
					break;
				}
				
				// update weapon targeting information
				if (attackTarget && weapon) weapon.SetAttackTarget(attackTarget);
				
				// remove any buffs marked for deletion
				StartCoroutine(ResponseRemove());
			}
		}
    }
	
	// state transition methods
	public void ActionAttacking()
	{
		// disallow actions on invalid targets
		if (!attackTarget || !AllowedToAttackTarget(attackTarget)) return;
		
		// Stops movement, starts firing and plays the attack animation on every peer when the
		// animation component supports that state.
		action = CharacterAction.Attacking;
		mover.PauseMovement(true);
		if (weapon) weapon.StartFire(attackTarget);
		if(animationComponent && animationComponent.CheckAnimation((CharacterState)attackingAnimInt)) networkView.RPC ("startAnimation", RPCMode.All, attackingAnimInt);
	}
	public void ActionMoving()
	{
		// Resumes movement and stops firing. It also runs the Move responses of every active buff,
		// such as effects triggered by moving.
		action = CharacterAction.Moving;
		mover.PauseMovement(false);
		if (weapon) weapon.StopFire();
		
		// check for movement buffs
		StartCoroutine(OnResponse(BuffResponseType.Move, gameObject));
	}
	public void ActionIdle()
	{
		// Sends the idle animation before pausing; the path is left in place, and only
		// CommandHoldPosition destroys it.
		action = CharacterAction.Idle;
		if(animationComponent && animationComponent.CheckAnimation((CharacterState)idleAnimInt)) networkView.RPC ("startAnimation", RPCMode.All, idleAnimInt);
		mover.PauseMovement(true);
		if (weapon) weapon.StopFire();
	}
	public void ActionSkill()
	{
		// Casts the currently selected skill as a coroutine and runs the Skill responses of active
		// buffs.
		action = CharacterAction.Skill;
		StartCoroutine(skills.ExecuteSkill(skills.currentSkill));
		mover.PauseMovement(true);
		if (weapon) weapon.StopFire();
		
		// check for casting buffs
		StartCoroutine(OnResponse(BuffResponseType.Skill, gameObject));
	}
	public void ActionChanneling()
	{
		// Channelling uses the Idle action; isChanneling and Update tell it apart by the
		// Channeling command.
		action = CharacterAction.Idle;
		mover.PauseMovement(true);
		if (weapon) weapon.StopFire();
	}
		
	// command assignment methods
	public void CommandMoveTarget(Vector3 targetPoint)
	{
		// Every Command method follows the same pattern: GenericCommandRoutine rejects the order
		// or clears the old targets, then the command and action are set and a path is started.
		if (!GenericCommandRoutine()) return;
		
		command = CharacterCommand.MoveTarget;
		ActionMoving();
		mover.StartPath(targetPoint);
		// Green cursors mark move-type orders and red ones mark attack-type orders.
		CreateParticleCursor(targetPoint, 1, true);
	}
	public void CommandAttackGround(Vector3 targetPoint)
	{
		if (!GenericCommandRoutine()) return;
		
		command = CharacterCommand.AttackGround;
		ActionMoving();
		mover.StartPath(targetPoint);
		CreateParticleCursor(targetPoint, 1, false);
	}
	/// <summary>
	/// Coroutine: the target is checked and the cursor shown right away, but the order waits for
	/// any swing lock to end before it is applied.
	/// </summary>
	public IEnumerator CommandAttackTarget(GameObject target)
	{
		// extra checks
		if (!target || !AllowedToAttackTarget(target)) yield break;
		CreateParticleCursor(target.transform.position, (target.GetComponent(typeof(CharacterStatus)) as CharacterStatus).radius, false);
		
		while (Time.time < attackLockTimer) yield return null;
		
		// initialize command
		if (!GenericCommandRoutine()) yield break;
		
		// An AI that re-issues the same attack is ignored, so its chase isn't reset every time;
		// human players always restart the order.
		if (attackTarget == target && command == CharacterCommand.AttackTarget && !humanControlled) yield break;
		
		attackTarget = target;
		command = CharacterCommand.AttackTarget;
		
		// begin pathing
		if (!CanHitTarget())
		{
			// Both chase timers are pushed forward, so Update doesn't start another path right
			// after this one.
			ActionMoving();
			chaseTimer1 = Time.time + chaseUpdatePeriod1;
			chaseTimer2 = Time.time + chaseUpdatePeriod2;
			if(attackTarget) mover.StartPath(MovePosition());
		}
		else ActionAttacking();
	}
	/// <summary>
	/// Fire at will without movement. The SprayAndPray case in Update is empty, so this state lasts
	/// until another command replaces it.
	/// </summary>
	public void CommandSprayAndPray(GameObject _targetObject, Vector3 _targetPoint)
	{
		if (!GenericCommandRoutine()) return;
		
		command = CharacterCommand.SprayAndPray;
		mover.PauseMovement(true);
		
		if (weapon)
		{
			// if colliding with weapon object, then fire at it,
			// otherwise fire spray at target point
			if (_targetObject && CanHitTarget(_targetObject)) weapon.StartFire(_targetObject);
			else weapon.StartSpray(_targetPoint);
		}
		if(animationComponent && animationComponent.CheckAnimation((CharacterState)attackingAnimInt)) networkView.RPC ("startAnimation", RPCMode.All, attackingAnimInt);
	}
	public void CommandFollow(GameObject target)
	{
		// Follows with no minimum gap, catching up when more than 5 units away.
		CommandFollowAtADistance(target, -3);
	}
	public void CommandFollowAtADistance(GameObject target, float distance)
	{
		// Only characters can be followed, and only by a character whose mover has a positive walk
		// speed.
		if (!(target.GetComponent(typeof(CharacterStatus)) as CharacterStatus)) return;
		if (!mover || !(mover.walkSpeed > 0)) return;
		if (!GenericCommandRoutine()) return;
		
		command = CharacterCommand.Follow;
		
		chaseTimer1 = Time.time + chaseUpdatePeriod1;
		chaseTimer2 = Time.time + chaseUpdatePeriod2;
		
		followTarget = target;
		followDistance = distance;
		
		// No path is started here; Update's Follow branch starts the first one when a chase timer
		// expires or the mover reports the end of its path.
		ActionMoving();
		CreateParticleCursor(target.transform.position, (target.GetComponent(typeof(CharacterStatus)) as CharacterStatus).radius, true);
	}
	public void CommandPickUpItem(GameObject target)
	{
		// Only objects with an Item component are accepted. Update finishes the pickup once the
		// character is within itemGrabRadius.
		if (!(target.GetComponent(typeof(Item)) as Item)) return;
		if (!GenericCommandRoutine()) return;
		
		command = CharacterCommand.PickUpItem;
		followTarget = target;
		
		ActionMoving();
		mover.StartPath(target.transform.position);
		CreateParticleCursor(target.transform.position, 1, true);
	}
	/// <summary>
	/// Waits for any swing lock, then casts at once if in range, or walks to the target point and
	/// lets Update cast on arrival.
	/// </summary>
	public IEnumerator CommandSkill(Vector3 targetPoint)
	{	
		while (Time.time < attackLockTimer) yield return null;
		
		if (!GenericCommandRoutine()) yield break;
		
		command = CharacterCommand.Skill;
		
		// begin pathing
		if (skills.InSkillRange())
		{
			ActionSkill();
			yield break;
		}
		chaseTimer1 = Time.time + chaseUpdatePeriod1;
		ActionMoving();
		mover.StartPath(targetPoint);
	}
	/// <summary>
	/// Also used as the generic way to cancel: idles, clears targets and destroys the path.
	/// </summary>
	public void CommandHoldPosition()
	{
		if (!GenericCommandRoutine()) return;
		
		command = CharacterCommand.HoldPosition;
		ActionIdle();
		mover.DestroyPath();
	}
	/// <summary>
	/// GenericCommandRoutine stops any earlier channelling before the new manager is stored as
	/// followTarget.
	/// </summary>
	public void CommandChanneling(PersistentManager persistent)
	{
		if (!GenericCommandRoutine())
			return;
		
		command = CharacterCommand.Channeling;
		ActionChanneling();
		mover.DestroyPath();
		followTarget = persistent.gameObject;
	}
	public void CommandTaunt()
	{
		if (!GenericCommandRoutine())
			return;
		
		// Taunt plays animation 9 and uses the channelling action. Its Update case is empty, so it
		// lasts until another command arrives.
		int tauntAnimInt = 9;
		if(animationComponent && animationComponent.CheckAnimation((CharacterState)tauntAnimInt)) networkView.RPC ("startAnimation", RPCMode.All, tauntAnimInt);
		
		command = CharacterCommand.Taunt;
		ActionChanneling();
		mover.DestroyPath();
	}
	/// <summary>
	/// Skips GenericCommandRoutine, so downing works even while commands are blocked. Buffs are
	/// removed from last to first so indices stay valid, and deathLock then keeps new buffs and
	/// most vital changes out.
	/// </summary>
	public void CommandDowned()
	{
		// remove buffs
		for(var i = activeBuffs.length - 1; i >= 0; i--) RemoveBuff(i);
		deathLock = true;
		
		attackTarget = null;
		command = CharacterCommand.Downed;
		mover.DestroyPath();
		action = CharacterAction.Idle;
		
		int downedAnimInt = 8;
		if(animationComponent && animationComponent.CheckAnimation((CharacterState)downedAnimInt)) networkView.RPC ("startAnimation", RPCMode.All, downedAnimInt);
		mover.PauseMovement(true);
		if (weapon) weapon.StopFire();
		
		// An interrupted channel locks its PersistentManager again.
		if(followTarget && followTarget.GetComponent(typeof(PersistentManager)) as PersistentManager)
			(followTarget.GetComponent(typeof(PersistentManager)) as PersistentManager).unlocked = false;
		followTarget = null;
				
		// The vitals are zeroed after the state change; Update's downed branch keeps them from
		// going negative.
		energy = 0;
		shields = 0;
		health = 0;
	}
	
	// commands
	public bool GenericCommandRoutine()
	{
		// Gate for every player or AI order, passed before a command changes. It also clears the
		// attack target and follow target and stops channelling on the old target.
		if (blockCommand || isDowned() || deathLock) return false;
		attackTarget = null;
		
		// if channelling and directed elsewhere, stop channelling
		if (followTarget && followTarget.GetComponent(typeof(PersistentManager)) as PersistentManager)
			(followTarget.GetComponent(typeof(PersistentManager)) as PersistentManager).StopChanneling();
		
		followTarget = null;
		
		return true;
	}
	public GameObject FindClosestEnemy(float _radius)
	{ // FindClosestEnemy(float) can return null
		
		// multiplication is cheaper than square root
		float closestSqrDistance = 1000000; // initial search radius
		GameObject closestEnemy = null;
		
		// Enemies are the colliders on the enemy layers within _radius.
		Collider [] targets = Physics.OverlapSphere(transform.position, _radius, enemyMask);
		
		foreach (Collider target in targets)
		{
			if (!(target.GetComponent(typeof(CharacterStatus)) as CharacterStatus)) continue;
			if (!AllowedToAttackTarget(target.gameObject)) continue;
			// Only targets the mover can shoot at are counted (toward their hitRef), and the
			// nearest on the ground plane wins.
			if (mover && mover.CanShootAtTarget((target.GetComponent(typeof(CharacterStatus)) as CharacterStatus).hitRef.transform.position - transform.position))
			{
				float distance = (new Vector2(target.transform.position.x, target.transform.position.z) - new Vector2(transform.position.x, transform.position.z)).sqrMagnitude;
				if (distance < closestSqrDistance)
				{
					closestSqrDistance = distance;
					closestEnemy = target.gameObject;
				}
			}
		}
		
		// attempt to look for a closer targets from above, this helps player controls work better
		GameObject foundTarget;
		// With nothing found nearby, a ray cast straight down from 20 units above over 30 units
		// returns the first enemy-layer object directly above or below.
		if (closestEnemy) foundTarget = closestEnemy;
		else
		{
			RaycastHit closestFlyingHit = new RaycastHit();
			Physics.Raycast(transform.position + new Vector3(0,20,0), new Vector3(0,-1,0), out closestFlyingHit, 30, enemyMask);
			
			if (closestFlyingHit.transform) foundTarget = closestFlyingHit.transform.gameObject;
			else foundTarget = null;
		}
		
		return foundTarget;
	}
	/// <summary>
	/// A target must exist, have a CharacterStatus and be neither invulnerable nor downed. If
	/// cloaked, it needs trueSight from this character. For human-controlled attackers, it must
	/// also be visible.
	/// </summary>
	public bool AllowedToAttackTarget(GameObject target)
	{
		if (!target) return false;
		
		CharacterStatus tempTargetStatus = target.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
		if(!tempTargetStatus || tempTargetStatus.invulnerable || (tempTargetStatus.cloaked && !trueSight) || tempTargetStatus.isDowned()) return false;
		
		// despite us finding the object, if human controlled, and out of vision, we cannot attack it
		if (humanControlled && !tempTargetStatus.isVisible) return false;
		
		return true;
	}
	public bool CanHitTarget() { return CanHitTarget(attackTarget); }
	/// <summary>
	/// Checks in order: weapon and target exist, targeting is allowed, hitRef exists, the mover can
	/// shoot toward it, it is in range, and for non-melee weapons that don't ignore walls, line of
	/// sight.
	/// </summary>
	public bool CanHitTarget(object _attackTarget)
	{
		GameObject targetObject = _attackTarget as GameObject;
		
		// sanity check
		if (!weapon || !targetObject) return false;
		
		CharacterStatus tempTargetStatus = targetObject.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
		if (!AllowedToAttackTarget(targetObject) || !tempTargetStatus.hitRef) return false;
		
		// if weapon can't shoot at target due to wall
		Vector3 targetPoint = tempTargetStatus.hitRef.transform.position;
		if (!mover.CanShootAtTarget(targetPoint - transform.position)) return false;
		
		float tempTargetRadius = tempTargetStatus.radius;
			
		// away too far
		Vector3 sourcePoint = bodyAttachRef[6].transform.position; // hand pos gun
		// Range is measured on the ground plane and padded by the target radius: range 5 and
		// radius 0.5 allow 5.5 units, compared squared as 30.25.
		if ((new Vector2(transform.position.x, transform.position.z) -
		new Vector2(targetPoint.x, targetPoint.z)).sqrMagnitude > (weapon.range + tempTargetRadius)*(weapon.range + tempTargetRadius)) return false;
		
		// if weapon is not ranged or not set to ignore walls, then use raycast checks
		if (!weapon.melee && !weapon.ignoreWalls)
		{
			// if we are within the bounds of our target, go ahead a shoot regardless of LOS
			if((new Vector2(sourcePoint.x, sourcePoint.z) -
			new Vector2(targetPoint.x, targetPoint.z)).sqrMagnitude < (tempTargetRadius+1)*(tempTargetRadius+1)) return true;
			
			// Within radius + 1 of the gun hand the shot is allowed without a line-of-sight test.
			// Otherwise the ray must hit a character before any obstacle.
			RaycastHit dirHit = new RaycastHit();
			Physics.Raycast(sourcePoint, (targetPoint - sourcePoint), out dirHit, weapon.range + tempTargetRadius, enemyMask | weaponRaycastMask);
			if (dirHit.transform && dirHit.transform.GetComponent(typeof(CharacterStatus)) as CharacterStatus) return true;
			else return false;
		}
		
		// confirm targeting
		return true;
	}
	/// <summary>
	/// A character with an EnemyAI lets that AI decide; others move whenever the target can't be
	/// hit.
	/// </summary>
	public bool ShouldMove()
	{
		EnemyAI tempAIController = null;
		tempAIController = GetComponent(typeof(EnemyAI)) as EnemyAI;
		
		return (tempAIController) ? tempAIController.ShouldMove() : !CanHitTarget();
	}
	/// <summary>
	/// An EnemyAI can choose the chase destination; otherwise it is the target's position, which
	/// requires attackTarget to be set.
	/// </summary>
	public Vector3 MovePosition()
	{
		EnemyAI tempAIController = null;
		tempAIController = GetComponent(typeof(EnemyAI)) as EnemyAI;
		return (tempAIController) ? tempAIController.MovePosition() : attackTarget.transform.position;
	}
	public void HoldPositionRoutine()
	{
		// zombie and avatar behave differently in this state
		switch (action)
		{
		// Characters with a CharacterInput whose rtsControl is off are driven by their AI and
		// don't acquire targets here.
		case CharacterAction.Idle:
			// level 1 condition has CharacterInput disabled to stop
			// the rts camera from controlling zombies while they are
			// being manipulated by their AI
			
			// the rest of this function does not apply if there is a
			// character input component, hence the return statement
			if ((GetComponent(typeof(CharacterInput)) as CharacterInput) &&
			!(GetComponent(typeof(CharacterInput)) as CharacterInput).rtsControl)
				return;
			
			// search for enemies, attack if one is found
			attackTarget = FindClosestEnemy(attackAcquireRange);
			// Cloaked characters never start attacking on their own.
			if (attackTarget && CanHitTarget() && !cloaked)
			{
				ActionAttacking();
			}
			break;
		// Once the swing lock ends, losing the target or becoming cloaked drops the character back
		// to Idle.
		case CharacterAction.Attacking:
			// check for stop condition
			if (Time.time > attackLockTimer)
				if (!attackTarget || !CanHitTarget() || cloaked)
					ActionIdle();
			break;
		}
	}
	
	/// <summary>
	/// Locks the character for the swing part of an attack: attackPeriod 1 and swing ratio 0.4 lock
	/// it for 0.4 s. A ratio of 1 or more, or no weapon, gives 0.1 s.
	/// </summary>
	public void SetAttackLockTimer()
	{
		if (weapon && weapon.attackSwingRatio < 1)
			attackLockTimer = Time.time + weapon.attackPeriod*weapon.attackSwingRatio;
		else
			attackLockTimer = Time.time + 0.1f;
	}
	
	/// <summary>
	/// Shown only to the controlling player: called directly when that player is this machine, and
	/// sent by RPC to the owner otherwise. Nothing is shown without an input component or when
	/// rtsControl is false.
	/// </summary>
	public void CreateParticleCursor(Vector3 point, float scale, bool isGreen)
	{
		if (!Boo.Lang.Runtime.RuntimeServices.ToBool(charInput) ||
		Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(charInput, "rtsControl"), false)) return;
		if (Network.player == networkPlayer)
			UnityRuntimeServices.Invoke(charInput, "ParticleCursor", new object[] { point, scale, isGreen }, typeof(MonoBehaviour));
		else networkView.RPC("ParticleCursor", networkPlayer, point, scale, isGreen);
	}
	
	public bool isChanneling() { return (command == CharacterCommand.Channeling); }
	
	/// <summary>
	/// Server-side vital change. Types: 0 health, 1 shields only, 2 shields with bleed-through, 3
	/// energy, 4 experience, 5 revive, 6 shields without armor. A negative amount is damage, and a
	/// positive delay adds up to 0.1 s of random spread.
	/// </summary>
	public IEnumerator ChangeVital(int vitalType, float amount, GameObject owner, float delay,
		Vector3 sourceLocation, Vector3 collisionPoint, int damageType)
	{
		if (Network.isClient) yield break;
		if (delay > 0)
			yield return new WaitForSeconds(delay + Random.Range(0,0.1f));
		// Dead or downed characters take no more changes except a revive.
		if (deathLock && vitalType != 5) yield break;
		
		// Every damage event runs the Hit responses of active buffs, and the character's AI is
		// notified when the source is on an enemy layer.
		if(amount < 0)
		{
			StartCoroutine(OnResponse(BuffResponseType.Hit, owner));
			if(owner && ((1 << owner.layer) & enemyMask.value) != 0) SendMessage("AIUnderAttack", owner, SendMessageOptions.DontRequireReceiver);
		}
		
		Vector3 particlePoint = collisionPoint;
		bool checkForDeath = false;
		int particleVitalType = 0;
				
		switch (vitalType)
		{
		// shield damage bleeding through to health
		case 2:
			// Invulnerability blocks only damage, and a zero amount changes nothing.
			if (invulnerable && amount < 0) yield break;
			if (amount == 0) yield break;
			if (amount < 0)
			{
				// if dodge, forfeit damage
				if (Random.value < dodge) yield break;
				
				particleVitalType = 2;
				
				// shields damage
				float tempShieldArmor = shieldArmor*effectiveShieldArmor;
				// Shield armor 10 gives a factor of 1 - 10/60, so 6 damage removes 5 shields. With
				// 3 shields the remainder is -2, which is reduced again by health armor; with 25
				// health armor that is -2 * (2/3), or about -1.33 health.
				shields += (amount)*(1 - (tempShieldArmor)/(50 + tempShieldArmor));
				if (shields < 0)
				{
					// Bleed-through is shown as health damage and triggers the death check.
					particleVitalType = 0;
					checkForDeath = true;
					
					// bleed through
					float tempHealthArmor = healthArmor*effectiveHealthArmor;
					health += (shields)*(1 - (tempHealthArmor)/(50 + tempHealthArmor));
					shields = 0;
				}
			}
			// healing
			else
			{
				// Healing particles appear at the hit point and shields are capped at maxShields.
				particleVitalType = 3;
				particlePoint = hitRef.transform.position;
				
				shields = Mathf.Clamp (shields + amount, 0f, maxShields);
			}
			break;
		// armor-ignoring shield damage bleeding through to health
		case 6:
			// Here a zero amount goes down the damage branch. There is no armor and no dodge: the
			// full amount comes off shields and then health.
			if (invulnerable && amount < 0) yield break;
			if (amount <= 0)
			{
				particleVitalType = 2;
				
				// shields damage
				shields += (amount);
				if (shields < 0)
				{
					particleVitalType = 0;
					checkForDeath = true;
					
					// bleed through
					health += (shields);
					shields = 0;
				}
			}
			// healing
			else
			{
				particleVitalType = 3;
				particlePoint = hitRef.transform.position;
				shields = Mathf.Clamp (shields + amount, 0f, maxShields);
			}
			break;
		// only health
		case 0:
			// Healing is capped at maxHealth; damage is reduced by health armor and can be dodged.
			if (invulnerable && amount < 0) yield break;
			if (amount > 0)
			{
				particleVitalType = 1;
				particlePoint = hitRef.transform.position;
				health = Mathf.Clamp (health + amount, 0f, maxHealth);
			}
			else
			{
				// dodge, only applies to successful damage
				if (Random.value < dodge) yield break;
				
				particleVitalType = 0;
				checkForDeath = true;
				
				float tempHealthArmor = healthArmor*effectiveHealthArmor;
				health += amount*(1 - (tempHealthArmor)/(50 + tempHealthArmor));
			}
			break;
		
		// only shield damage
		case 1:
			if (invulnerable && amount < 0) yield break;
			// Shield-only damage is reduced by armor but has no bleed-through and no death check.
			if (amount > 0)
			{
				particleVitalType = 3;
				particlePoint = hitRef.transform.position;
				shields = Mathf.Clamp (shields + amount, 0f, maxShields);
			}
			else
			{
				// dodge
				if (Random.value < dodge) yield break;
				
				particleVitalType = 2;
				
				float tempShieldArmor = shieldArmor*effectiveShieldArmor;
				shields += (amount)*(1 - (tempShieldArmor)/(50 + tempShieldArmor));
			}
			break;
		// experience vital
		case 4:
			// Experience is stored as an int, so experience + amount is truncated: 100 + 12.7
			// becomes 112.
			particleVitalType = 6; // experience particle index
			particlePoint = hitRef.transform.position;
			experience = (int)(experience + amount);
			
			break;
		// energy vital
		case 3:
			// Energy loss and gain only change the particle type; both are clamped to
			// 0..maxEnergy.
			if (amount < 0)
			{
				particleVitalType = 4;
				particlePoint = hitRef.transform.position;
			}
			else
			{
				particleVitalType = 5;
				particlePoint = hitRef.transform.position;
			}
			energy = Mathf.Clamp (energy + amount, 0f, maxEnergy);
			break;
			
		// revive mechanic
		case 5:
			// Revives only downed characters that allow it. The command is set to HoldPosition
			// before CommandHoldPosition is called, and deathLock is cleared:
			// GenericCommandRoutine would refuse while isDowned or deathLock is true.
			if(!isDowned() || !canBeRevived) break;
			particleVitalType = 8;
			particlePoint = hitRef.transform.position;
			
			health = Mathf.Clamp (health + amount, 0f, maxHealth);
			command = CharacterCommand.HoldPosition;
			deathLock = false;
			CommandHoldPosition();
			
			break;
		default:
			yield break;
		}
		
		// Only health damage reaches this branch: a lethal hit leads to Die for non-revivable
		// characters and to Downed otherwise.
		if(checkForDeath)
		{
			if ((health <= 0f))
			{
				if (!canBeRevived)
				{
					StartCoroutine(Die(sourceLocation, damageType, owner));
				}
				else
				{
					StartCoroutine(OnResponse(BuffResponseType.Death, owner));
					CommandDowned();
					DeathMessage(owner, damageType);
				}
			}
			// On damage paths, particles are shown only for damage types 0, 5, 6 and 8.
			switch(damageType)
			{
			case 0:
			case 6:
			case 8:
			case 5:
				if(particleVitalType < vitalParticles.Length && vitalParticles[particleVitalType])
					networkView.RPC ("VitalParticle", RPCMode.All, sourceLocation, particlePoint, particleVitalType);
				break;
			}
		}
		else
		{
			// Healing, energy, experience and revive changes always show their particle when one
			// is bound.
			if(particleVitalType < vitalParticles.Length && vitalParticles[particleVitalType])
				networkView.RPC ("VitalParticle", RPCMode.All, sourceLocation, particlePoint, particleVitalType);
		}
	}
		
	/// <summary>
	/// Queues a console death notice carrying the victim, the killer and the damage type.
	/// </summary>
	public void DeathMessage(GameObject killer, int dmgtype)
	{
		ConsoleMessage newMessage = new ConsoleMessage(ConsoleMessageType.Death);
		newMessage.messageInfo.Add(gameObject);
		newMessage.messageInfo.Add(killer);
		newMessage.messageInfo.Add(dmgtype);
		LevelManager.levelManager.AddMessage(newMessage);
	}
	
	// banish method
	public IEnumerator Die(Vector3 sourceLocation)
	{
		// Shortcut with damage type 2 and the character as its own owner. The work runs as a
		// separate coroutine, and the empty enumerator returned makes the caller's coroutine end
		// at once.
		StartCoroutine(Die(sourceLocation, 2, gameObject));
		
		return UnityRuntimeServices.EmptyEnumerator;
	}
		
	// fallout method
	public IEnumerator Die(Vector3 sourceLocation, int type)
	{
		// Same as the shortcut above, but with a given damage type.
		StartCoroutine(Die(sourceLocation, type, gameObject));
		
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	// broadcast message improvement method
	public IEnumerator DieStartCoroutine(Vector3 sourceLocation, int type, GameObject owner)
	{
		// Named differently from Die so the coroutine can be started on child characters without
		// going through the Die overloads.
		StartCoroutine(Die(sourceLocation, type, owner));
		
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	// standard method
	public IEnumerator Die(Vector3 sourceLocation, int type, GameObject owner)
	{
		// return if we are already in death process
		if(deathLock || Network.isClient) yield break;
		// Makes the death process run only once, and only on the server.
		deathLock = true;
		
		// give experience to owner
		if(owner)
		{
			// A killer with a CharacterStatus gets its Kill responses and shares experience.
			CharacterStatus stat = owner.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
			if(stat)
			{
				// on kill effect
				StartCoroutine(stat.OnResponse(BuffResponseType.Kill, owner));
			
				// on kill event
				if(owner.layer == LayerMask.NameToLayer("PlayersTeam1"))
				{
					// give the item splash one avatar share
					int expGive = experienceGiven / (LevelManager.levelManager.GetPlayingPlayerCount() + 1);
					
					// have the killer avatar take a larger share than others
					stat.experience = (int)(stat.experience +
						(stat.expBoostBonus * expGive));
					
					// give other avatars their share without the item bonus
					LevelManager.levelManager.GiveExpToAll(expGive);
				}
				else if(owner == gameObject) // deathPrefab explosions
				{	
					// Self-owned deaths, such as death prefab explosions, split experienceGiven
					// evenly by the playing player count.
					int expGive = experienceGiven / LevelManager.levelManager.GetPlayingPlayerCount();
					LevelManager.levelManager.GiveExpToAll(expGive);
				}
			}
			else if(owner.layer == LayerMask.NameToLayer("PlayersTeam1")) // killed by disarmed bomb node, etc.
			{	
				// give all avatars a portion of the exp
				int expGive = experienceGiven / LevelManager.levelManager.GetPlayingPlayerCount();
				LevelManager.levelManager.GiveExpToAll(expGive);
			}
			
			// on death effect
			yield return StartCoroutine(OnResponse(BuffResponseType.Death, owner));
			
			// death message
			DeathMessage(owner, type);
		}
		
		// set all subobjects to die
		foreach (CharacterStatus stat in GetComponentsInChildren(typeof(CharacterStatus)))
		{
			// Child characters die too, credited to this character as owner.
			if (stat == this) continue; // cannot be self defeating
			StartCoroutine(stat.DieStartCoroutine(sourceLocation, type, gameObject));
		}
		
		// give broadcast buffer for object destruction
		yield return null;
		
		// collect other death behaviors
		BroadcastMessage("Die", sourceLocation, SendMessageOptions.DontRequireReceiver);
		
		// Death prefab route: every peer swaps in the prefab, then after four frames the networked
		// object is destroyed.
		if(deathPrefab)
		{
			networkView.RPC("DeathPrefab", RPCMode.All, sourceLocation, type);
			yield return null;
			yield return null;
			yield return null;
			yield return null;
			StartCoroutine(DieDestroyObject());
		}
		else
		{
			if (animationComponent && animationComponent.deathAnimation)
			{
				// Death animation route: downed, animation 7, moved to a layer the enemy masks
				// don't include, visual effects on every peer, then four seconds before sinking.
				yield return new WaitForEndOfFrame();
				int deathAnimInt = 7; // hard coded
				
				// set the character to the dead animation state
				CommandDowned();
				networkView.RPC ("startAnimation", RPCMode.All, deathAnimInt);
				gameObject.layer = LayerMask.NameToLayer("PhysicsEyeCandy");
				networkView.RPC("DieRPC", RPCMode.All, sourceLocation, type);
								
				// wait for the animation to finish
				yield return new WaitForSeconds(4f); // need hard code for how long the animation takes
				// Each frame lowers y by 2 * radius * deltaTime, so over the one second loop the
				// corpse sinks about 2 * radius, or 0.6 for radius 0.3.
				float start = Time.time;
				
				// sink the corpse into the ground
				while (Time.time < start + 1)
				{
					transform.position = (new Vector3(transform.position.x,
					Mathf.Lerp(transform.position.y, transform.position.y - 2*radius, 1*Time.deltaTime),
					transform.position.z));
					
					yield return null;
				}
				
				StartCoroutine(DieDestroyObject());
			}
			else
			{
				StartCoroutine(DieDestroyObject()); // if zombie or implied that no deathAnim exists
			}
		}
	}
	/// <summary>
	/// Buffered RPCs of this view and its child views are removed so late joiners don't replay
	/// them; the object is destroyed at the end of the frame.
	/// </summary>
	public IEnumerator DieDestroyObject()
	{
		Network.RemoveRPCs((GetComponent(typeof(NetworkView)) as NetworkView).viewID);
		foreach (Component nview in GetComponentsInChildren(typeof(NetworkView)))
		{
			Network.RemoveRPCs((nview as NetworkView).viewID);
		}
		yield return new WaitForEndOfFrame();
		Network.Destroy(gameObject); // handles client side and server side codes
	}
	
	/// <summary>
	/// Runs on every peer. The character is detached and a death effect chosen by damage type is
	/// spawned at the back attach point; then every component except this one, the transform, the
	/// animation and the network view is disabled.
	/// </summary>
	[RPC]
	public void DieRPC(Vector3 sourceLocation, int type)
	{		
		// remove from master path sync
		transform.parent = null;
		
		// spawn deathPrefab
		if (bodyAttachRef.Length > 1 && bodyAttachRef[1])
		{
			Transform tempTransformClient = bodyAttachRef[1].transform; // Back
			// Damage type 0 and head shots leave a blood trail pointing from the damage source
			// through the back.
			if (type == 0 || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(type, DamageType.HeadShot)) // attack, head shot
			{
				GameObject bloodPrefabDirectional = Resources.Load("DeathPrefabs/BloodSplatterLong") as GameObject;
				if (bloodPrefabDirectional)
				{
					GameObject newTrail = Instantiate(bloodPrefabDirectional,
					tempTransformClient.position, Quaternion.FromToRotation(Vector3.forward, tempTransformClient.position - sourceLocation)) as GameObject;
					newTrail.transform.parent = tempTransformClient;
					ScaleBuffDisplay(newTrail);
					MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[0], transform.position);
				}
			}
			else switch (type)
			{
			case 6: // expire
			case 10: // wither
				GameObject bloodPrefabPool = Resources.Load("DeathPrefabs/BloodPool") as GameObject;
				if (bloodPrefabPool)
				{
					GameObject newPool = Instantiate(bloodPrefabPool,
					tempTransformClient.position, Quaternion.identity) as GameObject;
					// Blood pools are set to y 0.05, and a BloodPoolPositioner, if present,
					// follows the back attach point.
					newPool.transform.position = new Vector3(newPool.transform.position.x, 0.05f,newPool.transform.position.z);
					if (newPool.GetComponent(typeof(BloodPoolPositioner)) as BloodPoolPositioner)
						(newPool.GetComponent(typeof(BloodPoolPositioner)) as BloodPoolPositioner).followTarget = tempTransformClient;
					ScaleBuffDisplay(newPool);
					MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[1], transform.position);
				}
				break;
			case 7: // shock
				GameObject shockedPrefab = Resources.Load("DeathPrefabs/ShockDeath") as GameObject;
				if (shockedPrefab)
				{
					GameObject shockedTrail = Instantiate(shockedPrefab,
					tempTransformClient.position, Quaternion.identity) as GameObject;
					shockedTrail.transform.parent = tempTransformClient;
					ScaleBuffDisplay(shockedTrail);
				}
				MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[1], transform.position);
				break;
			case 3: // fiery
				GameObject burnedPrefab = Resources.Load("DeathPrefabs/FireDeath") as GameObject;
				if (burnedPrefab)
				{
					GameObject burnedTrail = Instantiate(burnedPrefab,
					tempTransformClient.position, Quaternion.identity) as GameObject;
					burnedTrail.transform.parent = tempTransformClient;
					ScaleBuffDisplay(burnedTrail);
				}
				MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[1], transform.position);
				break;
			case 9: // icy
				GameObject freezerPrefab = Resources.Load("DeathPrefabs/FreezeDeath") as GameObject;
				if (freezerPrefab)
				{
					GameObject freezerTrail = Instantiate(freezerPrefab,
					tempTransformClient.position, Quaternion.identity) as GameObject;
					freezerTrail.transform.parent = tempTransformClient;
					ScaleBuffDisplay(freezerTrail);
				}
				break;
			default:
				MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[0], transform.position);
				break;
			}
		}
		
		// hide object
		if (GetComponent(typeof(FloatingHealthBar)) as FloatingHealthBar)
			(GetComponent(typeof(FloatingHealthBar)) as FloatingHealthBar).DestroyBars();
		// Disabling by reflection works on any component type that has an enabled property.
		foreach (Component comp in GetComponents(typeof(Component)))
		{
			if (comp == this || comp == transform || comp == animationComponent || comp == networkView) continue;
			else Boo.Lang.Runtime.RuntimeServices.SetProperty(comp, "enabled", false);
		}
	}
	
	/// <summary>
	/// Reuses the bound child particle object rather than spawning a new one. Damage types 0 and 2
	/// move it to the hit point and face it away from the source, then it plays its sound and
	/// emits.
	/// </summary>
	[RPC]
	public void VitalParticle(Vector3 sourceLocation, Vector3 collisionPoint, int vitalParticleType)
	{
		GameObject newParticle = null;
		if (vitalParticleType < vitalParticles.Length && vitalParticles[vitalParticleType])
		{
			newParticle = vitalParticles[vitalParticleType];
		}
		else return;
		
		// play sound
		if (vitalParticleType < vitalSounds.Length)
		{
			switch (vitalParticleType)
			{
			case 0:
			case 2:
				newParticle.transform.position = collisionPoint;
				newParticle.transform.rotation = Quaternion.FromToRotation(Vector3.forward, collisionPoint - sourceLocation);
				MasterAudio.PlaySound3DAtVector3AndForget(vitalSounds[vitalParticleType], transform.position);
				break;
			default:
				// Types other than health and shield damage play through the "Vital" sound group,
				// with the per-type name passed as an extra argument.
				MasterAudio.PlaySound3DAtVector3AndForget("Vital", transform.position, 1, null, 0, vitalSounds[vitalParticleType]);
				break;
			}
		}
		
		newParticle.active = true;
		// Legacy emitters emit their minimum count. Particle systems with an emission rate above 1
		// play, and the rest emit a single particle.
		foreach(ParticleEmitter pEmit in newParticle.GetComponentsInChildren(typeof(ParticleEmitter)))
			if(pEmit as ParticleEmitter) pEmit.Emit((int)pEmit.minEmission);
		foreach(ParticleSystem pEmit in newParticle.GetComponentsInChildren(typeof(ParticleSystem)))
			if(pEmit as ParticleSystem)
				if(pEmit.emissionRate > 1) pEmit.Play();
				else pEmit.Emit(1);
		
		TimedSelfDestruct tSD = newParticle.GetComponentInChildren(typeof(TimedSelfDestruct)) as TimedSelfDestruct;
		if(tSD) tSD.DestroyObject();
	}
	
	/// <summary>
	/// Runs on every peer: the live model is hidden and the prefab spawned in its place. A ragdoll
	/// gets the current animation name and time, the damage type and the source point; zombie
	/// growth data is passed along when there is any.
	/// </summary>
	[RPC]
	public void DeathPrefab(Vector3 sourceLocation, int type)
	{
		if (deathPrefab)
		{
			// hide original
			foreach (Renderer render in GetComponentsInChildren(typeof(Renderer)))
				render.enabled = false;
			
			// create body
			GameObject newDeath = Instantiate(deathPrefab,
				transform.position, transform.rotation) as GameObject;
			
			RagdollController tempRagC = newDeath.GetComponent(typeof(RagdollController)) as RagdollController;
			if (tempRagC)
			{
				if (animationComponent) StartCoroutine(tempRagC.DeathData(animationComponent.GetAnimString(),animationComponent.GetAnimTime(),type,sourceLocation));
				else StartCoroutine(tempRagC.DeathData(string.Empty,0,type,sourceLocation));
				if(GetComponent(typeof(ZombieAI)) as ZombieAI) {
					Array growths = (GetComponent(typeof(ZombieAI)) as ZombieAI).GetGrowthArray();
					if(growths.length > 0) tempRagC.GrowthData(growths);
				}
			}
		}
	}

	/// <summary>
	/// Downed means the Downed command is active.
	/// </summary>
	public bool isDowned() { return (command == CharacterCommand.Downed); }
	
	/// <summary>
	/// Turns energy into shields: efficiency 2, speed 1 and deltaTime 0.1 add 0.2 shields and spend
	/// 0.1 energy. Energy is charged for the shield points actually gained after the clamp.
	/// </summary>
	public void RechargeShields() // only used by avatars/humans
	{
		if (shields >= maxShields) return;
		// Charging needs more than ten frames' worth of recharge in energy.
		if (energy <= 10*shieldRechargeSpeed*Time.deltaTime) return;
		if (isDowned()) return;
		
		float oldShields = shields;
		
		shields = Mathf.Clamp(shields + shieldRechargeEfficiency*shieldRechargeSpeed*Time.deltaTime, 0, maxShields);
		energy = Mathf.Clamp(energy - (shields - oldShields)/shieldRechargeEfficiency, 0, maxEnergy);
		
		Vector3 shieldParticlesPos = Vector3.zero;
		if (bodyAttachRef.Length > 1 && bodyAttachRef[1]) shieldParticlesPos = bodyAttachRef[1].transform.position; // back location
		else shieldParticlesPos = transform.position;
		
		int shieldVitalParticleType = 3;
		// The shield heal particle is sent at most once per second, rising from one unit below the
		// back.
		if (Time.time > shieldParticlesTimer)
		{
			shieldParticlesTimer = Time.time + 1;
			networkView.RPC("VitalParticle", RPCMode.All, shieldParticlesPos+Vector3.down, shieldParticlesPos, shieldVitalParticleType);
		}
	}
	
	// boss fight fallout
	public IEnumerator FalloutDeath()
	{
		// respawn
		health = maxHealth;
		// Restores full health and teleports to the level's player spawn point.
		transform.position = LevelManager.levelManager.playerSpawnLocation.transform.position;
		
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Writes and reads must mirror each other: position, yaw and health always, then experience,
	/// shields and energy for non-zombies. Both ends must agree on isZombie.
	/// </summary>
	public void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		Vector3 posn = transform.position;
		float rot =	transform.rotation.eulerAngles.y;
		// Health travels as an int, so 4.7 arrives as 4.
		int temphealth = (int)health;
		int tempExperience = experience;
		
		// shields, energy data
		float tempShields = shields;
		float tempEnergy = energy;
		
		if (stream.isWriting)
		{
			stream.Serialize(ref posn);
			stream.Serialize(ref rot);
			stream.Serialize(ref temphealth);
			
			if(!isZombie)
			{
				stream.Serialize(ref tempExperience);
				
				// serialize shields, energy
				stream.Serialize(ref tempShields);
				stream.Serialize(ref tempEnergy);
			}
		}
		else
		{
			stream.Serialize(ref posn);
			stream.Serialize(ref rot);
			stream.Serialize(ref temphealth);
			
			if(!isZombie)
			{
				stream.Serialize(ref tempExperience);
				
				// serialize shields, energy
				stream.Serialize(ref tempShields);
				stream.Serialize(ref tempEnergy);
			}
			// Each snapshot is pushed to the front and the oldest popped, so the buffer keeps its
			// five entries, newest first.
			if (clientSideBuffer.length <= 0) return;
			
			ClientSidePrediction newPred = new ClientSidePrediction();
			newPred.position = posn;
			newPred.rotation.eulerAngles = new Vector3(0,rot,0);
			// The sender's timestamp is kept so ExtrapolateTransform can line snapshots up with
			// the delayed render time.
			newPred.timestamp = (float)info.timestamp;
			clientSideBuffer.Unshift(newPred);
			clientSideBuffer.Pop();
					
			// server derived
			health = temphealth;
			
			if(!isZombie)
			{
				experience = tempExperience;
				
				// deserialize shields, energy
				shields = tempShields;
				energy = tempEnergy;
			}
		}
	}
	/// <summary>
	/// Renders at Network.time minus latency. When the newest snapshot is later than that time, the
	/// two bracketing snapshots are interpolated; otherwise motion is extrapolated from the newest
	/// two.
	/// </summary>
	public void ExtrapolateTransform()
	{	
		float latency = NetworkLevelLoad.networkLevelLoad.latency;
		float timeCorrection = (float)(Network.time - latency);
		ClientSidePrediction from;
		ClientSidePrediction to;
		float timeToNode;
		float lerpValue;
		Vector3 desiredPosition;
		Quaternion desiredRotation;
		
		if (((ClientSidePrediction)clientSideBuffer[0]).timestamp > timeCorrection)
		{
			for (int i = 0; i < clientSideBuffer.length - 1; i++)
			{
				// The first older snapshot at or before the render time is used, or the oldest
				// pair if none is. For snapshots at 10.0 and 10.1 and a render time of 10.05,
				// lerpValue is 0.5.
				if (((ClientSidePrediction)clientSideBuffer[i+1]).timestamp <= timeCorrection || i == clientSideBuffer.length - 2)
				{
					from = (ClientSidePrediction)clientSideBuffer[i+1];
					to = (ClientSidePrediction)clientSideBuffer[i];
					
					timeToNode = to.timestamp - from.timestamp;
					lerpValue = 0;
					if (timeToNode > 0.0001f)
						lerpValue = (timeCorrection - from.timestamp)/timeToNode;
					
					// The transform eases toward the target by 5 * deltaTime per frame instead of
					// snapping.
					desiredPosition = Vector3.Lerp(from.position, to.position, lerpValue);
					
					// only apply position changes if we are not bound to a shield
					if(!transform.parent) transform.position = Vector3.Lerp(transform.position, desiredPosition,
						5f*Time.deltaTime);
					
					// yet bind position changes if we are human controlled, because the shield is a slowingly moving target
					if(humanControlled) transform.position = Vector3.Lerp(transform.position, desiredPosition,
						5f*Time.deltaTime);
					
					desiredRotation = Quaternion.Slerp(from.rotation, to.rotation, lerpValue);
					
					// bind rotation changes
					transform.rotation = Quaternion.Slerp(transform.rotation, desiredRotation,
						10f*Time.deltaTime);
		
					break; // to break into outside loop
				}
			}
		}
		else
		{
			ClientSidePrediction newest = (ClientSidePrediction)clientSideBuffer[0];
			ClientSidePrediction previous = (ClientSidePrediction)clientSideBuffer[1];
			
			float extrapolationTime = newest.timestamp - previous.timestamp;
			if(extrapolationTime <= 0)extrapolationTime = 0.01f;
	
			// Velocity comes from the newest two snapshots: positions 0 and 1 at times 10.0 and
			// 10.1 give 10 units per second, so a render time of 10.15 targets position 1.5.
			Vector3 extrapolationVelocity = (newest.position - previous.position)
				/extrapolationTime;
			
			desiredPosition = newest.position + extrapolationVelocity*(float)(Network.time - latency -
				newest.timestamp);
			
			// only apply position changes if we are not bound to a shield
			if(!transform.parent) transform.position = Vector3.Lerp(transform.position, desiredPosition,
						5f*Time.deltaTime);
			
			// yet bind position changes if we are human controlled, because the shield is a slowingly moving target
			if(humanControlled) transform.position = Vector3.Lerp(transform.position, desiredPosition,
				5f*Time.deltaTime);
			
			Quaternion newestRotation = newest.rotation;
			Quaternion previousRotation = previous.rotation;
	
			Quaternion extrapolationRotDifference = newestRotation*Quaternion.Inverse(previousRotation);
			float extrapolationAngle;
			Vector3 extrapolationAxis;
				
			float rotTime = (float)(Network.time - latency - previous.timestamp)/extrapolationTime;
				
			extrapolationRotDifference.ToAngleAxis(out extrapolationAngle, out extrapolationAxis);
				
			// The angle is folded into -180..180 so the extrapolated rotation turns the short way.
			if (extrapolationAngle > 180f) extrapolationAngle -= 360;
			
			float totalAngle = (rotTime*extrapolationAngle) % 360;
				
			desiredRotation = Quaternion.AngleAxis(totalAngle, extrapolationAxis)*previousRotation;
			
			transform.rotation = Quaternion.Slerp(transform.rotation, desiredRotation,
				10f*Time.deltaTime);
		}
	}
	
	[RPC]
	public void InitializeStats(NetworkPlayer player, string name, int color, int gun, int active, int passive)
	{
		networkPlayer = player;
		// The owning player's machine uploads its gameplay options for this character's input.
		if (Network.player == player) NetworkLevelLoad.networkLevelLoad.UploadGameplayOptions(GetComponent(typeof(CharacterInput)) as CharacterInput);
		this.playerName = name;
		
		// color
		if((GetComponentInChildren(typeof(ModelColor)) as ModelColor))
			(GetComponentInChildren(typeof(ModelColor)) as ModelColor).ChangeColor(color);
		
		// weapon & skills
		Weapon newWeapon = null;
		
		// disable all weapons (makes sure no one has two weapons on at once)
		foreach (GameObject wep in weaponList)
		{
			newWeapon = wep.GetComponent(typeof(Weapon)) as Weapon;
			if (newWeapon) newWeapon.DisableWeapon();
		}
		
		// Out-of-range gun indices leave every weapon disabled and the old weapon reference in
		// place.
		if (gun < weaponList.Length && gun >= 0)
		{
			newWeapon = weaponList[gun].GetComponent(typeof(Weapon)) as Weapon;
			if (newWeapon)
			{
				newWeapon.SetParentObject(gameObject);
				newWeapon.EnableWeapon();
			}
			weapon = newWeapon;
			
			// switch skills if there is a valid skill for that weapon
			skills.SwitchWeaponSkills(gun);
			
			// assign weapon color
			newWeapon.SetColoredAttackTimer(player, this);
		}
		// Active and passive skill choices are applied after any weapon-specific skill switch.
		if(skills) skills.SetChosenSkills(active, passive);
	}
	/// <summary>
	/// Makes the receiving machine's RTS camera treat this character as the local player's own.
	/// </summary>
	[RPC]
	public void SyncCamera()
	{
		(Camera.main.GetComponent(typeof(RTSCamera)) as RTSCamera).yourDude = gameObject;
	}
	
	/// <summary>
	/// New buffs run their Start responses, show their display on every peer and apply their stats.
	/// Downed or dying characters take no buffs.
	/// </summary>
	public void AddBuff(Buff buff)
	{
		if (buff == null || isDowned() || deathLock) return;
		
		foreach (Buff buffCheck in activeBuffs)
		{
			if (buff.buffID == buffCheck.buffID)
			{
				// A repeat of a buff already active only refreshes its end time; its level and
				// stats stay as first applied.
				buffCheck.endTime = buff.endTime;
				return;
			}
		}
		
		// register buff effects
		activeBuffs.Add(buff);
		BuffData bData = BuffLookup.buffLookup.FindBuff(buff.buffID);
		if (bData != null && bData.response.Length > 0)
			foreach (BuffOnResponse bBuff in bData.response)
				if (bBuff.type == BuffResponseType.Start)
					StartCoroutine(HandleBuffResponse(bBuff, gameObject, 0));
		
		// register buff stat changes
		int buffIDTemp = (int)buff.buffID;
		networkView.RPC("DisplayBuff", RPCMode.All, buffIDTemp);
		
		ApplyBuffStatChanges(buff, true);
	}
	// untimed buffs
	public void AddUntimedBuff(Array arr, int index)
	{
		// Slot must be 0..9 and the list non-empty. The slot is overwritten without reverting its
		// old buffs, which is why SwapItem clears it with RemoveUntimedBuff first.
		if (index >= untimedBuffs.length || index < 0 || arr.length <= 0) return;
		
		foreach(object buffObject in arr)
		{
			Buff buffTemp = buffObject as Buff;
			if (buffTemp == null) continue;
			
			ApplyBuffStatChanges(buffTemp, true);
		}
		
		untimedBuffs[index] = arr;
	}
	
	public void RemoveBuff(int index)
	{
		// Out-of-range or null slots are ignored. Stats are reverted before the buff leaves the
		// list.
		if (index >= activeBuffs.length) return;
		if (activeBuffs[index] == null) return;
		
		Buff buffTemp = (Buff)activeBuffs[index];
		
		ApplyBuffStatChanges(buffTemp, false);
				
		activeBuffs.RemoveAt(index);
		
		int buffIDTemp = (int)buffTemp.buffID;
		// Every display of that buff id is removed on every peer.
		networkView.RPC("RemoveBuffDisplay", RPCMode.All, buffIDTemp);
	}
	
	// untimed buffs; there is no public for a buff removal, they can only be removed with their index
	public void RemoveUntimedBuff(int index)
	{
		// Reverts every buff in the slot's list and empties the slot; empty or out-of-range slots
		// are ignored.
		if (index >= untimedBuffs.length ||
		untimedBuffs[index] == null || ((Array)untimedBuffs[index]).length <= 0)
			return;
		
		foreach(object buffObject in (Array)untimedBuffs[index])
		{
			Buff buffTemp = buffObject as Buff;
			if (buffTemp == null) continue;
			
			ApplyBuffStatChanges(buffTemp, false);
		}
		
		untimedBuffs[index] = null;
	}
	
	/// <summary>
	/// addOrRemove is +1 or -1. Additive stats add or subtract the amount, multiplicative ones use
	/// Pow(amount, ±1), and tracker stats follow the divide, adjust, multiply scheme. Removing a
	/// buff runs the same code with the sign flipped.
	/// </summary>
	public void ApplyBuffStatChanges(Buff buff, bool addBuff)
	{
		// by default we assume stat changes will occur on buff add, otherwise we subtract
		bool clientInfoChange = false;
				
		int addOrRemove = 0;
		if (addBuff) addOrRemove = 1;
		else addOrRemove = -1;
		
		BuffData bData = BuffLookup.buffLookup.FindBuff(buff.buffID);
		if (bData == null) return;
		
		// contextual manipulation of final buff durations
		if (bData.isCrowdControl && addBuff)
		{
			// Crowd-control durations are shortened only when the buff is added: 4 s remaining
			// with 0.25 reduction becomes 3 s.
			float tempDuration = buff.endTime - Time.time;
			buff.endTime = Time.time + tempDuration*(1-crowdControlReduction);
		}
		else {
			float tempDuration = buff.endTime - Time.time;
			buff.endTime = Time.time + tempDuration;
		}
		
		foreach (BuffStatChange bStat in bData.statChange)
		{
			// clamp buff level to amount length
			int attributeLevel = Mathf.Clamp(buff.level, 0, bStat.amount.Length-1);
			int bType = (int)bStat.type;
			switch (bStat.type)
			{
			case BuffType.Damage:
				weapon.damage /= Mathf.Clamp(damageTracker,.1f,5);
				damageTracker += addOrRemove*bStat.amount[attributeLevel];
				weapon.damage *= Mathf.Clamp(damageTracker,.1f,5);
				
				clientInfoChange = true;
				break;
			case BuffType.AttackSpeed:
				// Attack speed works on the period inversely: period 1 with the tracker going from
				// 1 to 1.25 becomes 0.8.
				weapon.attackPeriod *= Mathf.Clamp(attackSpeedTracker,.1f,5);
				attackSpeedTracker += addOrRemove*bStat.amount[attributeLevel];
				weapon.attackPeriod /= Mathf.Clamp(attackSpeedTracker,.1f,5);
				
				clientInfoChange = true;
				break;
			case BuffType.Range:
				weapon.range /= Mathf.Clamp(rangeTracker,.1f,5);
				rangeTracker += addOrRemove*bStat.amount[attributeLevel];
				weapon.range *= Mathf.Clamp(rangeTracker,.1f,5);
				break;
			case BuffType.ConeAngle:
				weapon.coneAngle /= Mathf.Clamp(coneAngleTracker,.1f,5);
				coneAngleTracker += addOrRemove*bStat.amount[attributeLevel];
				weapon.coneAngle *= Mathf.Clamp(coneAngleTracker,.1f,5);
				break;
	        case BuffType.MaxHealth:
				// Keeps the fill ratio: health 3 of 6 is 0.5, and raising the maximum by 2 gives
				// health 4.
				float desiredHealthProportion = health/maxHealth; // snap current health for stat comparison
				
				maxHealth += addOrRemove*bStat.amount[attributeLevel];
				health = maxHealth*desiredHealthProportion;
				
				clientInfoChange = true;
				break;
	        case BuffType.MaxShields:
				float desiredShieldsProportion = shields/maxShields;
				
				maxShields += addOrRemove*bStat.amount[attributeLevel];
				shields = maxShields*desiredShieldsProportion;
				
				clientInfoChange = true;
				break;
			case BuffType.MaxEnergy:
				float desiredEnergyProportion = energy/maxEnergy;
				
				maxEnergy += addOrRemove*bStat.amount[attributeLevel];
				energy = maxEnergy*desiredEnergyProportion;
				
				clientInfoChange = true;
				break;
			case BuffType.HealthRegen:
				healthRegen += addOrRemove*bStat.amount[attributeLevel];
				break;
		    case BuffType.ShieldRegen:
				shieldRegen += addOrRemove*bStat.amount[attributeLevel];
				break;
		    case BuffType.EnergyRegen:
				energyRegen += addOrRemove*bStat.amount[attributeLevel];
				break;
			// flat armor changes
			case BuffType.HealthArmor:
				// Flat armor is stored as an int, so fractional amounts are truncated.
				healthArmor = (int)(healthArmor + addOrRemove*bStat.amount[attributeLevel]);
				break;
			case BuffType.EffectiveHealthArmor:
				// Effectiveness multiplies on add and divides on remove: an amount of 0.5 halves
				// it and removal doubles it back.
				effectiveHealthArmor *= Mathf.Pow(bStat.amount[attributeLevel],addOrRemove);
				break;
			case BuffType.EffectiveShieldArmor:
				effectiveShieldArmor *= Mathf.Pow(bStat.amount[attributeLevel],addOrRemove);
				break;
			case BuffType.ShieldArmor:
				shieldArmor = (int)(shieldArmor + addOrRemove*bStat.amount[attributeLevel]);
				break;
			
			// movement speed affectors
			case BuffType.MovementSpeed:
				mover.walkSpeed /= Mathf.Clamp(movementSpeedTracker,.1f,5);
				movementSpeedTracker += addOrRemove*bStat.amount[attributeLevel];
				// Sprint mode is on while the movement tracker is at least 1.5 and off below it.
				mover.walkSpeed *= Mathf.Clamp(movementSpeedTracker,.1f,5);
				
				// hyper sprint/paralyze condition (clientside)
				if (movementSpeedTracker < 1.5f)
					mover.isSprinting = false;
				else mover.isSprinting = true;
				
				clientInfoChange = true;
				break;
			
			// chance to avoid successful hits
			case BuffType.Dodge:
				dodge += addOrRemove*bStat.amount[attributeLevel];
				break;
			case BuffType.ExpBoostBonus:
				expBoostBonus /= Mathf.Clamp(expBoostTracker,.1f,5);
				expBoostTracker += addOrRemove*bStat.amount[attributeLevel];
				expBoostBonus *= Mathf.Clamp(expBoostTracker,.1f,5);
				break;
			case BuffType.ShieldEfficiency:
				shieldRechargeEfficiency /= Mathf.Clamp(shieldEfficiencyTracker,.1f,5);
				shieldEfficiencyTracker += addOrRemove*bStat.amount[attributeLevel];
				shieldRechargeEfficiency *= Mathf.Clamp(shieldEfficiencyTracker,.1f,5);
				break;
			// crit chance
			case BuffType.CritChance:
				weapon.critChance += addOrRemove*bStat.amount[attributeLevel];
				break;
			// critdamage modifier
			case BuffType.CritDamage:
				weapon.critDamage += addOrRemove*bStat.amount[attributeLevel];
				break;
			// pinpoint chance
			case BuffType.Pinpoint:
				weapon.pinpointChance += addOrRemove*bStat.amount[attributeLevel];
				break;
			// piercing chance
			case BuffType.Piercing:
				weapon.piercingChance += addOrRemove*bStat.amount[attributeLevel];
				break;
			case BuffType.BulletLevel:
				weapon.bulletLevel = (int)(weapon.bulletLevel + addOrRemove*bStat.amount[attributeLevel]);
				break;
			case BuffType.Cloaked:
				if(addBuff) {
					// Cloaking stops any current fire unless commands are blocked.
					cloaked = true;
					if(weapon && !blockCommand) weapon.StopFire();
				} else cloaked = false;
				break;
			case BuffType.Root:
				if(!mover) break;
				if(addBuff) mover.rooted = true;
				else mover.rooted = false;
				break;
			case BuffType.Silence:
				if(!skills) break;
				if(addBuff) skills.silenced = true;
				else skills.silenced = false;
				break;
			case BuffType.Disable:
				if(!weapon) break;
				if(addBuff) weapon.disabled = true;
				else weapon.disabled = false;
				break;
			case BuffType.Accuracy:
				if(!weapon) break;
				weapon.accuracy = weapon.accuracy + addOrRemove*bStat.amount[attributeLevel];
				break;
			case BuffType.BlockCommand:
				if(addBuff) blockCommand = true;
				else blockCommand = false;
				break;
			case BuffType.CrowdControlReduction:
				crowdControlReduction += addOrRemove*bStat.amount[attributeLevel];
				break;
			case BuffType.Proficiency:
				proficiency = (int)(proficiency + addOrRemove*bStat.amount[attributeLevel]);
				break;
			case BuffType.Dispel:
				// Removes every active non-positive buff; i is stepped back because RemoveBuff
				// shifts the later entries down.
				for(var i = 0; i < activeBuffs.length; i++) {
					Buff buffTemp = activeBuffs[i] as Buff;
					if(buffTemp == null) continue;
					BuffData bd = BuffLookup.buffLookup.FindBuff(buffTemp.buffID);
					if(bd != null && !bd.positive) {
						RemoveBuff (i);
						i--;
					}
				}
				break;
			case BuffType.Reveal:
				FogOfWarRenderer rendTemp = GetComponent(typeof(FogOfWarRenderer)) as FogOfWarRenderer;
				if(rendTemp && rendTemp.networkView) {
					// Reveal is toggled on every peer through the fog renderer's own network view.
					if(addBuff) rendTemp.networkView.RPC("RevealDebuffOn", RPCMode.All);
					else rendTemp.networkView.RPC("RevealDebuffOff", RPCMode.All);
				}
				break;
			case BuffType.SightRange:
				FogOfWarCircleRevealer frr = GetComponent(typeof(FogOfWarCircleRevealer)) as FogOfWarCircleRevealer;
				if(!frr) break;
				frr.radius /= Mathf.Clamp(sightRangeTracker,.1f,5);
				sightRangeTracker += addOrRemove*bStat.amount[attributeLevel];
				frr.radius *= Mathf.Clamp(sightRangeTracker,.1f,5);
				break;
			case BuffType.Awareness:
				FogOfWarCircleRevealer awarenessRevealer = GetComponent(typeof(FogOfWarCircleRevealer)) as FogOfWarCircleRevealer;
				if(!awarenessRevealer) break;
				awarenessRevealer.autoRevealRadius = awarenessRevealer.autoRevealRadius + addOrRemove*bStat.amount[attributeLevel];
				break;
			case BuffType.WeaponEffectLevel:
				weapon.weaponEffectLevel = (int)(weapon.weaponEffectLevel + addOrRemove*bStat.amount[attributeLevel]);
				break;
			}
						
			// Buff types from 100 up encode a skill and a field: (type - 100) / 10 is the skill
			// index and the remainder the field, 0 level, 1 cost, 2 cooldown, 3 range. Type 123
			// scales skill 2's range.
			if (bType >= 100 && skills)
			{
				int skillIndex = (bType-100)/10;
				int variableType = (bType-100)%10;
				switch (variableType)
				{
				// skill levels
				case 0:
					// Skill levels are shifted by the amount and truncated to int.
					if (skillLevels.Length > skillIndex)
						skillLevels[skillIndex] = (int)(skillLevels[skillIndex] + addOrRemove*bStat.amount[attributeLevel]);
					break;
				// skill cost
				case 1:
					// Every cost entry is multiplied by the amount on add and divided on remove,
					// truncated to int each time.
					if (skills.activeSkills.Length > skillIndex && skills.activeSkills[skillIndex] != null)
					{
						for (int i = 0; i < skills.activeSkills[skillIndex].cost.Length; i++)
							skills.activeSkills[skillIndex].cost[i] = (int)
								(skills.activeSkills[skillIndex].cost[i]*Mathf.Pow(bStat.amount[attributeLevel],addOrRemove));
					}
					break;
				// skill cooldown
				case 2:
					// Cooldown and range entries are scaled the same way but stay floats.
					if (skills.activeSkills.Length > skillIndex && skills.activeSkills[skillIndex] != null)
					{
						for (int i = 0; i < skills.activeSkills[skillIndex].cooldown.Length; i++)
							skills.activeSkills[skillIndex].cooldown[i] = skills.activeSkills[skillIndex].cooldown[i]
								*Mathf.Pow(bStat.amount[attributeLevel],addOrRemove);
					}
					break;
				// skill range
				case 3:
					if (skills.activeSkills.Length > skillIndex && skills.activeSkills[skillIndex] != null)
					{
						for (int i = 0; i < skills.activeSkills[skillIndex].range.Length; i++)
							skills.activeSkills[skillIndex].range[i] = skills.activeSkills[skillIndex].range[i]
								*Mathf.Pow(bStat.amount[attributeLevel],addOrRemove);
					}
					break;
				}
			}
		}
		
		// sync changed vitals to the other peers
		float vDamage = 0;
		float vPeriod = 0;
		float vMovement = 0;
		// Only changes that touch health, shields, energy, damage, attack period or speed are sent
		// to the other peers, as one RPC with twelve values.
		if(weapon) {
			vDamage = weapon.damage;
			vPeriod = weapon.attackPeriod;
		}
		if(mover) vMovement = mover.walkSpeed;
		
		if(clientInfoChange) networkView.RPC("SyncPlayerVitals", RPCMode.Others,
						new object[] {health, maxHealth, shields, maxShields, energy, maxEnergy, vDamage, vPeriod, vMovement, healthArmor, shieldArmor, level});
	}
	
	[RPC]
	public void SyncPlayerVitals(float _health, float _maxHealth, float _shields, float _maxShields, float _energy, float _maxEnergy, float _damage,
	float _attackPeriod, float _movementSpeed, int _healthArmor, int _shieldArmor, int _level)
	{
		// Receivers overwrite their copies with the sender's numbers; the weapon and mover values
		// are applied only when those components exist.
		health = _health;
		maxHealth = _maxHealth;
		if(weapon) {
			weapon.damage = _damage;
			weapon.attackPeriod = _attackPeriod;
		}
		if(mover) mover.walkSpeed = _movementSpeed;
		shields = _shields;
		maxShields = _maxShields;
		energy = _energy;
		maxEnergy = _maxEnergy;
		healthArmor = _healthArmor;
		shieldArmor = _shieldArmor;
		level = _level;
	}
	
	[RPC]
	public void DisplayBuff(int buffID)
	{
		GameObject displayPrefab = null;
		GameObject attachPoint = null;
		
		BuffData bData = BuffLookup.buffLookup.FindBuff((BuffID)buffID);
		if (bData == null || bData.buffDisplay.Length <= 0) return;
		foreach (BuffDisplayInfo bInfo in bData.buffDisplay)
		{
			// One display per entry, parented at its attachment point. Indices past bodyAttachRef
			// and entries without a prefab are skipped.
			if ((int)bInfo.attachmentPoint >= bodyAttachRef.Length ||
				!bInfo.displayPrefab)
				continue;
			
			attachPoint = bodyAttachRef[(int)bInfo.attachmentPoint];
			if (!attachPoint) attachPoint = gameObject;
			displayPrefab = Instantiate(bInfo.displayPrefab, attachPoint.transform.position, Quaternion.identity) as GameObject;
			displayPrefab.transform.parent = attachPoint.transform;
			displayPrefab.transform.localPosition = Vector3.zero;
			displayPrefab.transform.localRotation = Quaternion.identity;
			
			buffDisplays.Add(new BuffDisplayObject(displayPrefab,buffID));
			// A self-destruct timer on the display is stretched to 60 seconds, so it stays until
			// RemoveBuffDisplay destroys it.
			if (displayPrefab.GetComponent(typeof(TimedSelfDestruct)) as TimedSelfDestruct)
				(displayPrefab.GetComponent(typeof(TimedSelfDestruct)) as TimedSelfDestruct).lifeSpan = 60f;
				
			ScaleBuffDisplay(displayPrefab);
		}
	}
	public void ScaleBuffDisplay(GameObject newPrefab)
	{
		// Only characters larger than radius 0.5 scale effects: radius 0.75 gives 1.5 times the
		// size, along with particle sizes.
		if (radius > 0.5f)
		{
		float newRadius = radius / 0.5f;
		newPrefab.transform.localScale = newRadius*Vector3.one;
		foreach (ParticleEmitter particle in newPrefab.GetComponentsInChildren(typeof(ParticleEmitter)))
		{
			particle.minSize *= newRadius;
			particle.maxSize *= newRadius;
		}
		foreach (ParticleSystem particle in newPrefab.GetComponentsInChildren(typeof(ParticleSystem)))
		{
			particle.startSize *= newRadius;
		}
		}
	}
	
	[RPC]
	public void RemoveBuffDisplay(int buffID)
	{
		// Destroys every display with the given id; i is stepped back after each removal.
		for (int i = 0; i < buffDisplays.length; i++)
			if (((BuffDisplayObject)buffDisplays[i]).buffID == buffID)
			{
				Destroy(((BuffDisplayObject)buffDisplays[i]).displayGO);
				buffDisplays.RemoveAt(i);
				i--;
			}
	}
	
	/// <summary>
	/// True if the id is among the timed buffs or in any untimed slot's list.
	/// </summary>
	public bool HasBuff(BuffID buffID)
	{
		foreach (Buff buff in activeBuffs)
			if (buff != null && buff.buffID == buffID)
				return true;
		
		if (untimedBuffs.length > 0)
			foreach (Array buff in untimedBuffs)
			{
				if (buff == null) continue;
				foreach (object buffObject in buff)
				{
					Buff buffTemp = buffObject as Buff;
					if (buffTemp != null && buffTemp.buffID == buffID)
						return true;
				}
			}
				
		return false;
	}
	
	// local buff event methods
	public IEnumerator OnResponse(BuffResponseType resp, GameObject target)
	{
		// user buffs
		if (activeBuffs.length > 0)
			for (int j = 0; j < activeBuffs.length; j++)
			{
				// Matching responses run one at a time, each awaited before the next. Timed buffs
				// with shouldRemove are queued for ResponseRemove, while untimed item buffs are
				// never queued.
				Buff buffTemp = activeBuffs[j] as Buff;
				if (buffTemp == null) continue;
					
				BuffData bData = BuffLookup.buffLookup.FindBuff(buffTemp.buffID);
				if (bData != null && bData.response.Length > 0)
	            	foreach (BuffOnResponse bBuff in bData.response)
					{
						if (bBuff.type != resp) continue;
						yield return StartCoroutine(HandleBuffResponse(bBuff, target, buffTemp.level));
						if (bBuff.shouldRemove)
							buffsToRemove.Add(buffTemp);	
					}
			}
		// untimed effects
		if (untimedBuffs.length > 0)
			for(int j = 0; j < untimedBuffs.length; j++)
			{
				// equipment
				if (untimedBuffs[j] == null) continue;
				foreach (object buffObject in (Array)untimedBuffs[j])
				{
					Buff buffTemp = buffObject as Buff;
					if (buffTemp == null) continue;
					
					BuffData bData = BuffLookup.buffLookup.FindBuff(buffTemp.buffID);
					if (bData != null && bData.response.Length > 0)
	            		foreach (BuffOnResponse bBuff in bData.response)
						{
							if (bBuff.type != resp) continue;
							yield return StartCoroutine(HandleBuffResponse(bBuff, target, buffTemp.level));
						}
				}
			}
	}
	
	public IEnumerator ResponseRemove()
	{
		// Waits to the end of the frame so responses started this frame can still queue. Entries
		// are matched by reference and removed from last to first.
		yield return new WaitForEndOfFrame();
		if (buffsToRemove.length <= 0) yield break;
		
		for (int i = activeBuffs.length - 1; i >= 0; i--)
			foreach (object buffTemp in buffsToRemove)
				if (activeBuffs[i] == buffTemp) { RemoveBuff(i); break; }
		
		buffsToRemove.Clear();
	}
	
	public IEnumerator HandleBuffResponse(BuffOnResponse r, GameObject target, int level)
	{
		// A prefab effect is instantiated first and r.effect is replaced by the instance. The
		// effect is aimed at this character or at the target, depending on targetSelf.
		if(r.effect) {
			EffectClass effClassObj = r.effect.GetComponent(typeof(EffectClass)) as EffectClass;
			if(effClassObj && effClassObj.isPrefab) {
				r.effect = Instantiate(r.effect, transform.position, transform.rotation) as GameObject;
				effClassObj = r.effect.GetComponent(typeof(EffectClass)) as EffectClass;
			}
			
			if(effClassObj) {
				if(r.targetSelf == true)
    				yield return StartCoroutine(effClassObj.Activate(gameObject.transform.position, gameObject, gameObject, level));
				else yield return StartCoroutine(effClassObj.Activate(target.transform.position, target, gameObject, level));
				yield break;
			}
			
		} else if(!string.IsNullOrEmpty(r.effectSearch) && r.effectSearch.Length > 0) {
			// Without an effect object, a child found by the search path is used and stored in
			// r.effect for later calls.
			Transform tempEff = transform.Find(r.effectSearch);
			if (tempEff && tempEff.GetComponent(typeof(EffectClass)) as EffectClass)
			{
				r.effect = tempEff.gameObject;
				EffectClass effClassObj = r.effect.GetComponent(typeof(EffectClass)) as EffectClass;
				if(r.targetSelf == true)
	    			yield return StartCoroutine(effClassObj.Activate(gameObject.transform.position, gameObject, gameObject, level));
				else yield return StartCoroutine(effClassObj.Activate(target.transform.position, target, gameObject, level));
				yield break;
			}
			Debug.Log("couldn't find effect object for OnResponse()");
		}
	}
	
	// leveling
	public void LevelUp()
	{
		level++;
		if (level == 6 || level == 12) unusedMasteryPoints++;
		else unusedSkillPoints++;
		
		// keep the current health proportion
		float healthProportion = health/maxHealth;
		// Keeps the health ratio across the new maximum; shields and energy keep their absolute
		// values.
		maxHealth += levelBonuses.maxHealth;
		maxEnergy += levelBonuses.maxEnergy;
		maxShields += levelBonuses.maxShields;
		if (weapon) weapon.damage += levelBonuses.weaponDamage;
		experienceGiven = (int)(experienceGiven + levelBonuses.experienceGiven);
		health = healthProportion*maxHealth;
		
		// Human players get their skill points synced and any gear waiting in the first three
		// slots equipped.
		if (humanControlled)
		{
			SyncPlayerSkillLevels();
			AttemptAutoEquipItems();
		}
		
		float vDamage = 0;
		float vPeriod = 0;
		float vMovement = 0;
		if(weapon) {
			vDamage = weapon.damage;
			vPeriod = weapon.attackPeriod;
		}
		if(mover) vMovement = mover.walkSpeed;
		
		networkView.RPC("SyncPlayerVitals", RPCMode.Others,
			new object[] {health, maxHealth, shields, maxShields, energy, maxEnergy, vDamage, vPeriod, vMovement, healthArmor, shieldArmor, level});
		
		// The level-up effect is shown only on the owner's machine.
		int levelUpParticleType = 7;
		if (Network.player != networkPlayer)
			networkView.RPC("VitalParticle", networkPlayer, transform.position, transform.position, levelUpParticleType);
		else VitalParticle(transform.position, transform.position, levelUpParticleType);
	}
	/// <summary>
	/// Server only. Each level sets experience just past the threshold reached: reaching level 4
	/// sets it to levelUpPoints[3] + 1, so Update won't level again until the next threshold.
	/// </summary>
	public void QuickLevelUp(int levelsGained)
	{
		if (Network.isClient) return;
		
		while (levelsGained > 0)
		{
			if (level >= maxLevel) return;
			levelsGained--;
			LevelUp();
			if (level >= 1 && level < levelUpPoints.Length)
				experience = levelUpPoints[level - 1] + 1;
		}
	}
	/// <summary>
	/// Sent to the owner by RPC, or applied directly when the owner is the server.
	/// </summary>
	public void SyncPlayerSkillLevels()
	{
		if (Network.isClient) return;
		
		if (networkPlayer != Network.player)
			networkView.RPC("SyncPlayerSkillLevelsRPC", networkPlayer, new object[] {unusedSkillPoints, unusedMasteryPoints,
				skillLevels[0], skillLevels[1], skillLevels[2], skillLevels[3], skillLevels[4],
				skillLevels[5], skillLevels[6], skillLevels[7], skillLevels[8], skillLevels[9]});
		else SyncPlayerSkillLevelsRPC(unusedSkillPoints, unusedMasteryPoints,
				skillLevels[0], skillLevels[1], skillLevels[2], skillLevels[3], skillLevels[4],
				skillLevels[5], skillLevels[6], skillLevels[7], skillLevels[8], skillLevels[9]);
	}
	[RPC]
	public void SyncPlayerSkillLevelsRPC(int _unusedSkillPoints, int _unusedMasteryPoints, int s0, int s1, int s2, int s3, int s4,
	int s5, int s6, int s7, int s8, int s9)
	{
		unusedSkillPoints = _unusedSkillPoints;
		unusedMasteryPoints = _unusedMasteryPoints;
		skillLevels[0] = s0;
		skillLevels[1] = s1;
		skillLevels[2] = s2;
		skillLevels[3] = s3;
		skillLevels[4] = s4;
		skillLevels[5] = s5;
		skillLevels[6] = s6;
		skillLevels[7] = s7;
		skillLevels[8] = s8;
		skillLevels[9] = s9;
	}
	public void GiveExp(int exp)
	{
		experience += exp;
	}
	
	// item methods
	public IEnumerator DecreaseItemCharge(int skillIndex)
	{
		// Maps the skill index back to an item slot: skill 10 is slot 1. Only consumables with
		// limited charges change; at zero charges the skill is unbound, the item destroyed and the
		// slot cleared.
		int index = skillIndex - itemSkillIndexOffset;
		if (index >= items.Length || index < 0 || !items[index] || !(items[index].GetComponent(typeof(Item)) as Item)) yield break;
		
		Item tempItem = items[index].GetComponent(typeof(Item)) as Item;
		if(tempItem.consLimitedCharges) {
			tempItem.networkView.RPC("DecrementCharges", RPCMode.AllBuffered);
			if(tempItem.consNumberCharges <= 0) {
				yield return new WaitForEndOfFrame();
				skills.UnbindActiveSkill(index + itemSkillIndexOffset);
				StartCoroutine(tempItem.DestroyItem());
				items[index] = null;
				SynchronizePlayerItems();
			}
		}
	}
	
	
	// item logic
	public bool CanPickUpItem(GameObject item)
	{
		if (!item || !(item.GetComponent(typeof(Item)) as Item) || (item.GetComponent(typeof(Item)) as Item).beingCarried)
			return false;
		
		int index = (int)(item.GetComponent(typeof(Item)) as Item).gearLocation;
		
		// Gear goes to its own slot (3 or higher) when it is empty and level >= requirement -
		// proficiency; level 4 with requirement 6 and proficiency 2 qualifies. Otherwise the item
		// stacks onto a matching charged consumable or takes any free slot 0–2.
		if (index < items.Length && index >= 3 &&
		!items[index] && level >= (item.GetComponent(typeof(Item)) as Item).levelRequirement - proficiency)
			// item found a preffered spot, pick it up
			return true;
		else
		{
			// items with limited charges can always stack onto a matching item
			for (int i = 0; i < 3; i++)
				if (items[i] && items[i].GetComponent(typeof(Item)) as Item &&
				(items[i].GetComponent(typeof(Item)) as Item).tooltipKey == (item.GetComponent(typeof(Item)) as Item).tooltipKey &&
				(items[i].GetComponent(typeof(Item)) as Item).consLimitedCharges)
					return true;
			
			// item could not find a preffered spot, try to pick it up anyway if there is room (bypass level, though)
			// item loses out to the first 3 indices for indexing reasons (abilities 4-6 == items 0-2)
			if (items[0] && items[1] && items[2])
				return false;
			else return true; //there is room somewhere
		}
	}
	public void PickUpItem(GameObject item)
	{
		if (!item || !(item.GetComponent(typeof(Item)) as Item)) return;
		
		int index = (int)(item.GetComponent(typeof(Item)) as Item).gearLocation;
		
		// Mirrors CanPickUpItem: the preferred gear slot first and equipped at once, then
		// stacking, then the first free slot 0–2.
		if (index < items.Length && index >= 3 &&
		!items[index] && level >= (item.GetComponent(typeof(Item)) as Item).levelRequirement - proficiency)
		{
			// item found a preffered spot, pick it up (gear policy)
			items[index] = item;
			SwapItem(index);
		}
		else
		{
			if (index < 0 || index >= items.Length) return;
			
			// check for stackable items (consumables policy)
			int slot = -1;
			// Stacking adds the new item's charges to the held one and syncs the total to every
			// peer.
			for (int i = 0; i < 3; i++)
				if (items[i] && items[i].GetComponent(typeof(Item)) as Item &&
				(items[i].GetComponent(typeof(Item)) as Item).tooltipKey == (item.GetComponent(typeof(Item)) as Item).tooltipKey &&
				(items[i].GetComponent(typeof(Item)) as Item).consLimitedCharges)
				{
					(items[i].GetComponent(typeof(Item)) as Item).consNumberCharges +=
						(item.GetComponent(typeof(Item)) as Item).consNumberCharges;
					slot = i;
					items[i].networkView.RPC("SyncCharges", RPCMode.All,
						(items[i].GetComponent(typeof(Item)) as Item).consNumberCharges);
					break;
				}
			
			// item could not find a stackable spot, try to pick it up anyway if there is room (bypass level, though)
			// item loses out to the first 3 indices for indexing reasons (abilities 4-6 == items 0-2)
			if (slot < 0)
			{
				// Free slots 0–2 hold consumables and bind the item's active skill at slot + 9.
				if (!items[0]) slot = 0;
				else if (!items[1]) slot = 1;
				else if (!items[2]) slot = 2;
				else return;
				items[slot] = item;
				
				// bind skills
				if (skills) skills.BindActiveSkill((item.GetComponent(typeof(Item)) as Item).consActiveSkill,
					slot + itemSkillIndexOffset);
			}
		}
		
		// Buffered so late joiners see the item carried; it is parented to hitRef at zero offset.
		item.networkView.RPC("PickedUp", RPCMode.AllBuffered);
		item.transform.parent = hitRef.transform;
		item.transform.localPosition = new Vector3(0,0,0);
		
		SynchronizePlayerItems();
		PickUpItemMessage(item.GetComponent(typeof(Item)) as Item, true);
	}
	public void DropItem(int index)
	{
		if (index >= items.Length || !items[index]) return;
		GameObject item = items[index];
		
		// Only the server reverts gear buffs, unbinds the skill and places the item in the world;
		// every peer clears the slot.
		if (Network.isServer)
		{
			RemoveUntimedBuff(index+itemGearBuffOffset);
			skills.UnbindActiveSkill(index + itemSkillIndexOffset);
			item.transform.parent = null;
			
			// determine direction to drop item
			Vector3 newDropPos = Vector3.zero;
			// Slot i drops toward angle (i - 1) / 7 * 360 - 90 degrees: slot 1 points along -z. If
			// a blocker lies within 3 units, the item drops at the feet; otherwise 2 units out.
			newDropPos.x = Mathf.Cos(Mathf.Deg2Rad*((((float)(index-1))/7*360)-90));
			newDropPos.z = Mathf.Sin(Mathf.Deg2Rad*((((float)(index-1))/7*360)-90));
			RaycastHit checkPath = new RaycastHit();
			Vector3 playerPosition = transform.position;
			playerPosition.y += 0.5f; // catch crates
			if (Physics.Raycast(playerPosition, newDropPos, out checkPath, 3, blockPathingMask))
				newDropPos = Vector3.zero; // set item to drop on self
			else newDropPos = 2*newDropPos;
			
			item.networkView.RPC("Dropped", RPCMode.AllBuffered, transform.position + newDropPos);
		}
		items[index] = null;
		SynchronizePlayerItems();
		PickUpItemMessage(item.GetComponent(typeof(Item)) as Item, false);
	}
	public IEnumerator DropAllItems()
	{
		// Tries every slot; DropItem skips empty ones.
		for (int i = 0; i < items.Length; i++)
			DropItem(i);
		return UnityRuntimeServices.EmptyEnumerator;
	}
	public void PickUpItemMessage(Item item, bool pickedUp)
	{
		ConsoleMessage newMessage = new ConsoleMessage(ConsoleMessageType.PickUpItem);
		newMessage.messageInfo.Add(gameObject);
		newMessage.messageInfo.Add(item);
		newMessage.messageInfo.Add(pickedUp);
		LevelManager.levelManager.AddMessage(newMessage);
	}
	public void SwapItem(int index)
	{
		// Equips gear: reverts the buffs and skill of the gear slot, applies this item's, and
		// swaps the two slots. An item in slot 1 with gear location 4 uses skill 13 and buff slot
		// 7 and moves to slot 4, while slot 4's old item moves to slot 1.
		if (index >= items.Length || index < 0 ||
		items[index] == null ||
		level < (items[index].GetComponent(typeof(Item)) as Item).levelRequirement - proficiency) return;
		
		Item item = items[index].GetComponent(typeof(Item)) as Item;
		if (!item || !item.gearBuffExists) return;
		int gearIndex = (int)item.gearLocation;
		// Gear locations 0–2 are consumable slots and are never swapped.
		if (gearIndex <= 2) return; // should never reach here, because this means the user is trying to swap a consumable
		
		// remove old untimed item effects and bind skills
		// runs server side, clientside side effect objects are removed in destroyobject RPC
		skills.UnbindActiveSkill(gearIndex + itemSkillIndexOffset);
		RemoveUntimedBuff(gearIndex+itemGearBuffOffset);
		
		// create buffs to pass into characterstatus object
		Array gearBuffs = new Array();
		foreach(BuffID id in item.gearBuffIDs)
		{
			Buff tempBuff = new Buff();
			tempBuff.buffID = id;
			gearBuffs.Add(tempBuff);
		}
		
		// bind new untimed item effects and skills
		// runs server side, clientside side effect objects are bound in displaybuffs RPC
		skills.BindActiveSkill(item.consActiveSkill, gearIndex + itemSkillIndexOffset);
		AddUntimedBuff(gearBuffs, gearIndex+itemGearBuffOffset);
		
		// move gear
		GameObject tempObject = items[gearIndex];
		items[gearIndex] = items[index];
		items[index] = tempObject;
		SynchronizePlayerItems();
	}
	public void AttemptAutoEquipItems()
	{
		// check for open gear indices (gear is described as the first three items)
		for (int i = 0; i < 3; i++)
			if (i < items.Length && items[i])
			{
				Item item = items[i].GetComponent(typeof(Item)) as Item;
				// Gear is moved from slots 0–2 into its own gear slot when that slot is free;
				// Backpack items stay put.
				if (item && item.gearLocation != ItemLocation.Backpack &&
				(int)item.gearLocation < items.Length &&
				items[(int)item.gearLocation] == null)
					SwapItem(i);
			}
	}
	public void UseItem(int index, Vector3 mousePoint, NetworkPlayer networkPlayer, Vector3 cameraPoint)
	{
		// Server only. Gear sitting in slots 0–2 is equipped, and consumables with an active skill
		// fire it as skill index slot + 9. Every use is logged to the console.
		if (index >= items.Length || items[index] == null || items[index].GetComponent(typeof(Item)) as Item == null ||
		isDowned() || level < (items[index].GetComponent(typeof(Item)) as Item).levelRequirement - proficiency || Network.isClient)
			return;
		
		Item item = items[index].GetComponent(typeof(Item)) as Item;
		
		if(item.gearBuffExists && index < 3)
			SwapItem(index);
		else if(item.consActiveSkill != null && item.consActiveSkill.effectGameObject)
		{
			int realIndex = index + itemSkillIndexOffset;
			skills.ButtonUp(mousePoint, networkPlayer, (SkillSet)realIndex, cameraPoint);
		}
		
		ConsoleMessage newMessage = new ConsoleMessage(ConsoleMessageType.UseItem);
		newMessage.messageInfo.Add(gameObject);
		newMessage.messageInfo.Add(item);
		newMessage.messageInfo.Add(mousePoint);
		LevelManager.levelManager.AddMessage(newMessage);
	}
	public void ButtonDownItem(Vector3 mousePoint, NetworkPlayer _networkPlayer, SkillSet skill, Vector3 cameraPoint)
	{
		int index = (int)skill - itemSkillIndexOffset;
		
		// Button presses reach the skill system only for consumables; gear has no press action.
		if (index < 0 || index >= items.Length || !items[index] || !items[index].GetComponent(typeof(Item)) ||
		(items[index].GetComponent(typeof(Item)) as Item).gearBuffExists) return;
		
		skills.ButtonDown(mousePoint, _networkPlayer, skill, cameraPoint);
	}
	public void SynchronizePlayerItems()
	{
		// Empty slots are sent as this character's own view id; the receiver turns them back into
		// null because that object has no Item.
		NetworkViewID[] temp = new NetworkViewID[7];
		for (int i = 0; i < items.Length; i++)
			if (items[i] && items[i].networkView)
				temp[i] = items[i].networkView.viewID;
			else temp[i] = networkView.viewID;
		
		// Sent only to remote human owners; the server already holds the array.
		if (networkPlayer != Network.player && humanControlled)
			networkView.RPC ("SyncPlayerItems", networkPlayer,
				temp[0], temp[1], temp[2], temp[3], temp[4], temp[5], temp[6]);
	}
	[RPC]
	public void SyncPlayerItems(NetworkViewID i0, NetworkViewID i1, NetworkViewID i2, NetworkViewID i3,
		NetworkViewID i4, NetworkViewID i5, NetworkViewID i6)
	{
		GameObject [] temp = new GameObject[7];
		// Resolves each view id back to its object and keeps only those with an Item component.
		temp[0] = NetworkView.Find(i0).gameObject;
		temp[1] = NetworkView.Find(i1).gameObject;
		temp[2] = NetworkView.Find(i2).gameObject;
		temp[3] = NetworkView.Find(i3).gameObject;
		temp[4] = NetworkView.Find(i4).gameObject;
		temp[5] = NetworkView.Find(i5).gameObject;
		temp[6] = NetworkView.Find(i6).gameObject;
		
		for (int i = 0; i < items.Length; i++)
			if (temp[i].GetComponent(typeof(Item)) as Item) items[i] = temp[i];
			else items[i] = null;
	}
	[RPC]
	public void HidePlayer()
	{
		foreach (Renderer render in GetComponentsInChildren(typeof(Renderer)))
			render.enabled = false;
		// Hides every renderer and the floating bars; the minimap icon is removed only when it is
		// linked to the fog of war.
		isVisible = false;
		if((GetComponent(typeof(FloatingHealthBar)) as FloatingHealthBar))
			(GetComponent(typeof(FloatingHealthBar)) as FloatingHealthBar).BarsOff();
		if((GetComponent(typeof(MinimapIcon)) as MinimapIcon) && (GetComponent(typeof(MinimapIcon)) as MinimapIcon).linkToFOW)
			(GetComponent(typeof(MinimapIcon)) as MinimapIcon).RemoveFromMinimap();
	}
	[RPC]
	public void ShowPlayer()
	{
		foreach (Renderer render in GetComponentsInChildren(typeof(Renderer)))
			render.enabled = true;
		// Undoes HidePlayer in the same order.
		isVisible = true;
		if((GetComponent(typeof(FloatingHealthBar)) as FloatingHealthBar))
			(GetComponent(typeof(FloatingHealthBar)) as FloatingHealthBar).BarsOn();
		if((GetComponent(typeof(MinimapIcon)) as MinimapIcon) && (GetComponent(typeof(MinimapIcon)) as MinimapIcon).linkToFOW)
			(GetComponent(typeof(MinimapIcon)) as MinimapIcon).AddToMinimap();
	}
	
	public Weapon  GetWeapon() { return weapon; }
	public CharacterMover GetMover() { return mover; }
	public CharacterAction GetAction() { return action; }
}
