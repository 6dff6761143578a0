/*
 * A minimap icon that also stores a line's endpoints, color and width. The two-argument overload
 * changes only the endpoints and keeps the earlier color and width.
 */
using System;
using UnityEngine;

[Serializable]
public class MinimapLineIcon : MinimapIcon
{
	public Vector3 lineStart;
	public Vector3 lineEnd;
	public Color lineColor;
	public float lineWidth = 1f;
	
	public virtual void SetLineParams(Vector3 start, Vector3 end)
	{
		lineStart = start;
		lineEnd = end;
	}
	
	public virtual void SetLineParams(Vector3 start, Vector3 end, Color color, float width)
	{
		lineStart = start;
		lineEnd = end;
		lineColor = color;
		lineWidth = width;
	}
}
