/*
 * Recolors a model for a team. The color number picks a folder name and a Color, which are used to
 * load per-renderer textures and the minimap icon from Resources and to create the ping arrow.
 */
using System;
using UnityEngine;

[Serializable]
public class ModelColor : MonoBehaviour
{
	public string[] textureGroupFolderPath;
	public SkinnedMeshRenderer[] skinnedMeshRenderers;
	public string colorMinimapPath;
	public SkinnedMeshRenderer pingArrowSMR;
	
	public virtual void ChangeColor(int color)
	{
		string colorPath = null;
		Color colorToChange = default(Color);
		switch(color)
		{
		case (int)TeamColor.Green:
			colorPath = "Green";
			colorToChange = Color.green;
			break;
		case (int)TeamColor.Yellow:
			colorPath = "Yellow";
			colorToChange = Color.yellow;
			break;
		case (int)TeamColor.Blue:
			colorPath = "Blue";
			colorToChange = Color.blue;
			break;
		case (int)TeamColor.Red:
			colorPath = "Red";
			colorToChange = Color.red;
			break;
		case (int)TeamColor.White:
			colorPath = "White";
			colorToChange = Color.white;
			break;
		case (int)TeamColor.Black:
			colorPath = "Black";
			colorToChange = Color.black;
			break;
		// Any number outside the listed team colors falls back to white.
		default:
			colorPath = "White";
			colorToChange = Color.white;
			break;
		}
		
		for(int i = 0; i < skinnedMeshRenderers.Length; i++)
		{
			// Renderer i uses textureGroupFolderPath[i], so for Red it loads
			// textureGroupFolderPath[i] + "/Red". Renderers without a matching path entry, and
			// textures that fail to load, are left unchanged.
			if(i < textureGroupFolderPath.Length)
			{
				Texture tex = (Texture)Resources.Load(string.Empty + textureGroupFolderPath[i] + "/" + colorPath);
				if(tex)
					skinnedMeshRenderers[i].material.mainTexture = tex;
			}
		}
		
		Texture minimapTex = (Texture)Resources.Load(string.Empty + colorMinimapPath + "/" + colorPath);
		// The minimap texture is applied only when both the texture and a MinimapIcon exist.
		if(minimapTex)
			if(GetComponent(typeof(MinimapIcon)))
				((MinimapIcon)GetComponent(typeof(MinimapIcon))).UpdateIcon(minimapTex);

		if(GetComponent(typeof(CharacterInput)))
			((CharacterInput)GetComponent(typeof(CharacterInput))).CreatePingArrow(colorToChange, "MinimapIcons/Ping/" + colorPath);
	}
}
