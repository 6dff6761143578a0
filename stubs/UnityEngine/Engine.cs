// Stand-in for the inside of the Unity player: the list of live objects, the frame loop and
// its messages (Awake, OnEnable, Start, OnMouseOver, Update, LateUpdate, OnGUI, OnDisable, OnDestroy),
// coroutines, Invoke, SendMessage/BroadcastMessage, Instantiate's copy, Destroy at the end of
// the frame. Host is the host's side of it: it steps frames, sets the input of a frame,
// registers scenes and resources and reads the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool buildingAssets;
		internal static int loading;
		internal static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
		internal static List<Invocation> invocations = new List<Invocation>();
		internal static List<string> log = new List<string>();
		internal static float time, deltaTime, timeScale = 1f, realtime, unscaledDeltaTime;
		internal static int frameCount;
		static Dictionary<string, List<MethodInfo>> methods = new Dictionary<string, List<MethodInfo>>();

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string methodName;
			public float at, repeat;
		}

		internal static void Register (GameObject go) { if (!go.isAsset) objects.Add(go); }
		internal static List<GameObject> Live () { return objects.FindAll(go => !go.destroyed); }

		static IEnumerable<MonoBehaviour> Behaviours (GameObject root, bool activeOnly)
		{
			foreach (Component c in root.GetComponentsInChildren(typeof(MonoBehaviour), !activeOnly)) yield return (MonoBehaviour)c;
		}

		internal static List<Component> builtAssets = new List<Component>();

		internal static void Added (Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (c.gameObject.isAsset) builtAssets.Add(c);
			if (mb == null || c.gameObject.isAsset) return;
			if (loading > 0) pendingAwake.Add(mb);
			else if (c.gameObject.activeInHierarchy) Awaken(mb);
		}

		static void Awaken (MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Message(mb, "Awake");
			if (mb.enabled && !mb.destroyed) Message(mb, "OnEnable");
		}

		internal static void FinishLoading ()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>(pendingAwake);
			pendingAwake.Clear();
			foreach (MonoBehaviour mb in list) Deserialize(mb);
			foreach (MonoBehaviour mb in list) Awaken(mb);
		}

		// What a scene or prefab holds comes through Unity's serializer, which leaves no null string,
		// array or plain class in a serialized field.
		internal static void Deserialize (Component c) { CopyFields(c, c, new Dictionary<Object, Object>(), 0); }

		internal static void ActivationChanged (GameObject go, bool nowActive)
		{
			if (go.isAsset) return;
			foreach (MonoBehaviour mb in new List<MonoBehaviour>(Behaviours(go, false))) {
				if (mb.gameObject.activeInHierarchy != nowActive) continue;
				if (nowActive) {
					if (!mb.awoken) { if (loading == 0) Awaken(mb); }
					else if (mb.enabled) Message(mb, "OnEnable");
				} else if (mb.awoken) {
					if (mb.enabled) Message(mb, "OnDisable");
					StopCoroutines(mb, null);
				}
			}
		}

		internal static void EnabledChanged (Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			Message(mb, mb.enabled ? "OnEnable" : "OnDisable");
		}

		// Instantiate: the hierarchy is cloned, serialized fields (public, not [NonSerialized]) copied, references inside the
		// clone point at the clones.
		internal static Object Clone (Object original, Vector3? position, Quaternion? rotation)
		{
			Component comp = original as Component;
			GameObject source = comp != null ? comp.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source.transform, null, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
			}
			root.transform.position = position ?? source.transform.position;
			root.transform.rotation = rotation ?? source.transform.rotation;
			if (loading > 0) pendingAwake.AddRange(Behaviours(root, false));
			else foreach (MonoBehaviour mb in new List<MonoBehaviour>(Behaviours(root, true))) Awaken(mb);
			return comp != null ? map[comp] : root;
		}

		static GameObject CloneTree (Transform t, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject src = t.gameObject;
			bool assets = buildingAssets;
			buildingAssets = false;
			GameObject go = new GameObject(src.name);
			buildingAssets = assets;
			go.layer = src.layer;
			go.tag = src.tag;
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			map[t] = go.transform;
			for (int i = 1; i < src.components.Count; i++) {
				Component c = (Component)Activator.CreateInstance(src.components[i].GetType(), true);
				c.gameObject = go;
				go.components.Add(c);
				map[src.components[i]] = c;
			}
			if (parent != null) {
				go.transform.parent = parent;
			}
			foreach (Transform child in t.children) CloneTree(child, go.transform, map);
			return go;
		}

		static bool IsEngineType (Type t) { return t.Assembly == typeof(Engine).Assembly; }

		static void CopyFields (object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral || f.IsInitOnly) continue;
					// A script's non-public fields are never copied, where Unity's serializer also
					// takes private fields marked SerializeField.
					if (!IsEngineType(t) && !f.IsPublic) continue;
					object v;
					if (CopyValue(f.GetValue(src), f.FieldType, map, depth, out v)) f.SetValue(dst, v);
				}
			}
		}

		static bool Serializable (Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t == typeof(object)) return false;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (IsEngineType(t) && t.IsValueType) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		static bool CopyValue (object v, Type type, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = v;
			if (!Serializable(type) || depth > 7) return false;
			if (v == null) {
				// Unity's serializer leaves no null string, array, list or plain class.
				if (type == typeof(string)) copy = "";
				else if (type.IsArray) copy = System.Array.CreateInstance(type.GetElementType(), 0);
				else if (!typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) copy = Activator.CreateInstance(type, true);
				return true;
			}
			if (v is string || type.IsPrimitive || type.IsEnum) return true;
			if (v is Object) {
				Object mapped;
				if (map.TryGetValue((Object)v, out mapped)) copy = mapped;
				return true;
			}
			if (v is System.Array) {
				System.Array a = (System.Array)v;
				System.Array b = System.Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) {
					object e;
					if (CopyValue(a.GetValue(i), type.GetElementType(), map, depth + 1, out e)) b.SetValue(e, i);
				}
				copy = b;
				return true;
			}
			if (v is IList) {
				Type et = type.GetGenericArguments()[0];
				IList b = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v) {
					object e;
					CopyValue(item, et, map, depth + 1, out e);
					b.Add(e);
				}
				copy = b;
				return true;
			}
			if (type.IsValueType && IsEngineType(type)) return true;
			copy = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, copy, map, depth + 1);
			return true;
		}

		internal static void Destroy (Object obj, float t)
		{
			if (ReferenceEquals(obj, null)) return;
			if (t > 0f) timedDestroy.Add(new KeyValuePair<float, Object>(time + t, obj));
			else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		internal static void DestroyNow (Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null) {
				Component c = (Component)obj;
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				Retire(c);
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in new List<Transform>(go.transform.children)) DestroyNow(child.gameObject);
			bool active = go.activeInHierarchy;
			foreach (Component c in new List<Component>(go.components)) Retire(c, active);
			go.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
		}

		static void Retire (Component c) { Retire(c, c.gameObject.activeInHierarchy); }
		static void Retire (Component c, bool active)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken) {
				if (active && mb.enabled) Message(mb, "OnDisable");
				Message(mb, "OnDestroy");
			}
			if (mb != null) {
				StopCoroutines(mb, null);
				CancelInvoke(mb, null);
			}
			c.destroyed = true;
		}

		// Messages: a method of that name on each script, public or not, with no parameter or one
		// that takes the value; one that returns IEnumerator runs as a coroutine.
		internal static MethodInfo FindMethod (Type type, string name, object value, bool hasValue)
		{
			List<MethodInfo> list;
			string key = type.FullName + ":" + name;
			if (!methods.TryGetValue(key, out list)) {
				list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
					}
				}
				methods[key] = list;
			}
			if (hasValue) {
				foreach (MethodInfo m in list) {
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 1 && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value))) return m;
				}
			}
			foreach (MethodInfo m in list) if (m.GetParameters().Length == 0) return m;
			if (!hasValue) foreach (MethodInfo m in list) if (!m.GetParameters()[0].ParameterType.IsValueType) return m;
			return null;
		}

		internal static bool Message (MonoBehaviour mb, string name) { return Message(mb, name, null, false); }
		internal static bool Message (MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value, hasValue);
			if (m == null) return false;
			Call(mb, m, m.GetParameters().Length == 0 ? new object[0] : new object[] { value });
			return true;
		}

		internal static object Call (MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object result = null;
			try {
				result = m.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				LogException(e.InnerException);
				return null;
			}
			if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, m.Name);
			return result;
		}

		internal static void LogException (Exception e)
		{
			string where = "";
			if (e.StackTrace != null) {
				foreach (string line in e.StackTrace.Split('\n')) {
					if (line.Contains(" in ")) { where = " (" + line.Trim() + ")"; break; }
					if (where == "") where = " (" + line.Trim() + ")";
				}
			}
			// An exception becomes one line: its type, its message and the first stack frame that
			// names a source file (else the first frame). Unity logs the whole stack trace.
			log.Add(e.GetType().Name + ": " + e.Message + where);
		}

		internal static void Send (GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy) {
				foreach (Component c in new List<Component>(go.components)) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && Message(mb, name, value, hasValue)) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) log.Add("Error: SendMessage " + name + " has no receiver!");
		}

		internal static void Broadcast (GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour mb in new List<MonoBehaviour>(Behaviours(go, true))) {
				if (!mb.destroyed && Message(mb, name, value, hasValue)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver) log.Add("Error: BroadcastMessage " + name + " has no receiver!");
		}

		internal static Type FindType (string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				foreach (Type t in a.GetTypes()) if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		// Coroutines
		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.methodName = name;
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance (Coroutine c)
		{
			while (!c.done) {
				IEnumerator top = c.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					LogException(e);
					Finish(c);
					return;
				}
				if (!moved) {
					c.stack.Pop();
					if (c.stack.Count == 0) Finish(c);
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.waitFor = y is WaitForSeconds ? (object)(time + ((WaitForSeconds)y).seconds) : y;
				c.yieldFrame = frameCount;
				return;
			}
		}

		static void Finish (Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		static bool Ready (Coroutine c, bool endOfFrame)
		{
			if (c.done || c.owner.destroyed) return false;
			if (c.waitFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (c.waitFor is Coroutine) return ((Coroutine)c.waitFor).done;
			if (c.waitFor is float) return time >= (float)c.waitFor && c.yieldFrame < frameCount;
			return c.yieldFrame < frameCount;
		}

		static void RunCoroutines (bool endOfFrame)
		{
			foreach (Coroutine c in new List<Coroutine>(coroutines)) {
				if (Ready(c, endOfFrame)) Advance(c);
			}
		}

		internal static void StopCoroutines (MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in new List<Coroutine>(coroutines)) {
				if (c.owner == (object)owner && (name == null || c.methodName == name)) Finish(c);
			}
		}

		internal static void Invoke (MonoBehaviour owner, string name, float delay, float repeat)
		{
			Invocation i = new Invocation();
			i.owner = owner;
			i.methodName = name;
			i.at = time + delay;
			i.repeat = repeat;
			invocations.Add(i);
		}

		internal static void CancelInvoke (MonoBehaviour owner, string name)
		{
			invocations.RemoveAll(i => i.owner == (object)owner && (name == null || i.methodName == name));
		}

		internal static bool IsInvoking (MonoBehaviour owner, string name)
		{
			return invocations.Exists(i => i.owner == (object)owner && i.methodName == name);
		}

		// One frame of the loop.
		internal static void Step (float dt)
		{
			// No FixedUpdate is sent and there is no fixed timestep: each frame is one step of the
			// host's delta.
			frameCount++;
			deltaTime = dt * timeScale;
			unscaledDeltaTime = dt;
			time += deltaTime;
			realtime += dt;
			Network.Step();
			foreach (MonoBehaviour mb in Running()) {
				if (!mb.started) {
					mb.started = true;
					Message(mb, "Start");
				}
			}
			Physics.UpdateTriggers();
			RaycastHit hover;
			// Of Unity's mouse messages only OnMouseOver comes. It goes to the object whose
			// collider is hit by the ray straight down from the main camera; OnMouseEnter,
			// OnMouseExit, OnMouseDown and OnMouseUp never arrive.
			if (Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hover, float.PositiveInfinity, Physics.DefaultRaycastLayers))
				hover.collider.gameObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
			foreach (MonoBehaviour mb in Running()) if (mb.started) Message(mb, "Update");
			foreach (Invocation i in new List<Invocation>(invocations)) {
				if (time < i.at || !invocations.Contains(i)) continue;
				if (i.repeat < 0f) invocations.Remove(i);
				else i.at += Mathf.Max(i.repeat, 1e-4f);
				if (!i.owner.destroyed) Message(i.owner, i.methodName);
			}
			RunCoroutines(false);
			foreach (MonoBehaviour mb in Running()) if (mb.started) Message(mb, "LateUpdate");
			// OnGUI runs once a frame, where Unity calls it once for each GUI event, layout and
			// repaint included.
			foreach (MonoBehaviour mb in Running()) if (mb.started) Message(mb, "OnGUI");
			RunCoroutines(true);
			foreach (KeyValuePair<float, Object> d in new List<KeyValuePair<float, Object>>(timedDestroy)) {
				if (time >= d.Key) { timedDestroy.Remove(d); Destroy(d.Value, 0f); }
			}
			while (pendingDestroy.Count > 0) {
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			Application.LoadPending();
			Input.EndFrame();
		}

		static List<MonoBehaviour> Running ()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && mb.enabled && !mb.destroyed) list.Add(mb);
				}
			}
			return list;
		}
	}

	// The host's side of the player: it steps frames with a fixed delta, sets the input of a
	// frame, registers scenes and resources, and reads the log.
	public static partial class Host
	{
		public static float frameTime = 0.02f;
		static int logRead;

		public static void Step () { Engine.Step(frameTime); }
		public static void Run (float seconds)
		{
			for (float t = 0f; t < seconds - 1e-4f; t += frameTime) Step();
		}
		// Builds objects as a scene load does: every script awakes after all are built.
		public static void Build (Action build)
		{
			Engine.loading++;
			try { build(); } finally { Engine.loading--; }
			if (Engine.loading == 0) Engine.FinishLoading();
		}
		// Builds assets (prefabs): objects that are not in the scene and whose scripts never run.
		public static void Assets (Action build)
		{
			bool was = Engine.buildingAssets;
			Engine.buildingAssets = true;
			try { build(); } finally { Engine.buildingAssets = was; }
			foreach (Component c in Engine.builtAssets) Engine.Deserialize(c);
			Engine.builtAssets.Clear();
		}
		public static void RegisterScene (string name, Action build) { Application.scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void RegisterResource (string path, Object asset) { Resources.assets[path] = asset; }
		public static void LoadScene (string name)
		{
			Application.LoadLevel(name);
			Application.LoadPending();
		}
		public static void KeyDown (KeyCode key) { Input.Set(key, true); }
		public static void KeyUp (KeyCode key) { Input.Set(key, false); }
		public static void SetMouse (Vector3 screenPosition) { Input.mousePosition = screenPosition; }
		public static List<string> Log { get { return Engine.log; } }
		public static List<string> TakeLog ()
		{
			List<string> lines = Engine.log.GetRange(logRead, Engine.log.Count - logRead);
			logRead = Engine.log.Count;
			return lines;
		}
		// Clears the player: the objects are gone (without their messages); no scenes, resources,
		// input or log; time starts again.
		public static void Reset ()
		{
			foreach (GameObject go in Engine.objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			Engine.objects.Clear();
			Engine.pendingAwake.Clear();
			Engine.coroutines.Clear();
			Engine.pendingDestroy.Clear();
			Engine.timedDestroy.Clear();
			Engine.invocations.Clear();
			Engine.log.Clear();
			logRead = 0;
			Engine.time = Engine.deltaTime = Engine.realtime = 0f;
			Engine.timeScale = 1f;
			Engine.frameCount = 0;
			Application.Reset();
			Resources.assets.Clear();
			Input.Reset();
			Physics.Reset();
			Network.Reset();
		}
	}

	public static class Time
	{
		public static float time { get { return Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
		public static int frameCount { get { return Engine.frameCount; } }
		/// <summary>
		/// This grows only by the host's frame deltas, not with the wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return Engine.realtime; } }
	}

	public static class Debug
	{
		/// <summary>
		/// Lines go only to the list Host reads, with "Warning: " or "Error: " put in front for the
		/// other levels.
		/// </summary>
		public static void Log (object message) { Engine.log.Add(message == null ? "Null" : message.ToString()); }
		public static void Log (object message, Object context) { Log(message); }
		public static void LogWarning (object message) { Engine.log.Add("Warning: " + message); }
		public static void LogWarning (object message, Object context) { LogWarning(message); }
		public static void LogError (object message) { Engine.log.Add("Error: " + message); }
		public static void LogError (object message, Object context) { LogError(message); }
		public static void LogException (Exception e) { Engine.LogException(e); }
	}
}
