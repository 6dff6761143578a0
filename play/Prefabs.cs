using UnityEngine;
public static class Prefabs
{
	public static void Register ()
	{
		Host.Assets(() => {
			Host.RegisterResource("Characters/Tier1/Zombie", new GameObject("Zombie"));
			Host.RegisterResource("Characters/Tier3/Boss", new GameObject("Boss"));
		});
	}
}
