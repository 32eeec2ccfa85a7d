// Engine stand-in (UnityEngine): MasterServer keeping the hosts registered in this process, written from this game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum MasterServerEvent { RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }

	public sealed class HostData
	{
		public bool useNat;
		public string gameType = "", gameName = "", comment = "", guid;
		public int connectedPlayers, playerLimit, port;
		public string[] ip = new string[0];
		public bool passwordProtected;
	}

	public static class MasterServer
	{
		static readonly List<HostData> hosts = new List<HostData>();
		static readonly Dictionary<HostData, string> passwords = new Dictionary<HostData, string>();
		static HostData own;
		static HostData[] polled = new HostData[0];
		static int nextGuid;

		static MasterServer() { Engine.ResetHooks += () => { hosts.Clear(); passwords.Clear(); own = null; nextGuid = 0; polled = new HostData[0]; ipAddress = "127.0.0.1"; port = 23466; dedicatedServer = false; }; }

		public static string ipAddress = "127.0.0.1";
		public static int port = 23466;
		public static bool dedicatedServer;

		public static void RegisterHost(string gameTypeName, string gameName, string comment = "")
		{
			if (!Network.isServer) { Debug.Log("MasterServer.RegisterHost: this peer is not a server"); return; }
			UnregisterHost();
			own = new HostData
			{
				gameType = gameTypeName, gameName = gameName, comment = comment ?? "", useNat = Network.useNat,
				ip = new[] { Network.player.ipAddress }, port = Network.player.port,
				connectedPlayers = Network.connections.Length + (dedicatedServer ? 0 : 1), playerLimit = Network.maxConnections
			};
			HostRegister(own, Network.incomingPassword);
			// Once the peer is a server, the success event is queued on every call. Unity can
			// instead report a RegistrationFailed event when the master server rejects the host or
			// cannot be reached.
			NetworkMessages.Queue(() => NetworkMessages.ToAll("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
		}
		public static void UnregisterHost()
		{
			if (own == null) return;
			hosts.Remove(own); passwords.Remove(own); own = null;
		}

		public static void RequestHostList(string gameTypeName)
		{
			NetworkMessages.Queue(() =>
			{
				polled = hosts.Where(h => h.gameType == gameTypeName).ToArray();
				NetworkMessages.ToAll("OnMasterServerEvent", MasterServerEvent.HostListReceived);
			});
		}
		public static HostData[] PollHostList() { return polled; }
		public static void ClearHostList() { polled = new HostData[0]; }

		// Host side: a host of another machine on the master server (or this peer's own), and every registered host.
		public static HostData HostRegister(HostData host, string password = null)
		{
			host.guid = host.guid ?? "host" + ++nextGuid;
			host.passwordProtected = !string.IsNullOrEmpty(password);
			hosts.Add(host);
			passwords[host] = password;
			return host;
		}
		public static IReadOnlyList<HostData> HostList { get { return hosts; } }

		internal static HostData Find(Func<HostData, bool> match) { return hosts.FirstOrDefault(match); }
		internal static string PasswordOf(HostData host) { return passwords.TryGetValue(host, out string p) ? p : null; }
	}
}
