using UnityEngine;
using System.Collections;

// The arrow over an objective or a ping: turned on and off with its minimap icon, coloured for its owner.
[System.Serializable]
public class ObjectiveArrow : MonoBehaviour
{
	public virtual void TurnOn()
	{
		gameObject.SetActive(true);
		
		MinimapIcon minimapIcon = (MinimapIcon)GetComponent(typeof(MinimapIcon));
		// Calling it only once the icon exists avoids the missing-GUIObject log.
		if (minimapIcon && minimapIcon.GUIObject)
			minimapIcon.AddToMinimap();
	}
	
	public virtual void TurnOff()
	{
		MinimapIcon minimapIcon = (MinimapIcon)GetComponent(typeof(MinimapIcon));
		if (minimapIcon)
			minimapIcon.RemoveFromMinimap();
		
		gameObject.SetActive(false);
	}
	
	//turn on once the minimap icon has its place on the minimap
	public virtual IEnumerator InitializeOn()
	{
		MinimapIcon minimapIcon = (MinimapIcon)GetComponent(typeof(MinimapIcon));
		// Waits only while a prefab exists but its icon has not been built yet. Without a prefab
		// or MinimapIcon, it turns on at once.
		while (minimapIcon && minimapIcon.iconPrefab && !minimapIcon.GUIObject)
			yield return null;
		
		TurnOn();
	}
	
	public virtual void SetArrowColor(Color color)
	{
		// Setting .material gives each renderer its own material, so other arrows keep their
		// colour.
		foreach (Renderer arrowRenderer in GetComponentsInChildren(typeof(Renderer)))
			arrowRenderer.material.color = color;
	}
	
	public virtual void SetMinimapIcon(string path)
	{
		MinimapIcon minimapIcon = (MinimapIcon)GetComponent(typeof(MinimapIcon));
		if (minimapIcon)
			minimapIcon.UpdateIcon((Texture)Resources.Load(path));
	}
}
