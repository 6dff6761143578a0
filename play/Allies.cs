// The level's allies: the soldier, a marine's body with a rifle that follows or guards as its AI says,
// and the civilian, who hides till a player finds it, shows its speech bubble at the landing pad,
// hears of the items used beside it and goes when it boards.
using UnityEngine;

public static partial class Prefabs
{
	static void Allies ()
	{
		CharacterStatus soldier = Unit("Soldier", "PlayersTeam1", "MARINE", "MinimapIcons/Marine/White");
		soldier.gameObject.AddComponent(typeof(SoldierAI));
		Gun(soldier.transform.Find("Hand_R"), "MARINE_AR", DamageType.Bullet);
		Put("Characters/Allies/Soldier", soldier.gameObject);
		CharacterStatus civilian = Unit("Civilian", "NPCHuman", "MARINE", "MinimapIcons/Marine/White");
		civilian.tag = "Civilian";
		CivilianAI ai = (CivilianAI)civilian.gameObject.AddComponent(typeof(CivilianAI));
		ai.speechBubble = Builder.Obj("Speech Bubble", civilian.transform);
		ai.messageType = ConsoleMessageType.UseItem;
		civilian.canBeRevived = false;
		((TimedSelfDestruct)civilian.gameObject.AddComponent(typeof(TimedSelfDestruct))).automatic = false;
		Put("Characters/Allies/Civilian", civilian.gameObject);
	}
}
