// The level's allies: the soldier, a marine's body with a rifle that follows or guards as its AI says.
using UnityEngine;

public static partial class Prefabs
{
	static void Allies ()
	{
		CharacterStatus soldier = Unit("Soldier", "PlayersTeam1", "MARINE", "MinimapIcons/Marine/White");
		soldier.gameObject.AddComponent(typeof(SoldierAI));
		Gun(soldier.transform.Find("Hand_R"), "MARINE_AR", DamageType.Bullet);
		Put("Characters/Allies/Soldier", soldier.gameObject);
	}
}
