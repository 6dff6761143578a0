/*
 * Sets a static reference to itself on Awake so other code can reach it. It shows tooltip text,
 * optionally after setting the label's width and pivot.
 */
using UnityEngine;

[System.Serializable] public class GUITooltipManager : MonoBehaviour {
	[System.NonSerialized]
	[HideInInspector]
	public static GUITooltipManager guiTooltipManager;

	public UILabel label;
	
	public void Awake(){
		guiTooltipManager = this;
	}
	
	public void ShowText(string text){
		UITooltip.ShowText(text);
	}
	
	public void ShowText(string text, int width, UIWidget.Pivot pivot){
		label.width = width;
		label.rawPivot = pivot;
		ShowText(text);
	}
}
