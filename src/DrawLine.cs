/*
 * Draws a straight line in immediate-mode GUI by stretching and rotating one shared 1x1 white
 * texture. Every overload fills in GUI.contentColor or a width of 1 and ends in the point-to-point
 * version, which swaps GUI.matrix and GUI.color for the draw and restores both afterwards. The
 * Rect overloads use the rect's diagonal, from its top-left corner to its bottom-right corner.
 */
using UnityEngine;

[System.Serializable]
public class DrawLine : MonoBehaviour {
	[System.NonSerialized]
	static public Texture2D lineTex;
	
	public static void Draw(Rect rect) {
		Draw(rect, GUI.contentColor, 1.0f);
	}
	public static void Draw(Rect rect, Color color) {
		Draw(rect, color, 1.0f);
	}
	public static void Draw(Rect rect, float width) {
		Draw(rect, GUI.contentColor, width);
	}
	public static void Draw(Rect rect, Color color, float width) {
		Vector2 pointA = new Vector2(rect.x, rect.y);
		Vector2 pointB = new Vector2(rect.x + rect.width, rect.y + rect.height);
		
		Draw(pointA, pointB, color, width);	
	}
	public static void Draw(Vector2 pointA, Vector2 pointB) {
		Draw(pointA, pointB, GUI.contentColor, 1.0f);
	}
	public static void Draw(Vector2 pointA, Vector2 pointB, Color color) {
		Draw(pointA, pointB, color, 1.0f);
	}
	public static void Draw(Vector2 pointA, Vector2 pointB, float width) {
		Draw(pointA, pointB, GUI.contentColor, width);
	}
	public static void Draw(Vector2 pointA, Vector2 pointB, Color color, float width) {
		Matrix4x4 matrix = GUI.matrix;
		// Identity so the points are read as raw screen coordinates whatever matrix the caller had
		// set; the saved matrix is put back after drawing.
		GUI.matrix = Matrix4x4.identity;
		
		if(!lineTex) {
			lineTex = new Texture2D(1,1);
			lineTex.SetPixel(0,0,Color.white);
			lineTex.Apply();
		}
		
		Color savedColor = GUI.color;
		GUI.color = color;
		
		Vector2 offset = new Vector2(0, -20); //These are required to fix an offset bug
		offset += new Vector2(0, 0.5f);
		
		Quaternion rotation = Quaternion.FromToRotation(Vector2.right, pointB - pointA);
		// Scales the unit rect to length by width and rotates it to the segment, e.g. A=(0,0),
		// B=(3,4) gives a 5-long quad.
		Matrix4x4 trs = Matrix4x4.TRS(pointA, rotation, new Vector3((pointB - pointA).magnitude, width, 1));
		Matrix4x4 translation = Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one);
		Matrix4x4 itranslation = Matrix4x4.TRS(-offset, Quaternion.identity, Vector3.one);
		
		// Applied right to left: shift by offset, place the quad, then undo the shift.
		GUI.matrix = itranslation * trs * translation;
		GUI.DrawTexture(new Rect(0,0,1,1), lineTex);
		GUI.matrix = matrix;
		GUI.color = savedColor;
	}
}
