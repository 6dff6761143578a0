/*
 * Randomizes a placed set of props once at Start, then removes itself. It keeps one random member
 * of each exclusive group. It either deletes or jitters each listed object and each RandomDoodad
 * entry within their x, z and yaw ranges. It paints the renderers of each tint group with one
 * randomly chosen color.
 */
using UnityEngine;


[System.Serializable]
public class RandomizeDoodad : MonoBehaviour 
{
	public GameObject[] objects;
	public float xRange;
	public float zRange;
	public float rotRangeDeg;
	public float destructionChance;
	public RandomDoodad[] randomDoodad;
	public RandomDoodadExclusive[] randomDoodadExclusive;
	public RandomTintColor[] randomTintColor;
								
	public virtual void Start()  {
		for (int i = 0; i < randomDoodadExclusive.Length; i++) {
			RandomDoodadExclusive rd = randomDoodadExclusive[i];
			if (rd == null || rd.objects.Length <= 0) continue;
			// The float Range can return its maximum, so the truncated index can equal the count;
			// that case falls back to element 0. With 3 objects, 2.7 gives 2, and 3.0 gives 3,
			// which becomes 0.
			int randObjectIndex = (int)(UnityEngine.Random.Range(0f,rd.objects.Length+0f));
			if (randObjectIndex >= rd.objects.Length) randObjectIndex = 0;
			for (int j = 0; j < rd.objects.Length; j++) {
				// Objects are compared by reference, so repeated entries of the kept object in the
				// same group also survive.
				if (rd.objects[j] != rd.objects[randObjectIndex]) Destroy(rd.objects[j]);
			}
		}
		
		foreach (GameObject obj in objects) {
			if (!obj) continue;
			
			
			// A destructionChance of 0 keeps every object; 0.25 removes about a quarter of them.
			if (UnityEngine.Random.Range(0f,1f) < destructionChance) Destroy(obj);
			else {
				Vector3 objPos = obj.transform.localPosition;
				// Offsets are added to the placed local position, so an xRange of 0.5 moves the
				// object up to 0.5 either way. The rotation then turns it about its own up axis by
				// up to rotRangeDeg in either direction.
				objPos.x += UnityEngine.Random.Range(-1 * xRange, xRange);
				obj.transform.localPosition = objPos;
				objPos = obj.transform.localPosition;
				objPos.z += UnityEngine.Random.Range(-1 * zRange, zRange);
				obj.transform.localPosition = objPos;
				obj.transform.localRotation = obj.transform.localRotation*Quaternion.AngleAxis(UnityEngine.Random.Range(-1 * rotRangeDeg, rotRangeDeg),Vector3.up);
				
			}
		}
		
		foreach (RandomDoodad doodad in randomDoodad) {
			if (doodad == null || !doodad.@object) continue;
			
			if (UnityEngine.Random.Range(0f,1f) < doodad.destructionChance) Destroy(doodad.@object);
			else {
				Vector3 doodadPos = doodad.@object.transform.localPosition;
				doodadPos.x += UnityEngine.Random.Range(-1 * doodad.xRange, doodad.xRange);
				doodad.@object.transform.localPosition = doodadPos;
				doodadPos = doodad.@object.transform.localPosition;
				doodadPos.z += UnityEngine.Random.Range(-1 * doodad.zRange, doodad.zRange);
				doodad.@object.transform.localPosition = doodadPos;
				doodad.@object.transform.localRotation = doodad.@object.transform.localRotation*Quaternion.AngleAxis(UnityEngine.Random.Range(-1 * doodad.rotRangeDeg, doodad.rotRangeDeg),Vector3.up);
				
			}
		}
		
		foreach (RandomTintColor rtc in randomTintColor) {
			
			Color colour = new Color();
			// The integer Range excludes its maximum, so the index is a valid slot whenever colors
			// is non-empty; an empty list is skipped by the length check below.
			int colorIndex = UnityEngine.Random.Range(0,(rtc.colors).Length);
			
			if ((rtc.colors).Length <= 0 || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(rtc.colors[colorIndex],null)) continue;
			
			colour = rtc.colors[colorIndex];
			Renderer r;
			foreach (GameObject obj in rtc.objects) {
				if (rtc.applyToObjectChildren) {
					foreach (Component renderer in obj.GetComponentsInChildren(typeof(Renderer))) {
						r = (Renderer)renderer;
						
						// Both the main material and every material slot of the renderer receive
						// the color.
						if (r.material) r.material.color = colour;
						foreach (Material mat in r.materials){
							mat.color = colour;
						}
					}
				}
				else {
					r = (Renderer)obj.GetComponent(typeof(Renderer));
					if (r) {
						r = (Renderer)obj.GetComponent(typeof(Renderer));
						if (r.material) r.material.color = colour;
						foreach (Material mat in r.materials){
							mat.color = colour;
						}
					}
				}
			}
			
			
		}
		// Only this component is destroyed, so the randomized layout stays and the randomizing
		// never runs again.
		Destroy(this);
	}
	
	public virtual void Main()  {
	}
}
