// Stand-in for Unity's MasterServer, HostData and Ping, one process: the master server is kept in
// this process; it holds the host this process registers and answers it to RequestHostList and
// PollHostList. Ping answers at once for the master server's address and never for any other,
// since no address is dialled.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class HostData
	{
		public string gameType = "", gameName = "", comment = "";
		public int connectedPlayers;
		public bool passwordProtected;
		internal string password = "";
	}

	public static class MasterServer
	{
		// This machine, unless the game points it elsewhere.
		public static string ipAddress = "localhost";
		static HostData registered;
		static List<HostData> received = new List<HostData>();

		// A peer has one registration: registering again updates it.
		public static void RegisterHost (string gameTypeName, string gameName, string comment)
		{
			HostData host = new HostData();
			host.gameType = gameTypeName;
			host.gameName = gameName;
			host.comment = comment;
			host.connectedPlayers = Network.connections.Length + 1;
			host.password = Network.incomingPassword;
			host.passwordProtected = host.password.Length > 0;
			registered = host;
		}

		public static void UnregisterHost () { registered = null; }

		public static void RequestHostList (string gameTypeName)
		{
			received.Clear();
			if (registered != null && registered.gameType == gameTypeName) received.Add(registered);
		}

		public static HostData[] PollHostList () { return received.ToArray(); }

		internal static void Reset ()
		{
			ipAddress = "localhost";
			registered = null;
			received.Clear();
		}
	}

	public sealed class Ping
	{
		bool done;
		int ms = -1;

		public Ping (string address)
		{
			if (address == MasterServer.ipAddress) {
				done = true;
				ms = 0;
			}
		}
		public bool isDone { get { return done; } }
		public int time { get { return ms; } }
	}
}
