// The prefabs and art that the game's scripts load from Resources, as the Unity project's
// Resources folders hold them: the heroes of the four specs, a zombie of each tier, the gear of
// the colours the levels spawn, the consumables, the arrows, the death, particle and buff display
// prefabs, and the art (blank placeholders). They are assets: only the clones made of them run.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Prefabs
{
	/// <summary>
	/// The index into specs is the spec number that Hero takes: 0 Marine, 1 Demo, 2 BlackOps, 3
	/// Cyborg. The names also build the texture and minimap paths that Register makes for each
	/// spec.
	/// </summary>
	static readonly string[] specs = { "Marine", "Demo", "BlackOps", "Cyborg" };
	/// <summary>
	/// Parallel to bodyPlaces: Unit gives the i-th part the i-th local position, so the two arrays
	/// must keep the same length and order. Hand_R is the part that Hero and the soldier hang their
	/// guns on.
	/// </summary>
	static readonly string[] bodyParts = { "Head", "UBack", "Hand_L", "Hand_R", "Foot_L", "Foot_R", "AttachRefBelow" };
	static readonly Vector3[] bodyPlaces = { new Vector3(0, 1.8f, 0), new Vector3(0, 1.3f, -0.2f), new Vector3(-0.3f, 1, 0.2f), new Vector3(0.3f, 1, 0.2f), new Vector3(-0.15f, 0, 0), new Vector3(0.15f, 0, 0), Vector3.zero };
	static readonly string[] vitalParticles = { "HealthDamageParticle", "HealthHealParticle", "ShieldDamageParticle", "ShieldHealParticle", "EnergyDamageParticle", "EnergyHealParticle", "ExperienceGainParticle", "LevelUpParticle", "ReviveParticle" };
	/// <summary>
	/// Hero adds these clip names to each hero's model. Every clip in the cache at the time a
	/// zombie is built also goes on its ragdolls.
	/// </summary>
	static readonly string[] skillClips = { "PC_Skill_Grenade_Launch", "PC_Skill_Grenade_Throw", "PC_Skill_Heal", "PC_Skill_Kick", "PC_Skill_Slash", "PC_Skill_Steroids", "PC_Skill_RocketJump", "PC_Skill_RocketJump_Reverse", "PC_Skill_Barrage", "PC_Skill_BodySlam", "PC_Skill_Revive" };
	// The icons GUIHUD names and the buff displays BuffLookup names.
	const string skillIcons = "Sprint ChosenFirstAid ChosenFlashBang ChosenAutoTurret ChosenBoostConversion ChosenReserveBattery ChosenParry ChosenEviscerate ChosenGhostProtocol ChosenSpyCam MarineFragGrenade MarineCripplingShot MarineStimPack MarineCauterization MarineAdrenaline MarineAR RechargeShields MarineMarksmanship MarineCombatTraining MarineRangerSchool MarineNitrogenGrenade MarineExplosiveBuck MarineTearGasGrenade MarineShotgun DemoConcussion DemoShrapnel DemoBarrage DemoFlare DemoLandmine DemoLauncher DemoThermal DemoBlastSuit DemoCoolant DemoNapalm DemoWildfire DemoHeatShield DemoFlamethrower BlackOpsPenetration BlackOpsGyro BlackOpsInfrared BlackOpsStealth BlackOpsDispel BlackOpsSniperUpgrade BlackOpsNinjutsu BlackOpsInfiltration BlackOpsCombatReflexes BlackOpsMagazineDischarge BlackOpsSmokeGrenade BlackOpsTranquilizer CyborgIncendiaryRound CyborgFlameBot CyborgTaunt CyborgFrostBot";
	const string buffDisplays = "AcidDOT BlindDebuff BloodPack BoostConversion CivilianDetonationBuff CivilianLightUp Cloaked CombatBoost CyborgDischargeBuff CyborgSiegeMode CyborgTireSparks EngineeringBoost Eviscerate FireflyEnergyDrain GhillieSuit GyroStabilization HeatShield IncendiaryDebuff InfraredBeacon MagazineDischarge MarineAdrenaline MarineCripplingShot MarineExplosiveBuck MarineMarksmanship MarineStimPack MobilityBoost NitrogenGrenadeDebuff ReserveBattery ShieldBurst SilenceDebuff Sleep SpiderRoot Sprint Stun TearGasDebuff TeslasTorrent Wildfire";

	/// <summary>
	/// One clip per name, shared by every model that asks for it. Register makes a new dictionary
	/// before building anything.
	/// </summary>
	static Dictionary<string, AnimationClip> clips;
	/// <summary>
	/// Register and Heroes set these before Arrow, Unit and Hero read them; a prefab built earlier
	/// would get null.
	/// </summary>
	static GameObject iconPrefab, cursorDecal, chooser;
	// The ExtraData of the unit being built (or the consumable), which holds its skill effects, and its PassiveSkills.
	static Transform extra, passives;

	/// <summary>
	/// Everything runs inside Host.Assets in a fixed order. Textures come first, then iconPrefab
	/// and cursorDecal, which Arrow and Unit read, then heroes, zombies, enemies and allies, then
	/// the items. Heroes runs before Zombies, so each ragdoll also gets the skill clips that Hero
	/// put in the cache.
	/// </summary>
	public static void Register ()
	{
		clips = new Dictionary<string, AnimationClip>();
		Host.Assets(() => {
			foreach (string cursor in new[] { "FriendCursor", "EnemyCursor", "ItemCursor", "SwitchCursor" }) Tex("Cursor/" + cursor);
			foreach (string icon in skillIcons.Split(' ')) Tex("GUI/SkillIcons/" + icon);
			foreach (string node in new[] { "PN_Off", "PN_On_Left", "PN_On_Top", "PN_On_Right", "PN_Off_Sink", "PN_On_Sink" }) Tex("MinimapIcons/PowerNode/" + node);
			// For each TeamColor name, White for example, this makes a ping icon and, for each
			// spec, a texture and a minimap icon such as Textures/Marine/White and
			// MinimapIcons/Marine/White. Those are the paths that Unit and ModelColor use later.
			foreach (string color in Enum.GetNames(typeof(TeamColor))) {
				Tex("MinimapIcons/Ping/" + color);
				foreach (string spec in specs) {
					Tex("Textures/" + spec + "/" + color);
					Tex("MinimapIcons/" + spec + "/" + color);
				}
			}
			// Death effects get lifeSpan 3, the blood pool 20 and the buff displays 60.
			foreach (string death in new[] { "BloodSplatterLong", "ShockDeath", "FireDeath", "FreezeDeath", "SeverBlood" }) Put("DeathPrefabs/" + death, Plain(death, 3));
			Put("DeathPrefabs/BloodPool", Plain("BloodPool", 20)).AddComponent(typeof(BloodPoolPositioner));
			Put("EffectPrefabs/Particles/BloodExplosion", Plain("BloodExplosion", 3));
			foreach (string display in buffDisplays.Split(' ')) Put("Buff/BuffDisplay/" + display, Plain(display, 60));
			iconPrefab = Builder.Obj("Minimap Icon", null, typeof(UITexture));
			cursorDecal = Painted(Builder.Obj("Cursor Decal", null), typeof(MeshRenderer));
			Arrow("MainObjectiveArrow", "MinimapIcons/Objective");
			Arrow("PingArrow", "MinimapIcons/Ping/White");
			Heroes();
			Zombies();
			Enemies();
			Allies();
			// slots and places are parallel, and the buff of slot i is the Boots buff plus i. So
			// the BuffID values of both sets must run Boots, Gloves, Vest, Helmet in that order.
			// For i = 2 this gives Green/BasicVest on the Chest, with ItemBasicBoots + 2, key
			// ITEM_BASIC_VEST and level 1.
			string[] slots = { "Boots", "Gloves", "Vest", "Helmet" };
			ItemLocation[] places = { ItemLocation.Foot, ItemLocation.Arm, ItemLocation.Chest, ItemLocation.Head };
			for (int i = 0; i < slots.Length; i++) {
				Gear("Green/Basic" + slots[i], places[i], BuffID.ItemBasicBoots + i, "ITEM_BASIC_" + slots[i].ToUpper(), 1);
				Gear("Blue/IdiotProof" + slots[i], places[i], BuffID.ItemIdiotProofBoots + i, "ITEM_IDIOTPROOF_" + slots[i].ToUpper(), 3);
			}
			// The arguments run charges, cooldown, range: the BloodPack has 2 charges, cooldown 10
			// and range 0. The skill is passed as a function so that it is built only inside
			// Consumable.
			Consumable("BloodPack", "ITEM_BLOODPACK", 2, 10, 0, () => Boost("ITEM_BLOODPACK", BuffID.ItemBloodPack));
			Consumable("PlasticExplosive", "ITEM_PLASTICEXPLOSIVE", 1, 0, 3, () => Drop("ITEM_PLASTICEXPLOSIVE", "Plastic Explosive"));
			// Apply is called inside the lambda as well, so its effect also lands under the item.
			Consumable("GhillieSuit", "ITEM_GHILLIESUIT", 1, 0, 4, () => Aid("ITEM_GHILLIESUIT", CharacterState.Skill2_Heal, Apply(extra, "ITEM_GHILLIESUIT", "ITEM_GHILLIESUIT", BuffID.ItemGhillieSuit)));
		});
	}

	// Art: a blank placeholder, registered under its path unless it is there already.
	static Texture Tex (string path)
	{
		// A path that Resources.Load already finds is returned as it is. Otherwise a 1×1 texture
		// is registered under the full path and named after its last part, e.g. White for
		// MinimapIcons/Ping/White.
		Texture texture = (Texture)Resources.Load(path);
		if (texture) return texture;
		texture = new Texture2D(1, 1);
		texture.name = path.Substring(path.LastIndexOf('/') + 1);
		Host.RegisterResource(path, texture);
		return texture;
	}

	/// <summary>
	/// Returns the prefab so calls can chain, as the blood pool does when it adds its positioner.
	/// </summary>
	static GameObject Put (string path, GameObject prefab)
	{
		Host.RegisterResource(path, prefab);
		return prefab;
	}

	// A plain effect object: its particles, gone after its life span.
	static GameObject Plain (string name, float lifeSpan)
	{
		GameObject go = Builder.Obj(name, null, typeof(ParticleSystem), typeof(TimedSelfDestruct));
		((TimedSelfDestruct)go.GetComponent(typeof(TimedSelfDestruct))).lifeSpan = lifeSpan;
		return go;
	}

	/// <summary>
	/// Adds a renderer of the given type with one new material. It returns the object, not the
	/// renderer, so calls can nest inside Builder.Obj.
	/// </summary>
	static GameObject Painted (GameObject go, Type renderer)
	{
		((Renderer)go.AddComponent(renderer)).sharedMaterials = new Material[] { new Material() };
		return go;
	}

	static void Arrow (string name, string icon)
	{
		// The arrow's model sits 2 units above its root, and its minimap icon is not linked to the
		// fog of war.
		GameObject arrow = Builder.Obj(name, null, typeof(ObjectiveArrow), typeof(MinimapIcon));
		Painted(Builder.Obj("Arrow", arrow.transform), typeof(MeshRenderer)).transform.localPosition = 2 * Vector3.up;
		MinimapIcon minimap = (MinimapIcon)arrow.GetComponent(typeof(MinimapIcon));
		minimap.icon = Tex(icon);
		minimap.iconPrefab = iconPrefab;
		minimap.linkToFOW = false;
		Put("Utility/Arrows/" + name, arrow);
	}

	// An item's body: its model turning on the ground, its trigger box on the Items layer, its tooltip.
	static Item Carried (string path, string tooltipKey, int level)
	{
		// The object is named after the last part of the path: Gear/Green/BasicBoots becomes
		// BasicBoots and is registered at Items/Gear/Green/BasicBoots.
		GameObject go = Builder.Obj(path.Substring(path.LastIndexOf('/') + 1), null, typeof(Item), typeof(BoxCollider));
		go.layer = LayerMask.NameToLayer("Items");
		Item item = (Item)go.GetComponent(typeof(Item));
		item.tooltipKey = tooltipKey;
		// The icon is a new 1×1 texture named after the item; it is made here and not registered.
		item.icon = new Texture2D(1, 1);
		item.icon.name = go.name;
		item.levelRequirement = level;
		item.itemObject = Painted(Builder.Obj("Item Model", go.transform), typeof(MeshRenderer));
		((GUISkillTooltip)go.GetComponent(typeof(GUISkillTooltip))).tooltipType = TooltipType.Item;
		BoxCollider box = (BoxCollider)go.GetComponent(typeof(BoxCollider));
		box.isTrigger = true;
		// A BoxCollider added to an object without a mesh is one unit on each side. Raised half a
		// unit, it spans 0 to 1 above the item's root instead of sitting half below it.
		box.center = 0.5f * Vector3.up;
		Put("Items/" + path, go);
		return item;
	}

	static void Gear (string path, ItemLocation place, BuffID buff, string tooltipKey, int level)
	{
		Item item = Carried("Gear/" + path, tooltipKey, level);
		// Gear works through its buff and has no active skill of its own, so its consActiveSkill
		// is the empty skill.
		item.gearBuffExists = true;
		item.gearLocation = place;
		item.gearBuffIDs = new BuffID[] { buff };
		item.consActiveSkill = Empty();
	}

	// A consumable of the backpack: its charges, and the skill it casts with the effect it carries.
	static void Consumable (string path, string tooltipKey, int charges, float cooldown, float range, Func<ActiveSkill> skill)
	{
		Item item = Carried("Consumables/" + path, tooltipKey, 1);
		item.consLimitedCharges = true;
		item.consNumberCharges = charges;
		// extra must point at the item before skill() runs, because the skill helpers put their
		// effects under extra. Their effects then hang under the item rather than under the last
		// unit built.
		extra = item.transform;
		item.consActiveSkill = skill();
		// Only the first entry of the cooldown and range arrays is set here.
		item.consActiveSkill.cooldown[0] = cooldown;
		item.consActiveSkill.range[0] = range;
	}

	// A unit as every character prefab holds it: its status (with the trigger capsule and the network
	// view it requires), controller, mover, seeker, animation, bars and minimap icon; the body parts,
	// vital particles and bars the scripts bind by name; its model; and the ExtraData of its effects.
	static CharacterStatus Unit (string name, string layer, string key, string icon)
	{
		GameObject unit = new GameObject(name, typeof(CharacterStatus), typeof(CharacterController), typeof(CharacterMover), typeof(Seeker), typeof(CharacterAnimation), typeof(FloatingHealthBar), typeof(MinimapIcon));
		unit.layer = LayerMask.NameToLayer(layer);
		CharacterStatus status = (CharacterStatus)unit.GetComponent(typeof(CharacterStatus));
		status.key = key;
		status.radius = 0.5f;
		// Each unit gets a portrait at Portraits/ plus its name, e.g. Portraits/Marine.
		status.portrait = Tex("Portraits/" + name);
		CapsuleCollider capsule = (CapsuleCollider)unit.GetComponent(typeof(CapsuleCollider));
		capsule.isTrigger = true;
		// The trigger capsule and the controller are both centred one unit up, so their shapes
		// rise from the unit's root point.
		capsule.center = Vector3.up;
		((CharacterController)unit.GetComponent(typeof(CharacterController))).center = Vector3.up;
		for (int i = 0; i < bodyParts.Length; i++) Builder.Obj(bodyParts[i], unit.transform).transform.localPosition = bodyPlaces[i];
		foreach (string particle in vitalParticles) {
			// Each vital particle is a child named from vitalParticles. Its TimedSelfDestruct is
			// set not automatic, to go inactive instead, with lifeSpan 1.
			TimedSelfDestruct off = (TimedSelfDestruct)Builder.Obj(particle, unit.transform, typeof(ParticleSystem), typeof(TimedSelfDestruct)).GetComponent(typeof(TimedSelfDestruct));
			off.automatic = false;
			off.setInactiveInstead = true;
			off.lifeSpan = 1;
		}
		FloatingHealthBar bars = (FloatingHealthBar)unit.GetComponent(typeof(FloatingHealthBar));
		Transform holder = Builder.Obj("Bars", unit.transform).transform;
		// The bars hang 2.2 units up, above the Head part at 1.8.
		holder.localPosition = 2.2f * Vector3.up;
		bars.barsBack = Builder.Add<GUITexture>("BackgroundBar", holder);
		bars.healthBar = Builder.Add<GUITexture>("HealthBar", holder);
		bars.shieldsBar = Builder.Add<GUITexture>("ShieldBar", holder);
		bars.energyBar = Builder.Add<GUITexture>("EnergyBar", holder);
		// The Model child carries the Animation and a skinned renderer; Hero and the ragdolls find
		// and feed it by this name and through the clip cache.
		Animation model = (Animation)Painted(Builder.Obj("Model", unit.transform, typeof(Animation)), typeof(SkinnedMeshRenderer)).GetComponent(typeof(Animation));
		CharacterAnimation animation = (CharacterAnimation)unit.GetComponent(typeof(CharacterAnimation));
		// Each clip comes from the shared cache, so every unit's idle, for example, is the same
		// AnimationClip.
		animation.idleAnimation = Clip(model, "idle");
		animation.walkAnimation = Clip(model, "walk");
		animation.runAnimation = Clip(model, "run");
		animation.attackAnimation = new AnimationClip[] { Clip(model, "attack") };
		animation.deathAnimation = Clip(model, "death");
		animation.downedAnimation = Clip(model, "downed");
		animation.tauntAnimation = Clip(model, "taunt");
		MinimapIcon minimap = (MinimapIcon)unit.GetComponent(typeof(MinimapIcon));
		minimap.icon = Tex(icon);
		minimap.iconPrefab = iconPrefab;
		// extra is replaced on every Unit call, so a caller must make a unit's skills before it
		// builds the next unit. Hero and the zombie helpers rely on this, and Heroes points it at
		// the chooser for the chosen actives.
		extra = Builder.Obj("ExtraData", unit.transform).transform;
		return status;
	}

	static AnimationClip Clip (Animation animation, string name)
	{
		AnimationClip clip;
		// A new name gets a new clip, which is cached; a known name reuses the cached clip. Either
		// way, the clip is added to this Animation under that name.
		if (!clips.TryGetValue(name, out clip)) clips[name] = clip = new AnimationClip();
		animation.AddClip(clip, name);
		return clip;
	}

	// A skill cursor, hidden until a skill shows it.
	static GameObject Marker (Transform unit, CursorType type)
	{
		// Cursor types from LineAOE upward get a LineRenderer and the others a MeshRenderer. The
		// object is named after the enum value, e.g. Range Cursor.
		GameObject marker = Painted(Builder.Obj(type + " Cursor", unit, typeof(CursorGUI)), type >= CursorType.LineAOE ? typeof(LineRenderer) : typeof(MeshRenderer));
		((CursorGUI)marker.GetComponent(typeof(CursorGUI))).type = type;
		marker.SetActive(false);
		return marker;
	}

	static GameObject Gun (Transform hand, string key, DamageType damageType)
	{
		// The gun is a child of the hand and is named and keyed by key, e.g. MARINE_AR. Its
		// painted model is both weaponObject and weaponSkinnedMeshRenderer.
		Weapon gun = (Weapon)Builder.Obj(key, hand, typeof(Weapon), typeof(NetworkView)).GetComponent(typeof(Weapon));
		gun.key = key;
		gun.damageType = damageType;
		gun.fireSoundGroup = "Weapon_Fire";
		gun.weaponObject = gun.weaponSkinnedMeshRenderer = Painted(Builder.Obj("Gun Model", gun.transform), typeof(SkinnedMeshRenderer));
		// A Bullet child with its own NetworkView is made under the gun; no field keeps it.
		Builder.Obj("Bullet", gun.transform, typeof(Bullet), typeof(NetworkView));
		return gun.gameObject;
	}

	// Effects, with the key of their row in the Effects sheet.
	static EffectChangeVital Change (Transform parent, string name, string key, Vital vital)
	{
		EffectChangeVital effect = Builder.Add<EffectChangeVital>(name, parent);
		effect.key = key;
		effect.vitalChange = vital;
		// amount and radius start as four zeros each, as duration and radius do in Apply.
		effect.amount = new float[4];
		effect.radius = new float[4];
		return effect;
	}

	static EffectApplyBuff Apply (Transform parent, string name, string key, BuffID buff)
	{
		EffectApplyBuff effect = Builder.Add<EffectApplyBuff>(name, parent);
		effect.key = key;
		effect.buffList = new BuffID[] { buff };
		effect.duration = new float[4];
		effect.radius = new float[4];
		return effect;
	}

	// Skills, with the key of their row in the ActiveSkills sheet: a cursor skill acts where it is cast,
	// a self skill on its caster.
	static ActiveSkill Skill (string key, SkillInterfaceType type, CharacterState anim, EffectClass effect)
	{
		ActiveSkill skill = new ActiveSkill();
		// name and key are the same string, the row key.
		skill.name = skill.key = key;
		skill.interfaceType = type;
		skill.skillCharAnim = anim;
		skill.cursor = new SkillCursor();
		if (effect) skill.effectGameObject = effect.gameObject;
		// A cursor skill aims at the effect's location, with no target and a CircleAOE cursor.
		// Every other interface type aims at and targets the caster. Aid replaces these values
		// after the call.
		if (type == SkillInterfaceType.TargetCursor) {
			skill.cursor.cursorType = CursorType.CircleAOE;
			skill.targetingLocation = TargetingLocation.Effect;
			skill.targetingTarget = TargetingTarget.Null;
		} else {
			skill.targetingLocation = TargetingLocation.Self;
			skill.targetingTarget = TargetingTarget.Self;
		}
		return skill;
	}

	/// <summary>
	/// Blast and Curse are cursor skills; Boost and Mend are self skills. Each makes its effect
	/// under extra, using the skill's key as both name and key. For example,
	/// Blast("MARINE_FRAGGRENADE") makes an EffectChangeVital named MARINE_FRAGGRENADE that changes
	/// Damage.
	/// </summary>
	static ActiveSkill Blast (string key) { return Skill(key, SkillInterfaceType.TargetCursor, CharacterState.Skill1_GrenadeThrow, Change(extra, key, key, Vital.Damage)); }
	static ActiveSkill Curse (string key, BuffID buff) { return Skill(key, SkillInterfaceType.TargetCursor, CharacterState.Skill0_GrenadeLaunch, Apply(extra, key, key, buff)); }
	static ActiveSkill Boost (string key, BuffID buff) { return Skill(key, SkillInterfaceType.SelfTargetInstant, CharacterState.Skill5_Steroids, Apply(extra, key, key, buff)); }
	static ActiveSkill Mend (string key) { return Skill(key, SkillInterfaceType.SelfTargetInstant, CharacterState.Skill2_Heal, Change(extra, key, key, Vital.Health)); }

	// A skill that puts a thing where it is cast: a prop gone after a while, with the game's scripts of that thing.
	static ActiveSkill Drop (string key, string thing, params Type[] scripts)
	{
		// The prop is a Plain object with lifeSpan 20 and a MeshRenderer; the scripts are added in
		// the order given.
		GameObject prop = Painted(Plain(thing, 20), typeof(MeshRenderer));
		foreach (Type script in scripts) prop.AddComponent(script);
		return Drop(key, prop);
	}

	static ActiveSkill Drop (string key, GameObject thing)
	{
		// The EffectCreate spawns the thing at the effect's location. The thing may be a prop or a
		// whole unit prefab, such as the land mine or a bot.
		EffectCreate effect = Builder.Add<EffectCreate>(key, extra);
		effect.key = key;
		effect.creationPrefab = new GameObject[] { thing };
		effect.useEffectLocationToSpawn = true;
		return Skill(key, SkillInterfaceType.TargetCursor, CharacterState.Skill1_GrenadeThrow, effect);
	}

	// A skill cast on the ally under the cursor.
	static ActiveSkill Aid (string key, CharacterState anim, EffectClass effect)
	{
		ActiveSkill skill = Skill(key, SkillInterfaceType.TargetCursor, anim, effect);
		skill.cursor.cursorType = CursorType.Range;
		skill.targetsAllies = true;
		// Aims at and targets another character, an ally, with a Range cursor instead of
		// CircleAOE.
		skill.targetingLocation = TargetingLocation.Other;
		skill.targetingTarget = TargetingTarget.Other;
		return skill;
	}

	/// <summary>
	/// The empty skill has no effect object: the null effect leaves effectGameObject unset.
	/// </summary>
	static ActiveSkill Empty () { return Skill("", SkillInterfaceType.SelfTargetInstant, CharacterState.None, null); }

	// A skill bar: these skills first, the slots set before kept, every other slot an empty skill.
	static void Fill (ActiveSkill[] bar, params ActiveSkill[] skills)
	{
		// Slots below skills.Length are overwritten even if already set. Later slots keep what
		// they hold, and only the null ones get an empty skill. With a bar of 5 and 3 skills,
		// slots 0 to 2 take the skills, and 3 and 4 get empty skills if they are null.
		for (int i = 0; i < bar.Length; i++) {
			if (i < skills.Length) bar[i] = skills[i];
			else if (bar[i] == null) bar[i] = Empty();
		}
	}

	// A unit that a skill puts down, with the game's scripts of it.
	static CharacterStatus Summoned (string name, string icon, params Type[] scripts)
	{
		// Summoned units join PlayersTeam1 and cannot be revived.
		CharacterStatus unit = Unit(name, "PlayersTeam1", "", icon);
		unit.canBeRevived = false;
		foreach (Type script in scripts) unit.gameObject.AddComponent(script);
		return unit;
	}

	static void Heroes ()
	{
		// The Demo's land mine waits cloaked where it is laid and blows up; the Cyborg's bots follow their player.
		CharacterStatus mine = Summoned("Land Mine", "MinimapIcons/Demo/White", typeof(Light), typeof(CharacterSkill), typeof(LandMine));
		mine.cloaked = true;
		mine.deathPrefab = Plain("Mine Explosion", 3);
		((CharacterMover)mine.GetComponent(typeof(CharacterMover))).walkSpeed = 0;
		CharacterStatus flameBot = Summoned("Flame Bot", "MinimapIcons/Cyborg/White", typeof(CharacterInput), typeof(CyborgBot));
		CharacterStatus frostBot = Summoned("Frost Bot", "MinimapIcons/Cyborg/White", typeof(CharacterInput), typeof(CyborgBot));
		// One chooser object holds the chosen actives; Hero gives it to every hero as
		// chosenActivePrefab.
		chooser = new GameObject("Chosen Actives", typeof(ActiveChooser), typeof(NetworkView));
		chooser.layer = LayerMask.NameToLayer("PlayersTeam1");
		extra = chooser.transform;
		ActiveChooser chosen = (ActiveChooser)chooser.GetComponent(typeof(ActiveChooser));
		chosen.activeSkills = new ActiveSkill[] { Mend("CHOSEN_FIRSTAID"), Curse("CHOSEN_FLASHBANG", BuffID.Stun), Drop("CHOSEN_AUTOTURRET", "Auto Turret"), Boost("CHOSEN_BOOSTCONVERSION", BuffID.BoostConversion), Boost("CHOSEN_RESERVEBATTERY", BuffID.ReserveBattery), Curse("CHOSEN_PARRY", BuffID.Stun), Boost("CHOSEN_EVISCERATE", BuffID.Eviscerate), Boost("CHOSEN_GHOSTPROTOCOL", BuffID.GhostProtocol), Drop("CHOSEN_SPYCAM", "Spy Cam", typeof(Light), typeof(SpyCamAnimation)) };
		// activeSkillStrings holds the keys in the same order as activeSkills, with
		// CHOSEN_FIRSTAID first.
		chosen.activeSkillStrings = Array.ConvertAll(chosen.activeSkills, s => s.key);

		// After Hero returns, extra is this hero's ExtraData and passives is its PassiveSkills.
		// The skills filled here and the Apply on passives below therefore hang under this hero.
		CharacterSkill marine = Hero(0, CharacterSoundType.Marine, BuffID.Sprint, "MARINE_AR", DamageType.Bullet, "MARINE_SHOTGUN", DamageType.Shotgun);
		Fill(marine.activeSkills, Blast("MARINE_FRAGGRENADE"), Curse("MARINE_CRIPPLINGSHOT", BuffID.MarineCripplingShot), Boost("MARINE_STIMPACK", BuffID.MarineStimPack), Mend("MARINE_CAUTERIZATION"), Boost("MARINE_ADRENALINE", BuffID.MarineAdrenaline));
		Fill(marine.secondaryActive, Curse("MARINE_NITROGENGRENADE", BuffID.MarineNitrogenGrenade), Boost("MARINE_EXPLOSIVEBUCK", BuffID.MarineExplosiveBuck), Curse("MARINE_TEARGASGRENADE", BuffID.MarineTearGasGrenade));
		marine.passiveSkills = new BuffID[] { BuffID.MarineAssualtRifleUpgrade, BuffID.MarineShieldUpgrade, BuffID.MarineMarksmanshipPassive, BuffID.MarineCombatTraining, BuffID.MarineRangerSchool };
		marine.secondaryPassive = new BuffID[] { BuffID.MarineShotgunUpgrade };
		// The passive effect gets a name distinct from its key: MarksmanshipPersistent for
		// MARINE_MARKSMANSHIP.
		Apply(passives, "MarksmanshipPersistent", "MARINE_MARKSMANSHIP", BuffID.MarineMarksmanshipBuff);

		CharacterSkill demo = Hero(1, CharacterSoundType.Demo, BuffID.Sprint, "DEMO_LAUNCHER", DamageType.Explosive, "DEMO_FLAMETHROWER", DamageType.Fire);
		// The land mine is dropped as a whole unit prefab through the Drop that takes a
		// GameObject, as the Cyborg's bots are below.
		Fill(demo.activeSkills, Blast("DEMO_CONCUSSIONROCKET"), Blast("DEMO_SHRAPNELROCKET"), Blast("DEMO_BARRAGE"), Drop("DEMO_FLARE", "Flare", typeof(Light), typeof(Rigidbody), typeof(BoxCollider), typeof(Flare)), Drop("DEMO_LANDMINE", mine.gameObject));
		Fill(demo.secondaryActive, Curse("DEMO_NAPALM", BuffID.DemoNapalm), Boost("DEMO_WILDFIRE", BuffID.DemoWildfire), Boost("DEMO_HEATSHIELD", BuffID.DemoHeatShield));
		demo.passiveSkills = new BuffID[] { BuffID.DemoLauncherUpgrade, BuffID.DemoShieldUpgrade, BuffID.DemoThermalHarvestingPassive, BuffID.DemoBlastSuit, BuffID.DemoEnhancedCoolant };
		demo.secondaryPassive = new BuffID[] { BuffID.DemoFlamethrowerUpgrade };
		Apply(passives, "ThermalHarvestingBuff", "DEMO_THERMALHARVESTING", BuffID.DemoThermalHarvestingBuff);

		CharacterSkill blackOps = Hero(2, CharacterSoundType.BlackOps, BuffID.Sprint, "BLACKOPS_SNIPER", DamageType.HeadShot, "BLACKOPS_SMG", DamageType.Bullet);
		Fill(blackOps.activeSkills, Blast("BLACKOPS_PENETRATION"), Boost("BLACKOPS_GYROSTABILIZATION", BuffID.BlackOpsGyroStabilization), Curse("BLACKOPS_INFRAREDBEACON", BuffID.BlackOpsInfraredBeacon), Boost("BLACKOPS_STEALTH", BuffID.BlackOpsCloak), Boost("BLACKOPS_DISPEL", BuffID.BlackOpsDispel));
		Fill(blackOps.secondaryActive, Boost("BLACKOPS_MAGAZINEDISCHARGE", BuffID.BlackOpsMagazineDischarge), Curse("BLACKOPS_SMOKEGRENADE", BuffID.BlackOpsSmokeGrenade), Curse("BLACKOPS_TRANQUILIZER", BuffID.BlackOpsTranquilizerPoison));
		blackOps.passiveSkills = new BuffID[] { BuffID.BlackOpsSniperUpgrade, BuffID.BlackOpsShieldUpgrade, BuffID.BlackOpsNinjutsu, BuffID.BlackOpsInfiltration, BuffID.BlackOpsCombatReflexes };
		blackOps.secondaryPassive = new BuffID[] { BuffID.BlackOpsSMGUpgrade };
		Apply(passives, "NinjutsuApplyBuff", "BLACKOPS_NINJUTSU", BuffID.BlackOpsNinjutsuCloak);

		CharacterSkill cyborg = Hero(3, CharacterSoundType.Cyborg, BuffID.CyborgSprint, "CYBORG_RAILGUN", DamageType.Shock, "CYBORG_MINIGUN", DamageType.Bullet);
		Fill(cyborg.activeSkills, Curse("CYBORG_ROCKETJUMP", BuffID.CyborgRocketJump), Boost("CYBORG_INCENDIARY", BuffID.CyborgIncendiaryRound), Boost("CYBORG_DISCHARGERAILGUN", BuffID.CyborgDischarge), Boost("CYBORG_SIEGERAILGUN", BuffID.CyborgSiegeRailgun), Drop("CYBORG_FLAMEBOT", flameBot.gameObject));
		Fill(cyborg.secondaryActive, Blast("CYBORG_BODYSLAM"), Curse("CYBORG_TAUNT", BuffID.CyborgTaunt), Boost("CYBORG_DISCHARGEMINIGUN", BuffID.CyborgDischarge), Boost("CYBORG_SIEGEMINIGUN", BuffID.CyborgSiegeMinigun), Drop("CYBORG_FROSTBOT", frostBot.gameObject));
		cyborg.passiveSkills = new BuffID[] { BuffID.CyborgArmorUpgrade, BuffID.CyborgShieldUpgrade, BuffID.CyborgShieldBurstPassive, BuffID.CyborgElectrostaticArmor, BuffID.CyborgSelfRepair };
		// The Cyborg has no secondary passive: an empty array, not null.
		cyborg.secondaryPassive = new BuffID[0];
		Apply(passives, "ShieldBurstPersistent", "CYBORG_SHIELDBURST", BuffID.CyborgShieldBurstBuff);
		Change(passives, "ElectrostaticArmorDamage", "CYBORG_ELECTROSTATIC", Vital.Damage);
		Change(passives, "DischargeDamage", "CYBORG_DISCHARGE", Vital.Damage);
	}

	// A hero of that spec (the index of LevelManager.playerPrefab): its two guns, sprint, revive, skill
	// cursors and the chosen actives; the skill bar of each gun and the passives are its caller's.
	static CharacterSkill Hero (int spec, CharacterSoundType sound, BuffID sprint, string gun0, DamageType damage0, string gun1, DamageType damage1)
	{
		// spec indexes specs, so it must be 0 to 3. The name gives the unit key (e.g. BLACKOPS),
		// the tag, the paths and the sprint key (e.g. CYBORG_SPRINT).
		string name = specs[spec];
		CharacterStatus status = Unit(name, "PlayersTeam1", name.ToUpper(), "MinimapIcons/" + name + "/White");
		GameObject hero = status.gameObject;
		// Only the Cyborg is tagged Cyborg; the other three heroes are tagged Player.
		hero.tag = name == "Cyborg" ? "Cyborg" : "Player";
		status.isAvatar = true;
		status.characterSoundType = sound;
		status.skillLevels = new int[] { 0, 0, 0, 0, 0, 0, 0, -1, -1, -1 };
		status.maxSkillLevel = new int[] { 4, 4, 4, 4, 4, 4, 4, 1, 1, 1 };
		// Both guns go on the Hand_R part that Unit made.
		Transform hand = hero.transform.Find("Hand_R");
		status.weaponList = new GameObject[] { Gun(hand, gun0, damage0), Gun(hand, gun1, damage1) };
		Animation model = (Animation)hero.transform.Find("Model").GetComponent(typeof(Animation));
		// Adding the skill clips also puts them in the shared cache, where Ragdoll later picks
		// them up.
		foreach (string clip in skillClips) Clip(model, clip);
		((MinimapIcon)hero.GetComponent(typeof(MinimapIcon))).linkToFOW = false;
		hero.AddComponent(typeof(FogOfWarCircleRevealer));
		ModelColor color = (ModelColor)hero.AddComponent(typeof(ModelColor));
		// These paths match the ones Register made: Textures/Marine and MinimapIcons/Marine for
		// the Marine, each holding one texture per TeamColor.
		color.textureGroupFolderPath = new string[] { "Textures/" + name };
		color.skinnedMeshRenderers = new SkinnedMeshRenderer[] { (SkinnedMeshRenderer)model.GetComponent(typeof(SkinnedMeshRenderer)) };
		color.colorMinimapPath = "MinimapIcons/" + name;
		CharacterInput input = (CharacterInput)hero.AddComponent(typeof(CharacterInput));
		input.selectionCursorPrefab = input.mouseOverCursorPrefab = cursorDecal;
		input.moveParticle = Builder.Obj("Move Particle", hero.transform, typeof(ParticleSystem));
		input.attackParticle = Builder.Obj("Attack Particle", hero.transform, typeof(ParticleSystem));
		CharacterSkill skills = (CharacterSkill)hero.AddComponent(typeof(CharacterSkill));
		skills.chosenActivePrefab = chooser;
		// Slot 0 of skillCursorObjects gets no cursor. Slots 1 to 4 each get the cursor of the
		// CursorType with that number.
		skills.rangeObject = Marker(hero.transform, CursorType.Range);
		skills.skillCursorObjects = new GameObject[5];
		for (int i = 1; i < skills.skillCursorObjects.Length; i++) skills.skillCursorObjects[i] = Marker(hero.transform, (CursorType)i);
		// Sixteen primary and five secondary slots. Sprint and revive go to their SkillSet slots
		// here, and the caller's Fill keeps them unless they fall among the slots it overwrites.
		skills.activeSkills = new ActiveSkill[16];
		skills.secondaryActive = new ActiveSkill[5];
		skills.activeSkills[(int)SkillSet.D] = Boost(name.ToUpper() + "_SPRINT", sprint);
		skills.activeSkills[(int)SkillSet.Revive] = Aid("REVIVE", CharacterState.Skill10_Revive, Change(extra, "REVIVE", "REVIVE", (Vital)5));
		// PassiveSkills is made under this hero's ExtraData after the revive effect, and passives
		// points at it until the next Hero call.
		passives = Builder.Obj("PassiveSkills", extra).transform;
		Put("Characters/Heroes/" + name, hero);
		return skills;
	}

	static void Zombies ()
	{
		Zombie("Tier1/Zombie", "BasicZombie", typeof(ZombieAI));
		// The tier-2 zombie's CharacterSkill is added here. The two effects after it go under its
		// ExtraData, because extra still points there.
		CharacterSkill explosive = (CharacterSkill)Zombie("Tier2/ExplosiveZombie", "Tier2Zombie", typeof(ExplosiveZombieAI)).AddComponent(typeof(CharacterSkill));
		explosive.passiveSkills = new BuffID[] { BuffID.ZombieExplosionOnDeath };
		Change(extra, "ExplosionEffect", "ZOMBIE_EXPLOSION", Vital.Damage);
		Change(extra, "AttackEffect", "ZOMBIE_EXPLOSION_ATTACK", Vital.Damage);
		CharacterSkill leaping = (CharacterSkill)Zombie("Tier3/LeapingZombie", "Tier3Zombie", typeof(LeapingZombieAI)).GetComponent(typeof(CharacterSkill));
		leaping.activeSkills = new ActiveSkill[] { Blast("ZOMBIE_LEAP") };
		// The leap plays the attack animation instead of the grenade throw that Blast gives.
		leaping.activeSkills[0].skillCharAnim = CharacterState.Attacking;
	}

	// A zombie of that tier: its AI, a melee weapon of its own, and the ragdoll it leaves when it dies.
	static GameObject Zombie (string path, string tag, Type ai)
	{
		// path needs a '/': the part after it names the unit and the part before it makes the key.
		// Tier1/Zombie gives Zombie and ZOMBIE_TIER1, and Special/Legion gives Legion and
		// ZOMBIE_SPECIAL.
		string name = path.Substring(path.IndexOf('/') + 1);
		string key = "ZOMBIE_" + path.Substring(0, path.IndexOf('/')).ToUpper();
		CharacterStatus status = Unit(name, "Zombies", key, "MinimapIcons/Zombie");
		GameObject zombie = status.gameObject;
		zombie.tag = tag;
		zombie.AddComponent(ai);
		zombie.AddComponent(typeof(FogOfWarRenderer));
		status.isZombie = true;
		status.canBeRevived = false;
		status.experienceGiven = 60;
		status.characterSoundType = CharacterSoundType.HumanoidZombie;
		// The inner call makes the severed limb, and the outer call makes the ragdoll that holds
		// the limb as its deathPrefab.
		status.deathPrefab = Ragdoll(Ragdoll(null));
		// The melee weapon shares the unit's key.
		Weapon claws = (Weapon)zombie.AddComponent(typeof(Weapon));
		claws.key = key;
		claws.melee = true;
		claws.damageType = DamageType.Bite;
		claws.fireSoundGroup = "Zombie_Attack";
		Put("Characters/" + path, zombie);
		return zombie;
	}

	// The body a zombie leaves: its limbs, the prefab of a severed limb, gone after a while.
	static GameObject Ragdoll (GameObject sever)
	{
		// A null sever means this body is the severed limb itself; given a limb, the body is the
		// ragdoll. Both get lifeSpan 6 and four limbs, each with a rigidbody and a joint.
		GameObject body = Builder.Obj(sever ? "Ragdoll" : "Severed Limb", null, typeof(RagdollController), typeof(Animation), typeof(TimedSelfDestruct));
		// Iterates a copy of the keys. Each key is already cached, so Clip only adds the clip to
		// this body's Animation.
		foreach (string clip in new List<string>(clips.Keys)) Clip((Animation)body.GetComponent(typeof(Animation)), clip);
		((TimedSelfDestruct)body.GetComponent(typeof(TimedSelfDestruct))).lifeSpan = 6;
		RagdollController ragdoll = (RagdollController)body.GetComponent(typeof(RagdollController));
		ragdoll.deathPrefab = sever;
		ragdoll.limbs = Array.ConvertAll(new[] { "Head", "Arm_L", "Arm_R", "Legs" }, limb => Painted(Builder.Obj(limb, body.transform, typeof(Rigidbody), typeof(CharacterJoint)), typeof(MeshRenderer)).transform);
		return body;
	}
}
