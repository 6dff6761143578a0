// Stand-in for Unity's Application (LoadLevel builds the scene the host registered under that
// name, at the end of the frame), Resources (what the host registered under a path), Screen,
// Cursor, QualitySettings, Camera (its screen looks straight down at the ground) and the attributes the scripts put on their classes and fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public static class Application
	{
		internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int pendingLevel = -1;
		public static int loadedLevel = -1;
		public static string loadedLevelName = "";
		public static bool quitting;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

		static int IndexOf (string name) { return scenes.FindIndex(s => s.Key == name); }
		public static void LoadLevel (string name)
		{
			if (IndexOf(name) < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else pendingLevel = IndexOf(name);
		}
		public static void LoadLevel (int index) { pendingLevel = index; }
		public static bool CanStreamedLevelBeLoaded (string name) { return IndexOf(name) >= 0; }
		public static float GetStreamProgressForLevel (string name) { return IndexOf(name) >= 0 ? 1f : 0f; }
		/// <summary>
		/// Quit only raises this flag, and frames go on being stepped; a Unity build would close.
		/// </summary>
		public static void Quit () { quitting = true; }

		internal static void LoadPending ()
		{
			if (pendingLevel < 0) return;
			int level = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject go in Engine.Live()) {
				if (go.transform.parent == null && !go.dontDestroyOnLoad) Engine.DestroyNow(go);
			}
			loadedLevel = level;
			loadedLevelName = scenes[level].Key;
			Host.Build(scenes[level].Value);
			foreach (GameObject go in Engine.Live()) go.SendMessage("OnLevelWasLoaded", level, SendMessageOptions.DontRequireReceiver);
		}
		internal static void Reset ()
		{
			scenes.Clear();
			pendingLevel = loadedLevel = -1;
			loadedLevelName = "";
			quitting = false;
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load (string path)
		{
			Object o;
			return assets.TryGetValue(path, out o) ? o : null;
		}
		public static Object[] LoadAll (string path)
		{
			List<Object> found = new List<Object>();
			foreach (KeyValuePair<string, Object> a in assets) if (a.Key.StartsWith(path.TrimEnd('/') + "/")) found.Add(a.Value);
			return found.ToArray();
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen;
		/// <summary>
		/// This is a fixed list of three sizes, where Unity lists the modes the display supports.
		/// </summary>
		public static Resolution[] resolutions = { new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		/// <summary>
		/// The new size holds at once, where Unity switches when the current frame is finished.
		/// </summary>
		public static void SetResolution (int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		public static Texture2D texture;
		/// <summary>
		/// The hotspot and mode are ignored, where Unity uses them to place and draw the cursor.
		/// </summary>
		public static void SetCursor (Texture2D tex, Vector2 hotspot, CursorMode mode) { texture = tex; }
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel () { return level; }
		public static void SetQualityLevel (int index) { level = index; }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = (Camera)go.GetComponent(typeof(Camera));
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		// The screen looks straight down: its centre is under the camera, ten pixels to a unit.
		const float pixelsPerUnit = 10f;
		/// <summary>
		/// Unlike Unity, this ignores the camera's rotation and projection. With a 1280 by 720
		/// screen and the camera at (5, 20, 3), the point (740, 360) gives a ray from (15, 20, 3)
		/// pointing down.
		/// </summary>
		public Ray ScreenPointToRay (Vector3 p)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (p.x - Screen.width / 2) / pixelsPerUnit, c.y, c.z + (p.y - Screen.height / 2) / pixelsPerUnit), Vector3.down);
		}
		public Vector3 WorldToScreenPoint (Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * pixelsPerUnit + Screen.width / 2, (p.z - c.z) * pixelsPerUnit + Screen.height / 2, c.y - p.y);
		}
		public Vector3 WorldToViewportPoint (Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName) {}
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent (Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
