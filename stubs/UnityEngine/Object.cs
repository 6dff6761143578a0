// Stand-in for Unity's object model: Object (Instantiate with Unity's copy rules, Destroy at the
// end of the frame, a destroyed object equal to null), GameObject, Component, Behaviour and
// MonoBehaviour (coroutines, Invoke, messages). The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		static int nextInstanceID = 1;
		[NonSerialized] int instanceID = nextInstanceID++;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID () { return instanceID; }
		public override string ToString () { return name + " (" + GetType().Name + ")"; }
		public override bool Equals (object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode () { return instanceID; }

		static bool IsNull (Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull(o); }

		public static Object Instantiate (Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static void Destroy (Object obj) { Destroy(obj, 0f); }
		public static void Destroy (Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyObject (Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate (Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad (Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			go.transform.root.gameObject.dontDestroyOnLoad = true;
		}
		// Like Unity's, an array of the type asked for.
		internal static System.Array Typed<T> (List<T> items, Type type)
		{
			System.Array a = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
			return a;
		}
		public static Object FindObjectOfType (Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.Live()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return (Object[])Typed(found, type);
		}
	}

	public sealed partial class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool isAsset, dontDestroyOnLoad;
		[NonSerialized] bool m_Active = true;
		public int layer;
		/// <summary>
		/// Any string is taken as a tag here, while Unity throws when a tag that is not defined in
		/// the project is set.
		/// </summary>
		public string tag = "Untagged";

		public GameObject () : this("New Game Object") {}
		public GameObject (string name, params Type[] types)
		{
			this.name = name;
			isAsset = Engine.buildingAssets;
			components.Add(new Transform());
			components[0].gameObject = this;
			Engine.Register(this);
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.m_Active) return false;
				return !destroyed;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive (bool value)
		{
			if (m_Active == value) return;
			bool before = activeInHierarchy;
			m_Active = value;
			if (before != activeInHierarchy) Engine.ActivationChanged(this, !before);
		}
		public void SetActiveRecursively (bool value)
		{
			foreach (Transform t in transform.GetComponentsInChildren(typeof(Transform), true)) t.gameObject.SetActive(value);
		}
		public bool CompareTag (string t) { return tag == t; }
		public ParticleSystem particleSystem { get { return (ParticleSystem)GetComponent(typeof(ParticleSystem)); } }
		public GUIText guiText { get { return (GUIText)GetComponent(typeof(GUIText)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public HideFlags hideFlags;
		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }

		public Component GetComponent (Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T> () where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent (string type)
		{
			foreach (Component c in components) for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return c;
			return null;
		}
		public Component[] GetComponents (Type type) { return (Component[])Typed(components.FindAll(c => type.IsInstanceOfType(c)), type); }
		public Component GetComponentInChildren (Type type)
		{
			foreach (Component c in GetComponentsInChildren(type)) return c;
			return null;
		}
		public Component[] GetComponentsInChildren (Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren (Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(transform, type, includeInactive, found);
			return (Component[])Typed(found, type);
		}
		public T[] GetComponentsInChildren<T> (bool includeInactive) where T : Component
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c);
		}
		public T[] GetComponentsInChildren<T> () where T : Component { return GetComponentsInChildren<T>(false); }
		static void Collect (Transform t, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components) if (type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform child in t.children) Collect(child, type, includeInactive, found);
		}

		public Component AddComponent (Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}
		public Component AddComponent (string type) { return AddComponent(Engine.FindType(type)); }
		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		public void SendMessage (string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options); }
		public void SendMessage (string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options); }
		public void BroadcastMessage (string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage (string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage (string methodName, SendMessageOptions options) { Engine.Broadcast(this, methodName, null, false, options); }
		public void BroadcastMessage (string methodName, object value, SendMessageOptions options) { Engine.Broadcast(this, methodName, value, true, options); }

		public static GameObject Find (string name)
		{
			foreach (GameObject go in Engine.Live()) {
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/")) {
					string path = name.TrimStart('/');
					int slash = path.IndexOf('/');
					if (go.transform.parent == null && go.name == path.Substring(0, slash)) {
						Transform t = go.transform.Find(path.Substring(slash + 1));
						if (t != null) return t.gameObject;
					}
				} else if (go.name == name) return go;
			}
			return null;
		}
		public static GameObject FindWithTag (string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject FindGameObjectWithTag (string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			List<GameObject> found = new List<GameObject>();
			// A tag that is not defined gives an empty array here, and FindWithTag then gives
			// null, while Unity throws for such a tag.
			foreach (GameObject go in Engine.Live()) if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}
	}

	public partial class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } internal set { m_GameObject = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool active { get { return gameObject.active; } set { gameObject.active = value; } }
		public bool CompareTag (string t) { return gameObject.tag == t; }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Light light { get { return (Light)GetComponent(typeof(Light)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
		public Component GetComponent (Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent (string type) { return gameObject.GetComponent(type); }
		public Component[] GetComponents (Type type) { return gameObject.GetComponents(type); }
		public Component GetComponentInChildren (Type type) { return gameObject.GetComponentInChildren(type); }
		public Component[] GetComponentsInChildren (Type type) { return gameObject.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren (Type type, bool includeInactive) { return gameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T> () where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage (string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage (string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage (string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage (string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage (string methodName) { gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage (string methodName, object value) { gameObject.BroadcastMessage(methodName, value); }
		public void BroadcastMessage (string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage (string methodName, object value, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	/// <summary>
	/// This enum has only two values, and HideAndDontSave is 1 here, while Unity's HideFlags is a
	/// flags enum in which HideAndDontSave is 61, a mix of its hiding and not-saving flags.
	/// </summary>
	public enum HideFlags { None, HideAndDontSave }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine_Auto (IEnumerator routine) { return StartCoroutine(routine); }
		public Coroutine StartCoroutine (string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine (string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value, value != null);
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine (string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopAllCoroutines () { Engine.StopCoroutines(this, null); }
		public void Invoke (string methodName, float time) { Engine.Invoke(this, methodName, time, -1f); }
		public void InvokeRepeating (string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke () { Engine.CancelInvoke(this, null); }
		public void CancelInvoke (string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking (string methodName) { return Engine.IsInvoking(this, methodName); }
		public static void print (object message) { Debug.Log(message); }
	}

	public class YieldInstruction {}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal int yieldFrame;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction {}
	public sealed class WaitForFixedUpdate : YieldInstruction {}
}
