// The level scenes and the prefabs and art the scripts load from Resources.
using UnityEngine;

public static partial class Scenes
{
	public static void BuildLevel ()
	{
	}

	public static void RegisterResources ()
	{
	}
}
