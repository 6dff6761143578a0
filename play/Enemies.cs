// The special enemies, each a tier zombie's body with its own AI and the skills its AI casts:
// the Soviet zombie, the red flies, the four spiders, the legion, Amaterasu and the landing pad's miniboss.
using System;
using UnityEngine;

public static partial class Prefabs
{
	static void Enemies ()
	{
		Special("SovietZombie", typeof(SovietZombieAI), Blast("SOVIET_MOLOTOV"), Boost("SOVIET_VODKA", BuffID.MarineStimPack));
		Special("RedFlies", typeof(RedFliesAI), Mend("REDFLIES_FEED")).activeSkills[0].interfaceType = SkillInterfaceType.TargetCursor;
		Special("GreenSpider", typeof(GreenSpiderAI), Curse("GREENSPIDER_ACID", BuffID.AcidZombieDOT), Curse("GREENSPIDER_WEB", BuffID.SpiderRoot));
		Special("RedSpider", typeof(RedSpiderAI), Blast("REDSPIDER_FIRE"));
		Special("BlueSpider", typeof(BlueSpiderAI), Blast("BLUESPIDER_PULL"));
		CharacterSkill yellow = Special("YellowSpider", typeof(YellowSpiderAI), Drop("YELLOWSPIDER_MIRAGE", "Mirage"));
		((YellowSpiderAI)yellow.GetComponent(typeof(YellowSpiderAI))).mirageCreateEffect = (EffectCreate)yellow.activeSkills[0].effectGameObject.GetComponent(typeof(EffectCreate));
		Special("Legion", typeof(LegionAI), Blast("LEGION_BARRAGE"), Boost("LEGION_RALLY", BuffID.MarineAdrenaline));
		Special("Amaterasu", typeof(AmaterasuAI), Blast("AMATERASU_SUN"));
		GameObject miniboss = Zombie("Special/LandingPadMiniboss", "Tier3Zombie", typeof(LandingPadMinibossAI));
		((CharacterStatus)miniboss.GetComponent(typeof(CharacterStatus))).key = ((Weapon)miniboss.GetComponent(typeof(Weapon))).key = "ZOMBIE_TIER3";
	}

	// The unit, casting its first skill whenever its AI tries its locked skills.
	static CharacterSkill Special (string name, Type ai, params ActiveSkill[] skills)
	{
		GameObject unit = Zombie("Special/" + name, "Tier3Zombie", ai);
		((CharacterStatus)unit.GetComponent(typeof(CharacterStatus))).key = "ZOMBIE_TIER3";
		((Weapon)unit.GetComponent(typeof(Weapon))).key = "ZOMBIE_TIER3";
		AISkillUnlock unlock = new AISkillUnlock();
		unlock.fractionalHealth = 2;
		unlock.preferredLocation = TargetingLocation.Effect;
		((EnemyAI)unit.GetComponent(typeof(EnemyAI))).skillUnlock = new AISkillUnlock[] { unlock };
		CharacterSkill skill = (CharacterSkill)unit.GetComponent(typeof(CharacterSkill));
		skill.activeSkills = skills;
		return skill;
	}
}
