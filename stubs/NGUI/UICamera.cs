// Stand-in for NGUI's UICamera, the camera through which the widgets get the mouse: Raycast tells
// whether a screen point is over a collider on the layer of an enabled UICamera (the widgets lie
// in its camera's plane, a unit to a pixel) and keeps the hit in lastHit; selectedObject is the object that has the
// keyboard, an input field when inputHasFocus; currentTouchID is the button of the current event
// (-1 left, -2 right). The host sends the events themselves (OnClick, OnHover(bool),
// OnTooltip(bool), OnPress(bool), OnDrag(Vector2)) to the widget's object.
// UITooltip keeps the text it was asked to show (null: none).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject selectedObject;
	public static RaycastHit lastHit;
	public static int currentTouchID = -1;

	public static bool inputHasFocus
	{
		get { return selectedObject != null && selectedObject.GetComponent(typeof(UIInput)) != null; }
	}

	public static bool Raycast (Vector3 inPos)
	{
		foreach (UnityEngine.Object o in FindObjectsOfType(typeof(UICamera))) {
			UICamera uiCamera = (UICamera)o;
			Camera cam = (Camera)uiCamera.GetComponent(typeof(Camera));
			if (!uiCamera.enabled || cam == null || !cam.enabled) continue;
			// The widgets lie in the camera's plane, a unit to a pixel, the screen's centre at the camera.
			Ray ray = new Ray(cam.transform.position + new Vector3(inPos.x - Screen.width / 2, inPos.y - Screen.height / 2, -1000f), Vector3.forward);
			if (Physics.Raycast(ray, out lastHit, Mathf.Infinity, 1 << uiCamera.gameObject.layer)) return true;
		}
		return false;
	}
}

public static class UITooltip
{
	public static string shownText;

	public static void ShowText (string text) { shownText = text; }
}
