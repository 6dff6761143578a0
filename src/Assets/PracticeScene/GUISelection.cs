using UnityEngine;

[System.Serializable]
public class GUISelection : MonoBehaviour 
{
	public GameObject select1;
	public GameObject select3;
	public GameObject selectItem;
	public GameObject selectedUnitStuff;
	
	public GUIHealthBar health;
	public GUIHealthBar shields;
	public GUIHealthBar energy;
	
	public UILabel[] labels;
	
	public UITexture portrait;
	public UILabel levelLabel;
	
	public UILabel selectItemLabel;
}
