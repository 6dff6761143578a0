// What the Unity editor does for the host: makes the objects of a scene or a prefab, gives a
// script the widgets and child objects its fields name, and wires buttons to their handlers.
using System;
using System.Reflection;
using UnityEngine;

public static class Builder
{
	public static GameObject Obj (string name, Transform parent, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		if (parent != null) {
			go.transform.parent = parent;
			go.layer = parent.gameObject.layer;
		}
		return go;
	}

	public static T Add<T> (string name, Transform parent) where T : Component
	{
		return (T)Obj(name, parent, typeof(T)).GetComponent(typeof(T));
	}

	// Each empty public field of the script that holds a GameObject, a Transform, a widget or another
	// script of the game's GUI gets an object of its own under the script's, named after the field;
	// those scripts are filled the same way. Arrays and the fields named in skip are left to the caller.
	public static void Fill (Component c, params string[] skip)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (Array.IndexOf(skip, f.Name) >= 0 || f.GetValue(c) as UnityEngine.Object) continue;
			Type t = f.FieldType;
			if (t == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.transform));
			else if (t == typeof(Transform)) f.SetValue(c, Obj(f.Name, c.transform).transform);
			else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) {
				// a fading tween fades the widget beside it
				Component part = Obj(f.Name, c.transform, t == typeof(TweenAlpha) ? new[] { typeof(UISprite), t } : new[] { t }).GetComponent(t);
				f.SetValue(c, part);
				if (t.Assembly == c.GetType().Assembly && t.Assembly != typeof(GameObject).Assembly) Fill(part);
			}
		}
	}

	// A button: a click on it sends the handler's name to the target, as a scene's UIButtonMessage does.
	public static GameObject Button (string name, Transform parent, Component target, string handler)
	{
		GameObject go = Obj(name, parent, typeof(UIButton), typeof(BoxCollider));
		UIButtonMessage message = (UIButtonMessage)go.AddComponent(typeof(UIButtonMessage));
		message.target = target.gameObject;
		message.functionName = handler;
		Add<UILabel>(name + " Label", go.transform).text = name;
		return go;
	}
}
