using UnityEngine;

//This is a container for storing information about doodads that need to be randomly exclusive
[System.Serializable]
public class RandomDoodadExclusive {
	/// <summary>
	/// As a public field of a Serializable class, Unity saves this array and exposes it in the
	/// Inspector.
	/// </summary>
	public GameObject[] objects;		//The prefab objects that only one of can spawn
}
