/*
 * Flattens a tree of object lists. Each entry is returned directly unless it has its own
 * RecursiveObjectFinder, in which case that finder's results are added in its place.
 * RandomMaterial uses this to expand a tagged object into the objects it should recolor.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class RecursiveObjectFinder : MonoBehaviour 
{
	public GameObject[] objects;
			
	public virtual UnityScript.Lang.Array FindObjects()  {
		UnityScript.Lang.Array foundObjects = new UnityScript.Lang.Array();
		if (objects.Length <= 0) return foundObjects;
		
		
		foreach (GameObject obj in objects) {
			if (!obj) continue;
			
			// An object that has a finder is not added itself, only what its finder returns; null
			// entries and null results are dropped.
			if (obj.GetComponent(typeof(RecursiveObjectFinder))) {
				RecursiveObjectFinder finder = (RecursiveObjectFinder)obj.GetComponent(typeof(RecursiveObjectFinder));
				if (finder) {
					IEnumerator childEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(finder.FindObjects());
					while (childEnumerator.MoveNext()) {
						GameObject insertObj;
						if (childEnumerator.Current is GameObject) {
							insertObj = (GameObject)childEnumerator.Current;
						}
						else {
							insertObj = (GameObject) Boo.Lang.Runtime.RuntimeServices.Coerce(childEnumerator.Current, typeof(GameObject));
						}
						if (insertObj) {
							foundObjects.Add(insertObj);			
						}
					}
				}
			}else{
				foundObjects.Add(obj);
			}
		}
		return foundObjects;
	}
	
	public virtual int ArrayLength()  {
		return objects.Length;
	}
	
	public virtual void Main()  {
	}
}
