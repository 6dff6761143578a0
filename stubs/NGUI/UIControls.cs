// Stand-in for NGUI's controls: UIButton, UIToggle, UISlider, UIPopupList and UIInput hold the
// value they show; a click flips a toggle. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {}

public class UIToggle : MonoBehaviour
{
	public bool value;

	void OnClick () { value = !value; }
}

public class UISlider : MonoBehaviour
{
	public float value = 1f;
}

// A click on the list chooses its next item (the list that opens and the choice in one).
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value;

	void OnClick () { if (items.Count > 0) value = items[(items.IndexOf(value) + 1) % items.Count]; }
}

// An input takes what is typed while it is selected; Return submits it: as NGUI's input does, it
// sends functionName to its eventReceiver (the scene wires them).
public class UIInput : MonoBehaviour
{
	public string value = "";
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	[System.NonSerialized] bool selected;

	void Update ()
	{
		if (selected && UICamera.selectedObject == gameObject && Input.GetKeyDown(KeyCode.Return) && eventReceiver)
			eventReceiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		selected = UICamera.selectedObject == gameObject;
	}
}

// NGUI's UIButtonMessage, with which a scene wires a button: a click on its object sends
// functionName to target.
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick ()
	{
		if (target) target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
