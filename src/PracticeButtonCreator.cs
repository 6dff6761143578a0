/*
 * Runs only on the server: it waits for the level to start, then creates the practice-button GUI
 * from the prefab and attaches it to the HUD's practice-button mount.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class PracticeButtonCreator : MonoBehaviour 
{
	public GameObject practiceButtonGUIPrefab;
	GameObject practiceButtonGUIObject;
		
	
	public virtual void Awake()  {
		StartCoroutine( AwakeRoutine() );
	}
	
	public virtual IEnumerator AwakeRoutine()  {
				
		if( Network.isServer )
		{
			// Checked once per frame; the manager test comes first, so levelStarted is never read
			// from a missing instance.
			while( !LevelManager.levelManager || !LevelManager.levelManager.levelStarted )
				yield return null;			

			practiceButtonGUIObject = (GameObject) Instantiate( practiceButtonGUIPrefab, Vector3.zero, Quaternion.identity );
			practiceButtonGUIObject.transform.parent = MasterGUI.masterGUI.hud.practiceButtonsMount;
			// The local transform is reset after parenting, so the button sits at the mount's
			// origin, unrotated and at unit scale.
			practiceButtonGUIObject.transform.localPosition = Vector3.zero;
			practiceButtonGUIObject.transform.localEulerAngles = Vector3.zero;
			practiceButtonGUIObject.transform.localScale = Vector3.one;
		}
	}
	
	public virtual void Main()  {
	}
}
