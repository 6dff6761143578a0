// Stand-in for Unity's NetworkView, NetworkViewID, the [RPC] attribute and the networkView
// shortcut, one process: an RPC runs here, on every script of the view's object that has that
// [RPC] method, for each mode that reaches this peer, and is dropped where it would reach only
// other peers. Offline (neither server nor client) this process is the only peer: All,
// AllBuffered and Server run here.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute {}

	public enum NetworkStateSynchronization { Off, Unreliable }

	public struct NetworkViewID
	{
		int id, levelPrefix;
		internal NetworkPlayer owner;
		internal bool scene;
		internal NetworkViewID (int id, int levelPrefix, NetworkPlayer owner, bool scene)
		{
			this.id = id;
			this.levelPrefix = levelPrefix;
			this.owner = owner;
			this.scene = scene;
		}
		internal int value { get { return id; } }
		public static NetworkViewID unassigned { get { return new NetworkViewID(); } }
		public static bool operator == (NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
		public static bool operator != (NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
		public override bool Equals (object o) { return o is NetworkViewID && ((NetworkViewID)o).id == id; }
		public override int GetHashCode () { return id; }
		public override string ToString ()
		{
			if (id == 0) return "Unassigned ViewID";
			return scene ? "SceneID " + id + " (level prefix " + levelPrefix + ")" : "ViewID " + id + " (owner " + owner + ")";
		}
	}

	public class NetworkView : Behaviour
	{
		[NonSerialized] NetworkViewID id;
		public int group;
		public NetworkStateSynchronization stateSynchronization;
		static Dictionary<Type, List<MethodInfo>> rpcs = new Dictionary<Type, List<MethodInfo>>();

		// A view of the scene gets an id of its own, owned by the server, when it is first asked for.
		public NetworkViewID viewID
		{
			get
			{
				if (id == NetworkViewID.unassigned && !gameObject.isAsset) Allocate(new NetworkPlayer(0), true);
				return id;
			}
		}

		internal void Allocate (NetworkPlayer owner, bool inScene)
		{
			if (id == NetworkViewID.unassigned) id = Network.NewViewID(owner, inScene);
			id.owner = owner;
			id.scene = inScene;
			Network.views[id.value] = this;
		}

		public static NetworkView Find (NetworkViewID viewID)
		{
			NetworkView view;
			if (Network.views.TryGetValue(viewID.value, out view) && view != null) return view;
			return null;
		}

		public void RPC (string name, RPCMode mode, params object[] args)
		{
			// AllBuffered runs like All. Nothing is kept for peers that join later, unlike Unity,
			// which buffers the call.
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && !Network.isClient) Receive(name, args);
		}

		public void RPC (string name, NetworkPlayer target, params object[] args)
		{
			if (target == Network.player) Receive(name, args);
		}

		// Calls the [RPC] method of that name whose parameters take the arguments on every script of
		// this object; a trailing NetworkMessageInfo parameter gets the info of the call, whose sender
		// is this process's player, the peer that made the call.
		void Receive (string name, object[] args)
		{
			bool received = false;
			foreach (Component c in gameObject.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				foreach (MethodInfo m in Methods(mb.GetType())) {
					ParameterInfo[] p = m.GetParameters();
					if (m.Name != name || !Fits(p, args)) continue;
					object[] a = args;
					if (p.Length > args.Length) {
						a = new object[p.Length];
						args.CopyTo(a, 0);
						NetworkMessageInfo info = new NetworkMessageInfo();
						info.timestamp = Network.time;
						info.sender = Network.player;
						a[args.Length] = info;
					}
					Engine.Call(mb, m, a);
					received = true;
					break;
				}
			}
			if (!received) Debug.LogError("RPC " + name + " has no receiver on " + gameObject.name + "!");
		}

		static bool Fits (ParameterInfo[] p, object[] args)
		{
			int n = p.Length;
			if (n == args.Length + 1 && p[n - 1].ParameterType == typeof(NetworkMessageInfo)) n--;
			if (n != args.Length) return false;
			for (int i = 0; i < args.Length; i++) {
				Type t = p[i].ParameterType;
				if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i])) return false;
			}
			return true;
		}

		static List<MethodInfo> Methods (Type type)
		{
			List<MethodInfo> list;
			if (rpcs.TryGetValue(type, out list)) return list;
			list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (Attribute.IsDefined(m, typeof(RPC), true) && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
				}
			}
			rpcs[type] = list;
			return list;
		}
	}

	public partial class Component
	{
		public NetworkView networkView { get { return (NetworkView)GetComponent(typeof(NetworkView)); } }
	}

	public sealed partial class GameObject
	{
		public NetworkView networkView { get { return (NetworkView)GetComponent(typeof(NetworkView)); } }
	}
}
