// Stand-in for NGUI's controls: UIButton, UIToggle, UISlider, UIPopupList and UIInput hold the
// value they show. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UISlider : MonoBehaviour
{
	public float value = 1f;
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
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
