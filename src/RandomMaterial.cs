/*
 * Gives tagged child objects random materials and keeps every peer in step through buffered RPCs.
 * SetAndAssignMaterial first broadcasts the room setting, and the handler for that setting loads
 * randMats from the level data library and raises isReadyToAssign. The server then sends an index
 * and a random ratio for each randMats entry. Each receiver maps the ratio to a material and
 * applies it to the renderers of that entry's tagged children, expanding any child that has a
 * RecursiveObjectFinder.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
[RequireComponent(typeof(NetworkView))]
public class RandomMaterial : MonoBehaviour 
{
	public RandMat[] randMats;

	/// <summary>
	/// Set only by SetRandomMaterialType; both coroutines wait on it, so material RPCs that arrive
	/// before the setting wait until randMats is loaded.
	/// </summary>
	bool isReadyToAssign = false;
	
	public virtual IEnumerator ServerAssignMat()  {
		// True on the server, and also when not networked at all, but only if a NetworkView is
		// attached.
		if (!Network.isClient && networkView) {				
			while (!LevelDataLibrary.levelDataLibrary || !LevelManager.levelManager || !isReadyToAssign)
				yield return (null);
			for (int i = 0; i < randMats.Length; i++) {
				// A ratio is sent instead of a material, so each receiver resolves the material
				// from its own library; AllBuffered also replays it to peers that join later.
				float matIndexRatio = UnityEngine.Random.Range(0f, 1f);
				networkView.RPC("AssignMaterial",RPCMode.AllBuffered,new object[]{i,matIndexRatio});
			}
		}
	}
	
	[RPC]
	public virtual IEnumerator AssignMaterial( int tagIndex , float matIndexRatio )  {
		//Assign a random material
		while (!isReadyToAssign)
			yield return (null);
		// An out-of-range index, a null entry or a missing library ends the coroutine with nothing
		// changed.
		if (!LevelDataLibrary.levelDataLibrary || (tagIndex >= randMats.Length) || randMats[tagIndex] == null)
			yield break;
		RandMat randMat = randMats[tagIndex];
		Material mat = LevelDataLibrary.levelDataLibrary.DetermineMaterialFromRatio(randMat.materialLabel,matIndexRatio);
		if (!mat) yield break;
			
		UnityScript.Lang.Array taggedObjects = new UnityScript.Lang.Array();
		// GetComponentsInChildren includes this object's own transform, so a matching tag on the
		// root is also picked up.
		Component[] transforms = GetComponentsInChildren(typeof(Transform));
		foreach (Component t in transforms) {
			if (t.gameObject.tag == randMat.objectTag) {
				taggedObjects.Add(t.gameObject);
			}
		}
		if (taggedObjects.length <= 0) yield break;
		IEnumerator taggedEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(taggedObjects);
		while (taggedEnumerator.MoveNext()) {
			object current = taggedEnumerator.Current;
			if (!(current is GameObject))
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(GameObject));
			GameObject obj = (GameObject)current;
			
			UnityScript.Lang.Array randMatGameObjects = new UnityScript.Lang.Array();
			
			if (obj && obj.GetComponent(typeof(RecursiveObjectFinder))) {
				RecursiveObjectFinder finder = (RecursiveObjectFinder)obj.GetComponent(typeof(RecursiveObjectFinder));
				if (finder)
					randMatGameObjects = finder.FindObjects();
			}
			else {
				randMatGameObjects.Add(obj);
			}
			
			IEnumerator foundEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(randMatGameObjects);
			while (foundEnumerator.MoveNext()) {
				object found = foundEnumerator.Current;
				if (!(found is GameObject))
					found = Boo.Lang.Runtime.RuntimeServices.Coerce(found, typeof(GameObject));
				GameObject foundObject = (GameObject)found;
				if (!foundObject) {
					continue;
				}
				
				
				// Every child renderer of each found object gets the same material; a renderer
				// whose current material is null is left as it is.
				Component[] trueRenderers = foundObject.GetComponentsInChildren(typeof(Renderer));
				if (trueRenderers == null) {
					
					continue;
				}
				foreach (Component item in trueRenderers) {
					Renderer trueRenderer = (Renderer) item;
					if (trueRenderer.material)
						trueRenderer.material = mat;
				}
			}
		}
	}
	
	[RPC]
	public virtual IEnumerator SetRandomMaterialType( int settingInt )  {
		CustomRoomSetting setting = (CustomRoomSetting)settingInt;

		while (!LevelManager.levelManager || !LevelDataLibrary.levelDataLibrary)
			yield return (null);
		randMats = LevelDataLibrary.levelDataLibrary.SettingToMaterial(setting);
		isReadyToAssign = true;
	}
	
	public virtual void SetAndAssignMaterial( CustomRoomSetting setting )  {
		networkView.RPC( "SetRandomMaterialType", RPCMode.AllBuffered, new object[]{(int)setting});
		StartCoroutine( ServerAssignMat() );
	}
	
	public virtual void Main()  {
	}
}
