/*
 * Gives an object a minimap marker. Start waits until the HUD is active, instantiates iconPrefab
 * under the minimap with a reset local transform, applies the icon texture and size, registers
 * itself with the minimap and leaves the marker hidden. AddToMinimap and RemoveFromMinimap then
 * show and hide it, and destroying this component destroys the marker.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class MinimapIcon : MonoBehaviour
{
	public Texture icon;
	public GameObject iconPrefab;
	/// <summary>
	/// A size of zero or less keeps the prefab's own texture size.
	/// </summary>
	public int size = -1;
	public bool displayImmediately = true;
	public bool linkToFOW = true;
	
	/////
	// Hidden from Editor
	/////
	[HideInInspector]
	public GameObject GUIObject;
	int minimapArrayIndex = -1;
	
	public virtual System.Collections.IEnumerator Start ()
	{
		// hold up until MasterGUI's fully instantiated.
		while(MasterGUI.masterGUI.hud.active == false)
			yield return null;

		if(iconPrefab)
		{
			GUIObject = (GameObject)Instantiate(iconPrefab, transform.position, transform.rotation);
			GUIObject.transform.parent = MasterGUI.masterGUI.hud.minimap.transform;
			GUIObject.transform.localPosition = Vector3.zero;
			GUIObject.transform.localEulerAngles = Vector3.zero;
			GUIObject.transform.localScale = Vector3.one;
			if(GUIObject.GetComponent(typeof(UITexture)))
			{
				if(icon) ((UITexture)GUIObject.GetComponent(typeof(UITexture))).mainTexture = icon;
				if(size > 0)
				{
					((UITexture)GUIObject.GetComponent(typeof(UITexture))).width = size;
					((UITexture)GUIObject.GetComponent(typeof(UITexture))).height = size;
				}
			}
			minimapArrayIndex = MasterGUI.masterGUI.hud.minimap.AddToMinimap(this);
			GUIObject.active = false;
		}
		// With linkToFOW set, Start never shows the marker; it stays hidden until AddToMinimap is
		// called.
		if(linkToFOW)
			displayImmediately = false;
		if(displayImmediately)
		{
			yield return null; // give FOW a chance to set things up
			AddToMinimap();
		}
	}
	
	public virtual void AddToMinimap()
	{
		if(GUIObject) // add it
		{
			GUIObject.active = true;
			// Restarting each tweener replays its animation every time the marker is shown.
			foreach(UITweener tweener in GUIObject.GetComponents(typeof(UITweener)))
			{
				tweener.ResetToBeginning();
			}
		} else
			Debug.Log("you need to add a GUIObject for minimap icon of " + this.gameObject);

	}
	
	public virtual void RemoveFromMinimap()
	{
		if(GUIObject)
			GUIObject.active = false;
	}

	public virtual void UpdateIcon(Texture newIcon)
	{
		icon = newIcon;
		// A null texture leaves the current one unchanged.
		if(GUIObject && GUIObject.GetComponent(typeof(UITexture)) && icon)
			((UITexture)GUIObject.GetComponent(typeof(UITexture))).mainTexture = icon;
	}
	
	public virtual void UpdateSize(int newSize)
	{
		size = newSize;
		if(GUIObject && GUIObject.GetComponent(typeof(UITexture)) && size > 0)
		{
			((UITexture)GUIObject.GetComponent(typeof(UITexture))).width = size;
			((UITexture)GUIObject.GetComponent(typeof(UITexture))).height = size;
		}
	}

	public virtual void OnDestroy()
	{
		Destroy(GUIObject);
	}
}
