////Input
//0-25 are the slots of NetworkLevelLoad.keyBindings, the rest are the control codes of CharacterInput.SendUserInput
//(the keys 1-13 send their slot as their code)
public enum InputKey {
	/// <summary>
	/// Letters run 1 to 13 in a fixed order, and Q is 6 here but 0 in SkillSet, so a slot of this
	/// enum is not an index of CharacterSkill.activeSkills and the two enums must not be cast into
	/// each other.
	/// </summary>
	None = 0, A = 1, S = 2, D = 3, F = 4, G = 5, Q = 6, W = 7, E = 8, R = 9, T = 10, Z = 11, X = 12, C = 13,
	LeftButton = 14, RightButton = 15, Options = 16, Sp = 17, Tab = 18, Return = 19, V = 20, Shift = 21, J = 22, Y = 23,
	/// <summary>
	/// ZoomIn and ZoomOut take 24 and 25, the last two slots, so the binding slots are the 26
	/// values 0 to 25.
	/// </summary>
	ZoomIn = 24, ZoomOut = 25,
	/// <summary>
	/// Each alias shares its letter's value, for example HoldPosition and S are both 2, so ToString
	/// or Enum.GetName on 2 may give either name; compare values, never names.
	/// </summary>
	AttackGround = A, HoldPosition = S, SD = D, SG = G, SQ = Q, SW = W, SE = E, SR = R, ST = T, Item1 = Z, Item2 = X, Item3 = C,
	/// <summary>
	/// The codes past the slots jump from 27 to 50, so an int from 28 to 49 casts to an InputKey
	/// with no name and prints as its number.
	/// </summary>
	RHoldSkill = 26, TauntHorde = 27, RBReviveSelf = 50, RBDropItem = 51, SkillUpgrade = 52, SecondaryRight = 53
}

//index of CharacterSkill.activeSkills: the chosen active is bound at 7, items at 9 and up
public enum SkillSet {Q = 0, W = 1, E = 2, R = 3, T = 4, D = 5, G = 7, Revive = 8, Item1 = 9, Item2 = 10, Item3 = 11}

public enum ZoomState {Idle, ZoomingOut, ZoomingIn, Panning}

////Buffs
public enum BuffID {
	/// <summary>
	/// Members take values from 0 in the order written (Sprint 0, MarineNitrogenGrenade 1 and so
	/// on), so inserting or removing one shifts every later value, and a buff kept as an int would
	/// then name another buff; new buffs belong at the end.
	/// </summary>
	Sprint, MarineNitrogenGrenade, MarineCripplingShot, MarineExplosiveBuck, MarineStimPack,
	MarineTearGasGrenade, MarineAdrenaline, MarineAssualtRifleUpgrade, MarineShotgunUpgrade,
	MarineShieldUpgrade, MarineMarksmanshipPassive, MarineMarksmanshipBuff, MarineCombatTraining,
	MarineRangerSchool, Cloak, Stun, ReserveBattery, BoostConversion, Eviscerate, GhostProtocol,
	ItemGhillieSuit, ItemBloodPack, ItemCombatBoost, ItemEngineeringBoost, ItemMobilityBoost,
	ItemIdiotProofBoots, ItemIdiotProofGloves, ItemIdiotProofVest, ItemIdiotProofHelmet, ItemBasicBoots,
	ItemBasicGloves, ItemBasicVest, ItemBasicHelmet, ItemRangersTreads, ItemGunnersGauntlets,
	ItemEngineersChestplate, ItemAssassinsHeadgear, ItemVelocitron, ItemAssuraCoil,
	ItemGalvanicIsolator, ItemVirtuoso, ItemTeslasTorrent, ItemTeslasTorrentBuff,
	/// <summary>
	/// AcidZombieDOT and SpiderRoot are the two curses of the green spider's skills built in
	/// Enemies, as MarineStimPack and MarineAdrenaline above back the Soviet zombie's and the
	/// legion's boosts.
	/// </summary>
	ZombieExplosionOnDeath, AcidZombieDOT, TwinZombieCreateOnDeath, SpiderRoot,
	SpiderLifestealApplySelf, BladeRunnerDisable, BigHeadCreateOnDeath, Blind50, FireflyEnergyRegen,
	Silence, BlackFliesZeroCritChance, BlackOpsDispel, BlackOpsGyroStabilization, BlackOpsCloak,
	BlackOpsMagazineDischarge, BlackOpsMagazineDischargeDisable, BlackOpsSmokeGrenade, Sleep,
	BlackOpsTranquilizerPoison, BlackOpsSmokeGrenadeRoot, BlackOpsInfraredBeacon,
	BlackOpsInfraredBeaconReveal, BlackOpsSniperUpgrade, BlackOpsSMGUpgrade, BlackOpsShieldUpgrade,
	BlackOpsNinjutsu, BlackOpsNinjutsuCloak, BlackOpsCombatReflexes, BlackOpsInfiltration, DemoNapalm,
	DemoWildfire, DemoHeatShield, DemoShrapnelBuff, DemoShrapnelDisable, DemoLauncherUpgrade,
	DemoFlamethrowerUpgrade, DemoShieldUpgrade, DemoBlastSuit, DemoEnhancedCoolant,
	DemoThermalHarvestingPassive, DemoThermalHarvestingBuff, CyborgTaunt, CyborgDischarge,
	CyborgSiegeMinigun, CyborgSprint, CyborgRocketJump, CyborgIncendiaryRound, CyborgSiegeRailgun,
	CyborgFrostBeam, CyborgShieldUpgrade, CyborgArmorUpgrade, CyborgSelfRepair,
	CyborgShieldBurstPassive, CyborgShieldBurstBuff, CyborgElectrostaticArmor, Tier3SovietMolotov,
	BFGTOnHit, BFGTSlow, CivilianDetonationBuff, CivilianLightUp, HardwareMobility, HardwareAttack,
	HardwareDefense, HardwareEngineering, HardwareMagneticBoots, HardwareRadiationShield,
	HardwareSecurityBadge, RadiationKill
}

//from 100: 100 + 10*skill + (0 level, 1 cost, 2 cooldown, 3 range)
public enum BuffType {
	/// <summary>
	/// The 36 plain stats take 0 to 35 in order, which keeps them under the skill block that starts
	/// at 100.
	/// </summary>
	Damage, AttackSpeed, Range, ConeAngle, MaxHealth, MaxShields, MaxEnergy, HealthRegen, ShieldRegen, EnergyRegen,
	HealthArmor, EffectiveHealthArmor, EffectiveShieldArmor, ShieldArmor, MovementSpeed, Dodge, ExpBoostBonus,
	ShieldEfficiency, CritChance, CritDamage, Pinpoint, Piercing, BulletLevel, Cloaked, Root, Silence, Disable, Accuracy,
	BlockCommand, CrowdControlReduction, Proficiency, Dispel, Reveal, SightRange, Awareness, WeaponEffectLevel,
	/// <summary>
	/// Only cost and cooldown have names: by the formula above, W's cooldown is 100 + 10*1 + 2 =
	/// 112 and T's cost is 100 + 10*4 + 1 = 141, while level and range codes such as 100 or 103
	/// have none. The skill digit follows SkillSet's Q 0 to T 4.
	/// </summary>
	QCost = 101, QCooldown = 102, WCost = 111, WCooldown = 112, ECost = 121, ECooldown = 122,
	RCost = 131, RCooldown = 132, TCost = 141, TCooldown = 142
}

public enum BuffResponseType {Attack, Hit, Kill, Death, Move, Skill, Start}

//index of CharacterStatus.bodyAttachRef
public enum AttachRef {Head = 0, Chest = 1, HandL = 2, HandR = 3, FootL = 4, FootR = 5, Weapon = 6, Below = 7}

////Characters
//startAnimation codes: 1 idle, 2 walk, 3 run, 6 attack, 7 death, 8 downed, 9 taunt
public enum CharacterState {
	/// <summary>
	/// No state has 4 or 5, so an animation code of 4 or 5 casts to an unnamed value.
	/// </summary>
	None = 0, Idle = 1, Walking = 2, Running = 3, Attacking = 6, Death = 7, Downed = 8, Taunt = 9,
	/// <summary>
	/// Skill states count up from 10 in the order written, so each SkillN is 10 + N:
	/// Skill5_Steroids is 15, Skill10_Revive 20 and Skill19 29.
	/// </summary>
	Skill0_GrenadeLaunch = 10, Skill1_GrenadeThrow, Skill2_Heal, Skill3_Kick, Skill4_Slash, Skill5_Steroids, Skill6_RocketJump,
	Skill7_RocketJumpReverse, Skill8_Barrage, Skill9_BodySlam, Skill10_Revive, Skill11, Skill12, Skill13, Skill14, Skill15,
	Skill16, Skill17, Skill18, Skill19
}

/// <summary>
/// Numbered 0 to 10 in order, so HoldPosition is what default(CharacterCommand) gives.
/// </summary>
public enum CharacterCommand {HoldPosition, MoveTarget, AttackGround, AttackTarget, SprayAndPray, Follow, PickUpItem, Skill, Channeling, Taunt, Downed}

public enum CharacterAction {Idle, Moving, Attacking, Skill}

public enum CharacterSoundType {
	Marine, BlackOps, Demo, Cyborg, SoldierNPC, Mechanical, LargeHumanoidZombie, DogZombie, LargeDogZombie, SpiderZombie,
	FliesZombie, HumanoidZombie
}

//the damage type int of CharacterStatus.ChangeVital and DieRPC (2 is a death without gore)
public enum DamageType {Bullet = 0, HeadShot = 1, Fire = 3, Explosive = 4, Shotgun = 5, Melee = 6, Shock = 7, Crush = 8, Freeze = 9, Bite = 10}

//the vital code of CharacterStatus.ChangeVital
public enum Vital {Health = 0, Damage = 2}

//ModelColor
public enum TeamColor {Green, Yellow, Blue, Red, White, Black}

//index of CharacterStatus.items: 0-2 backpack, 3-6 gear
public enum ItemLocation {Backpack = 0, Head = 3, Chest = 4, Arm = 5, Foot = 6}

////Skills and effects
public enum SkillInterfaceType {SelfTargetInstant, TargetCursor, TargetDirection}

//index of CharacterSkill.skillCursorObjects, 0 shows only the range object
public enum CursorType {Range = 0, CircleAOE = 1, CircleAOELockDist = 2, LineAOE = 3, LineAOELockDist = 4}

/// <summary>
/// Special in Enemies sets each special zombie's skill unlock to prefer Effect, the value 2.
/// </summary>
public enum TargetingLocation {Other, Self, Effect}

public enum TargetingTarget {Other, Self, Null}

public enum TargetTeam {Enemies, Allies, Both}

/// <summary>
/// Enemies gives the red spider's fire CapsuleTargLoc and the blue spider's pull SphereTarget.
/// </summary>
public enum SearchShape {SphereLocation, SphereTarget, CapsuleTargLoc}

public enum EffectParamType {Owner, Location, Target}

public enum PersistentParent {Unchanged, None, Target, Owner}

/// <summary>
/// Enemies uses Ballistic for the bullets of the red spider's meteors.
/// </summary>
public enum BulletType {Straight, Ballistic, Beam, Missile, Particles}

public enum BulletSpin {None, Tracking, Pitch, Yaw, Roll, TrackingRoll}

////Level scripting
public enum ConsoleMessageType {VariableChange, Death, PickUpItem, UseItem, ObjectiveCompleted, MissionCompleted, Create}

public enum VariableOperation {Set, Add, Multiply}

public enum ObjectiveConditionType {EQ, LT, LEQ, GT, GEQ}

/// <summary>
/// Always is 0, so default(TriggerEventType) is Always.
/// </summary>
public enum TriggerEventType {Always, Never, ObjectDestroyed, TimeElapsed, SwitchActivated, UnitInCollider, TimerExpired}

public enum TriggerConditionType {
	/// <summary>
	/// Values count from 0 in order, TriggeringUnitTag 0 up to VariableEqualToFloat 8, so a
	/// condition added in the middle would renumber the rest.
	/// </summary>
	TriggeringUnitTag, TriggeringUnitLayer, TriggeringUnitItem, TriggeringUnitStat, TriggeringUnitPresence, Switch,
	VariableGreaterThanFloat, VariableLessThanFloat, VariableEqualToFloat
}

public enum TriggerActionType {
	/// <summary>
	/// Counted in order from EnableObject at 0, so SendMessage is 12 and StartTimer 13.
	/// </summary>
	EnableObject, DestroyObject, ActivateEffect, Switch, RescanGraph, UpdateGraph, VariableAddFloat, VariableMultiplyFloat,
	VariableAddVariable, VariableMultiplyVariable, VariableSetFloat, VariableSetVariable, SendMessage, StartTimer
}

//None (no transmission) is the default of LevelManager.transmissionType
public enum TransmissionType {None = 0, Classic, ClassicNoClick, ClassicPaused, InGame}

//index of GUITutorialArrow.arrowLocations
public enum TutorialArrowLocation {
	HealthBar = 0, ShieldsBar = 1, EnergyBar = 2, ExperienceBar = 3, Level = 4, Stats = 5, Item0 = 6, Item3 = 7, Minimap = 8,
	Off = 9
}

////GUI
public enum TooltipType {Description, Skill, SkillIncrease, Item}

//TooltipLookup_old
public enum TooltipID {
	/// <summary>
	/// Values count from Missing at 0 in the order written, so Missing is what default(TooltipID)
	/// gives and the order, not the name, fixes each value.
	/// </summary>
	Missing, MarineFragGrenade, MarineCripplingShot, MarineNitrogenGrenade, MarineExplosiveBuck,
	MarineStimPack, MarineTearGasGrenade, MarineHeal, MarineAdrenaline, MarineShieldUpgrade,
	MarineAssualtRifleUpgrade, MarineShotgunUpgrade, MarineMarksmanshipMastery,
	MarineCombatTrainingMastery, MarineRangerSchoolMastery, MarineSprint, ChosenActiveFirstAid,
	ChosenActiveFlashBang, ChosenActiveAutoTurret, ChosenActiveReserveBattery,
	ChosenActiveBoostConversion, ChosenActiveParry, ChosenActiveEviscerate, ChosenActiveGhostProtocol,
	ChosenActiveSpyCam, ItemHealthKit, ItemBloodPack, ItemBattery, ItemCombatBoost,
	ItemEngineeringBoost, ItemMobilityBoost, ItemAutoturret, ItemClaymore, ItemIdiotProofBoots,
	ItemIdiotProofVest, ItemIdiotProofGloves, ItemIdiotProofHelmet, ItemBasicBoots, ItemBasicVest,
	ItemBasicGloves, ItemBasicHelmet, ItemRangersTreads, ItemEngineersChestplate, ItemGunnersGauntlets,
	ItemAssassinsHeadgear, ItemVelocitron, ItemGalvanicIsolator, ItemAssuraCoil, ItemVirtuoso,
	ItemTeslasTorrent, ItemGhillieSuit, BlackOpsPenetration, BlackOpsMagazine, BlackOpsGyro,
	BlackOpsSmokeGrenade, BlackOpsInfrared, BlackOpsTranquilizer, BlackOpsCloak, BlackOpsDispel,
	BlackOpsShieldUpgrade, BlackOpsSniperUpgrade, BlackOpsSMGUpgrade, BlackOpsNinjutsu,
	BlackOpsInfiltration, BlackOpsCombatReflexes, BlackOpsSprint, DemoConcussion, DemoShrapnel,
	DemoBarrage, DemoNapalm, DemoWildfire, DemoHeatShield, DemoFlare, DemoLandMine, DemoShieldUpgrade,
	DemoLauncherUpgrade, DemoFlamethrowerUpgrade, DemoThermalHarvesting, DemoBlastSuit,
	DemoEnhancedCoolant, DemoSprint, CyborgRocketJump, CyborgBodySlam, CyborgIncendiary, CyborgTaunt,
	CyborgDischarge, CyborgSiegeRailgun, CyborgSiegeMinigun, CyborgFlamebot, CyborgFrostbot,
	CyborgArmorUpgrade, CyborgShieldUpgrade, CyborgShieldBurst, CyborgElectrostatic, CyborgSelfRepair,
	CyborgSprint, ItemMammothTurret, ItemMortarTurret, ItemLandmine, ItemPlasticExplosive,
	ItemSatelliteRemote
}

/// <summary>
/// HUDParts gives the five stats labels (StatTooltipType)(i + 1) for i from 0 to 4, so they get
/// Damage 1, AttackSpeed 2, MoveSpeed 3, HealthArmor 4 and ShieldArmor 5; None, at 0, is never
/// given there, and reordering these first members would change what those labels show.
/// </summary>
public enum StatTooltipType {
	None, Damage, AttackSpeed, MoveSpeed, HealthArmor, ShieldArmor, DPS, HealthRegen, Dodge, Level, Health, Shields, Energy,
	Experience, ZombieCount, ZombieLevel
}

////AI
//indexes the four-entry difficulty arrays
public enum Difficulty {Easy = 0, Medium = 1, Hard = 2, Insane = 3}

public enum EnemyAIMode {SearchAndDestroy, Stalk, Guard, None}

/// <summary>
/// FollowDefensive is 0, so default(SoldierAIMode) is FollowDefensive.
/// </summary>
public enum SoldierAIMode {FollowDefensive, FollowAggressive, FollowFormation, GuardWhenPlayerNearby, GuardWhenVisible, JackingOff}

/// <summary>
/// Hiding is 0, so default(CivilianAIFSM) is the hiding state.
/// </summary>
public enum CivilianAIFSM {Hiding, Following, ApproachLandingPad, OnLandingPad, LeaveLandingPad}

////Rooms
//Auto takes LevelManager.customRoomSetting
public enum CustomRoomSetting {Auto = 0, ResearchLab = 1, FortressWork = 2, FortressRelax = 3}

//panel code of CustomWall.SetWall
public enum CustomWallType {Solid = 0, Door = 1, Window = 2}

//index of LevelDataLibrary.doodadLibrary
public enum DoodadType {CityRoom = 0, ResearchLabRoom = 3, FortressRoomWork = 5, FortressRoomRelax = 6}

public enum LightMode {Auto, AlwaysOff, AlwaysOn}
