// Stand-in for Unity's legacy networking, one process: Network (this process becomes the server
// or a client of a server that sends nothing; no address is dialled), NetworkPlayer, RPCMode,
// NetworkConnectionError, ConnectionTesterStatus, NetworkMessageInfo and BitStream, and the
// network messages (OnServerInitialized, OnConnectedToServer, OnPlayerConnected,
// OnDisconnectedFromServer) sent to every live script that has them.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, All, AllBuffered }

	public enum NetworkConnectionError { NoError, InvalidPassword }

	public enum ConnectionTesterStatus
	{
		Error, Undetermined, PublicIPIsConnectable, PublicIPPortBlocked, PublicIPNoServerStarted,
		LimitedNATPunchthroughPortRestricted, LimitedNATPunchthroughSymmetric, NATpunchthroughFullCone, NATpunchthroughAddressRestrictedCone
	}

	// A peer: the server is player 0 (and so is this process while it is neither server nor client),
	// the others are numbered as they connect.
	public struct NetworkPlayer
	{
		internal int index;
		internal NetworkPlayer (int index) { this.index = index; }
		public static bool operator == (NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator != (NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals (object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
		public override int GetHashCode () { return index; }
		public override string ToString () { return index.ToString(); }
	}

	// The info of an RPC: when it was sent and the peer that sent it (the default is the server, player 0).
	public struct NetworkMessageInfo
	{
		public double timestamp;
		public NetworkPlayer sender;
	}

	// What OnSerializeNetworkView writes, read back in the same order once isWriting is off; nothing
	// sends a view's state in one process, so nothing makes one.
	public class BitStream
	{
		internal bool writing = true;
		List<object> values = new List<object>();
		int read;

		public bool isWriting { get { return writing; } }
		public void Serialize (ref int value) { value = (int)Pass(value); }
		public void Serialize (ref float value) { value = (float)Pass(value); }
		public void Serialize (ref Vector3 value) { value = (Vector3)Pass(value); }
		object Pass (object value)
		{
			if (writing) values.Add(value);
			else value = values[read++];
			return value;
		}
	}

	public static class Network
	{
		static bool server, client;
		static HostData joining;
		static string joiningPassword;
		static NetworkPlayer self;
		static List<NetworkPlayer> players = new List<NetworkPlayer>();
		static int levelPrefix, nextViewID = 1;
		internal static Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();
		public static int maxConnections;
		public static string incomingPassword = "";
		public static bool isMessageQueueRunning = true;

		public static bool isServer { get { return server; } }
		public static bool isClient { get { return client; } }
		public static NetworkPlayer player { get { return self; } }
		public static NetworkPlayer[] connections { get { return players.ToArray(); } }
		/// <summary>
		/// Seconds since this process started, unlike Unity's, which is kept in step with the
		/// server's clock.
		/// </summary>
		public static double time { get { return Time.realtimeSinceStartup; } }

		/// <summary>
		/// No port is opened and the call never fails in this stub, unlike Unity's, which can
		/// return an error.
		/// </summary>
		public static NetworkConnectionError InitializeServer (int connections, int listenPort, bool useNat)
		{
			server = true;
			self = new NetworkPlayer(0);
			maxConnections = connections;
			Send("OnServerInitialized", null, false);
			return NetworkConnectionError.NoError;
		}

		// The server sends nothing: the answer (OnConnectedToServer, or OnFailedToConnect for a wrong
		// password) comes on the next frame, as an answer over the wire would.
		public static NetworkConnectionError Connect (HostData host) { return Connect(host, ""); }
		public static NetworkConnectionError Connect (HostData host, string password)
		{
			joining = host;
			joiningPassword = password;
			return NetworkConnectionError.NoError;
		}

		internal static void Step ()
		{
			if (joining == null) return;
			HostData host = joining;
			joining = null;
			if (host.password != joiningPassword) {
				Send("OnFailedToConnect", NetworkConnectionError.InvalidPassword, true);
				return;
			}
			client = true;
			self = new NetworkPlayer(1);
			players.Add(new NetworkPlayer(0));
			Send("OnConnectedToServer", null, false);
		}

		// A player joins this server (the host's side: no other process connects).
		internal static NetworkPlayer Join ()
		{
			NetworkPlayer p = new NetworkPlayer(players.Count + 1);
			players.Add(p);
			Send("OnPlayerConnected", p, true);
			return p;
		}

		public static void Disconnect ()
		{
			joining = null;
			if (!server && !client) return;
			server = client = false;
			self = new NetworkPlayer(0);
			players.Clear();
			Send("OnDisconnectedFromServer", null, false);
		}

		static void Send (string message, object value, bool hasValue)
		{
			foreach (GameObject go in Engine.Live()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed) Engine.Message(mb, message, value, hasValue);
				}
			}
		}

		/// <summary>
		/// The group is ignored and no other peer gets the object, unlike Unity, which sends the
		/// instantiation to them.
		/// </summary>
		public static Object Instantiate (Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			Object clone = Engine.Clone(prefab, position, rotation);
			GameObject go = clone as GameObject ?? ((Component)clone).gameObject;
			foreach (NetworkView view in go.GetComponentsInChildren<NetworkView>(true)) view.Allocate(self, false);
			return clone;
		}

		internal static NetworkViewID NewViewID (NetworkPlayer owner, bool inScene) { return new NetworkViewID(nextViewID++, inScene ? levelPrefix : 0, owner, inScene); }

		/// <summary>
		/// Destroys the object only in this process, while Unity's also destroys it on the other
		/// peers.
		/// </summary>
		public static void Destroy (GameObject go) { Object.Destroy(go); }
		// Destroys what that player made with Network.Instantiate; the scene's views belong to no player.
		public static void DestroyPlayerObjects (NetworkPlayer owner)
		{
			foreach (NetworkView view in views.Values) {
				if (view != null && !view.viewID.scene && view.viewID.owner == owner) Object.Destroy(view.gameObject);
			}
		}

		// Buffered RPCs are kept for peers that join later; none joins this process, so none are kept
		// and there is nothing to remove.
		public static void RemoveRPCs (NetworkViewID viewID) {}
		public static void RemoveRPCs (NetworkPlayer playerID, int group) {}

		public static void SetLevelPrefix (int prefix) { levelPrefix = prefix; }

		// Nothing is dialled and no address is looked up: every host is in this process and is reached
		// directly, so the test answers at once that this machine is connectable without NAT punchthrough.
		public static ConnectionTesterStatus TestConnection () { return ConnectionTesterStatus.PublicIPIsConnectable; }
		public static ConnectionTesterStatus TestConnectionNAT () { return ConnectionTesterStatus.PublicIPIsConnectable; }
		/// <summary>
		/// Always false here, while Unity checks this machine's addresses.
		/// </summary>
		public static bool HavePublicAddress () { return false; }

		internal static void Reset ()
		{
			server = client = false;
			joining = null;
			self = new NetworkPlayer(0);
			players.Clear();
			levelPrefix = 0;
			nextViewID = 1;
			views.Clear();
			maxConnections = 0;
			incomingPassword = "";
			isMessageQueueRunning = true;
			MasterServer.Reset();
		}
	}

	public static partial class Host
	{
		// A player of another process connects to this server: it is listed in Network.connections
		// and the scripts get OnPlayerConnected.
		public static NetworkPlayer ConnectPlayer () { return Network.Join(); }
	}
}
