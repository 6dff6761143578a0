/*
 * Removes its object after lifeSpan seconds. The timer starts on Start when automatic is set, or
 * when DestroyObject is called. After the delay, the object is either deactivated or passed
 * through an optional sink or fade lasting destroyEffectDuration. The object then spawns
 * chainedPrefab and is destroyed, or is handed to CharacterStatus.DieDestroyObject if that
 * component is present. Loading a level also destroys the object when forceDestroyOnLoad is set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TimedSelfDestruct : MonoBehaviour
{
	public bool automatic=true;
	public bool setInactiveInstead;
	public float lifeSpan=0.30f;
	public GameObject chainedPrefab;
	public float destroyEffectDuration=1.00f;
	public bool fallThroughFloor;
	public float fallDistance=1.00f;
	public bool phaseOut;
	public float phaseFactor=0.95f;
	public bool forceDestroyOnLoad=true;
	
	public void Start ()
	{
		if(!automatic){
			return;
		}
		
		DestroyObject();
	}
	
	public void DestroyObject ()
	{
		StartCoroutine(DestroyObject(lifeSpan));
	}
	
	public IEnumerator DestroyObject (float delay)
	{
		yield return (new WaitForSeconds(delay));
		
		if (setInactiveInstead){
			gameObject.active = false;
			// Deactivating skips the effects, the chained prefab and the destroy.
			yield break;
		}
		
		if (fallThroughFloor){
			for(float start = Time.time; Time.time < start+destroyEffectDuration; ){
				// Each frame moves down by destroyEffectDuration*deltaTime of fallDistance; with a
				// duration of 1 at 60 fps, that totals about fallDistance in one second.
				float yDepth = Mathf.Lerp(transform.position.y, (transform.position.y - fallDistance), (destroyEffectDuration*Time.deltaTime));
				Vector3 tempPos = transform.position;
				tempPos.y = yDepth;
				transform.position = tempPos;
				yield return (null);
			}
		}
		else if (phaseOut){
			
			Component[] renderers = GetComponentsInChildren(typeof(Renderer));
			foreach(Renderer r in renderers){
				// The shaders are swapped first so that the alpha changes below are visible.
				foreach (Material m in r.materials) m.shader = Shader.Find("Transparent/Diffuse");
			}
			
			for(float start = Time.time; Time.time < start+destroyEffectDuration; ){
				foreach(Renderer r in renderers){
					// Renderers destroyed during the fade are skipped.
					if (r){
						for(int i=0; i<r.materials.Length; i++){
							// Alpha is multiplied every frame, so it decays geometrically: 0.95
							// over 60 frames leaves about 5% of the starting value.
							float alpha =(r.materials[i].color.a * phaseFactor);
							Color tempCol = r.materials[i].color;
							tempCol.a = alpha;
							r.materials[i].color = tempCol;
						}
					}
				}
				yield return (null);
			}
		}
		
		if (chainedPrefab) Instantiate(chainedPrefab, transform.position, Quaternion.identity);
		if (GetComponent(typeof(CharacterStatus))) StartCoroutine((GetComponent(typeof(CharacterStatus)) as CharacterStatus).DieDestroyObject());
		else Destroy(gameObject);
	}
	
	public void OnLevelWasLoaded (int level)
	{
		if (forceDestroyOnLoad) Destroy(gameObject);
	}
}
