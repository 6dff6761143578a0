using UnityEngine;

//This is a container for storing information about a random doodad spawn
[System.Serializable]
public class RandomDoodad {
	/// <summary>
	/// The @ prefix lets the C# keyword object be used as this field's name.
	/// </summary>
	public GameObject @object;		//The prefab ojbect
	public float xRange;		//Range for randomly setting the x coordinate
	public float zRange;		//Range for randomly setting the z coordinate
	public float rotRangeDeg;		//Range for randomly setting the rotation
	public float destructionChance;		//Change for the doodad to get destroyed on spawn
}
