using UnityEngine;

//This class is a container for information on randomly tinting an object to a specified color
[System.Serializable]
public class RandomTintColor {
	public bool applyToObjectChildren;		//Whether to apply the color to this object's children as well
	public GameObject[] objects;		//The prefab objects that can have the color applied to them
	/// <summary>
	/// Unity saves this public array, so its length and entries can be set in the Inspector.
	/// </summary>
	public Color[] colors;		//The possible colors that can be applied to this object
}
