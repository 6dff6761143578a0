// The start: builds the first scene, then reads one command a line and runs frames for it;
// after each it prints the new log lines and the text of every active label.
using System;
using UnityEngine;

public static class Program
{
	public static void Main ()
	{
		Scenes.Register();
		Host.LoadScene(Scenes.First);
		Host.Run(1f);
		Show();
		string line;
		while (!Application.quitting && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			try {
				Run(words);
			} catch (Exception e) {
				Console.WriteLine("? " + e.Message);
			}
			Show();
		}
	}

	static void Run (string[] w)
	{
		switch (w[0]) {
			case "click":
				string name = string.Join(" ", w, 1, w.Length - 1);
				GameObject target = GameObject.Find(name) ?? Labelled(name);
				if (target == null) throw new ArgumentException("nothing active is called " + name);
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				Host.Step();
				break;
			case "key":
				KeyCode key = Key(w[1]);
				Host.KeyDown(key);
				Host.Step();
				Host.KeyUp(key);
				Host.Step();
				break;
			case "hold":
				Host.KeyDown(Key(w[1]));
				Host.Step();
				break;
			case "mouse":
				Vector3 ground = new Vector3(float.Parse(w[1]), 0, float.Parse(w[2]));
				Host.SetMouse(Camera.main ? Camera.main.WorldToScreenPoint(ground) : ground);
				Host.Step();
				break;
			case "wait":
				Host.Run(float.Parse(w[1]));
				break;
			default:
				throw new ArgumentException("commands: click NAME, key KEYCODE, hold KEYCODE, mouse X Z, wait SECONDS, quit");
		}
	}

	// A control the game made itself goes by the text its label shows.
	static GameObject Labelled (string text)
	{
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UILabel))) {
			UILabel label = (UILabel)o;
			if (label.text == text && label.transform.parent) return label.transform.parent.gameObject;
		}
		return null;
	}

	static KeyCode Key (string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	static void Show ()
	{
		foreach (string line in Host.TakeLog()) Console.WriteLine("log: " + line);
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UILabel))) {
			UILabel label = (UILabel)o;
			if (!string.IsNullOrEmpty(label.text)) Console.WriteLine(label.name + ": " + label.text);
		}
		Console.WriteLine("--");
	}
}
