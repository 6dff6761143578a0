// The special enemies, each a tier zombie's body with its own AI and the skills its AI casts:
// the Soviet zombie, the red flies, the four spiders, the legion, Amaterasu and the landing pad's miniboss.
using System;
using UnityEngine;

public static partial class Prefabs
{
	static void Enemies ()
	{
		Special("SovietZombie", typeof(SovietZombieAI)).activeSkills = new ActiveSkill[] { Blast("SOVIET_MOLOTOV"), Boost("SOVIET_VODKA", BuffID.MarineStimPack) };
		CharacterSkill flies = Special("RedFlies", typeof(RedFliesAI));
		flies.activeSkills = new ActiveSkill[] { Mend("REDFLIES_FEED") };
		flies.activeSkills[0].interfaceType = SkillInterfaceType.TargetCursor;
		Special("GreenSpider", typeof(GreenSpiderAI)).activeSkills = new ActiveSkill[] { Curse("GREENSPIDER_ACID", BuffID.AcidZombieDOT), Curse("GREENSPIDER_WEB", BuffID.SpiderRoot) };
		CharacterSkill red = Special("RedSpider", typeof(RedSpiderAI));
		red.activeSkills = new ActiveSkill[] { Blast("REDSPIDER_FIRE") };
		((EffectSearch)red.activeSkills[0].effectGameObject.GetComponent(typeof(EffectSearch))).searchShape = SearchShape.CapsuleTargLoc;
		RedSpiderAI redAI = (RedSpiderAI)red.GetComponent(typeof(RedSpiderAI));
		redAI.meteor1 = Meteor("Meteor1");
		redAI.meteor2 = Meteor("Meteor2");
		redAI.meteor3 = Meteor("Meteor3");
		CharacterSkill blue = Special("BlueSpider", typeof(BlueSpiderAI));
		blue.activeSkills = new ActiveSkill[] { Blast("BLUESPIDER_PULL") };
		((EffectSearch)blue.activeSkills[0].effectGameObject.GetComponent(typeof(EffectSearch))).searchShape = SearchShape.SphereTarget;
		((EnemyAI)blue.GetComponent(typeof(EnemyAI))).skillUnlock = new AISkillUnlock[0];
		CharacterSkill yellow = Special("YellowSpider", typeof(YellowSpiderAI));
		yellow.activeSkills = new ActiveSkill[] { Drop("YELLOWSPIDER_MIRAGE", "Mirage") };
		((YellowSpiderAI)yellow.GetComponent(typeof(YellowSpiderAI))).mirageCreateEffect = (EffectCreate)yellow.activeSkills[0].effectGameObject.GetComponent(typeof(EffectCreate));
		Special("Legion", typeof(LegionAI)).activeSkills = new ActiveSkill[] { Blast("LEGION_BARRAGE"), Boost("LEGION_RALLY", BuffID.MarineAdrenaline) };
		Special("Amaterasu", typeof(AmaterasuAI)).activeSkills = new ActiveSkill[] { Blast("AMATERASU_SUN") };
		GameObject miniboss = Zombie("Special/LandingPadMiniboss", "Tier3Zombie", typeof(LandingPadMinibossAI));
		((CharacterStatus)miniboss.GetComponent(typeof(CharacterStatus))).key = ((Weapon)miniboss.GetComponent(typeof(Weapon))).key = "ZOMBIE_TIER3";
	}

	// The unit, casting its first skill whenever its AI tries its locked skills (the blue spider casts its
	// own on the furthest avatar, so it has none locked). Its caller gives it its skills once it is built,
	// so that their effects hang under its own ExtraData.
	static CharacterSkill Special (string name, Type ai)
	{
		GameObject unit = Zombie("Special/" + name, "Tier3Zombie", ai);
		((CharacterStatus)unit.GetComponent(typeof(CharacterStatus))).key = "ZOMBIE_TIER3";
		((Weapon)unit.GetComponent(typeof(Weapon))).key = "ZOMBIE_TIER3";
		AISkillUnlock unlock = new AISkillUnlock();
		unlock.fractionalHealth = 2;
		unlock.preferredLocation = TargetingLocation.Effect;
		((EnemyAI)unit.GetComponent(typeof(EnemyAI))).skillUnlock = new AISkillUnlock[] { unlock };
		return (CharacterSkill)unit.GetComponent(typeof(CharacterSkill));
	}

	// A meteor the red spider calls down on its target: a bullet falling there that burns around it.
	static EffectLaunchBullet Meteor (string name)
	{
		EffectLaunchBullet meteor = Builder.Add<EffectLaunchBullet>(name, extra);
		Bullet bullet = (Bullet)Builder.Obj("Meteor", meteor.transform, typeof(Bullet), typeof(NetworkView)).GetComponent(typeof(Bullet));
		bullet.bulletType = BulletType.Ballistic;
		bullet.lifeSpan = 1;
		bullet.impactEffects = new EffectClass[] { Change(extra, name + " Fire", "REDSPIDER_FIRE", Vital.Damage) };
		meteor.bulletObject = bullet.gameObject;
		return meteor;
	}
}
