// Stand-in for Unity's Input, KeyCode and the IMGUI Event: the keys down, held and up and the
// mouse position are what the host set for the frame (Host.KeyDown/KeyUp/SetMouse).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, A, C, D, E, F, G, J, Q, R, S, T, V, W, X, Y, Z, Space, Return, Tab, Escape, LeftShift, Minus, Equals,
		UpArrow, DownArrow, LeftArrow, RightArrow, Keypad0, Keypad5, Keypad7, Keypad9, Mouse0, Mouse1
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		public static bool GetKey (KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown (KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp (KeyCode key) { return up.Contains(key); }

		internal static void Set (KeyCode key, bool pressed)
		{
			if (pressed) { if (held.Add(key)) down.Add(key); }
			else if (held.Remove(key)) up.Add(key);
			Event.current.type = pressed ? EventType.KeyDown : EventType.KeyUp;
			Event.current.keyCode = key;
		}
		internal static void EndFrame ()
		{
			down.Clear();
			up.Clear();
			Event.current = new Event();
		}
		internal static void Reset ()
		{
			held.Clear();
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public enum EventType { Repaint, KeyDown, KeyUp }

	// The event OnGUI sees this frame: the last key the host pressed or released, else a repaint.
	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
		public KeyCode keyCode = KeyCode.None;
	}
}
