// Engine stand-in (UnityEngine): Network, NetworkView and the peer types, one peer in this process, written from this game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum NetworkPeerType { Disconnected = 0, Server, Client, Connecting }
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
	public enum NetworkConnectionError { NoError = 0, AlreadyConnectedToAnotherServer, ConnectionFailed, InvalidPassword, TooManyConnectedPlayers }
	public enum NetworkDisconnection { LostConnection, Disconnected }
	public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Unreliable }

	public struct NetworkPlayer
	{
		internal int index; string ip; int portValue; string guidValue;
		internal NetworkPlayer(int index, string ip, int port) { this.index = index; this.ip = ip; portValue = port; guidValue = "player" + index; }
		public string ipAddress { get { return ip ?? "127.0.0.1"; } }
		public int port { get { return portValue; } }
		public string externalIP { get { return ipAddress; } }
		public string guid { get { return guidValue ?? "player0"; } }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer p && p.index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	// A view id is this peer's unless the host gave its view to another player.
	public struct NetworkViewID
	{
		static int next;
		internal int id; internal bool remote; internal NetworkPlayer remoteOwner;
		internal static NetworkViewID Allocate() { return new NetworkViewID { id = ++next }; }
		public NetworkPlayer owner { get { return remote ? remoteOwner : Network.player; } }
		public bool isMine { get { return !remote; } }
		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkViewID v && v.id == id; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return "ViewID " + id + " (owner " + owner + ")"; }
	}

	public struct NetworkMessageInfo
	{
		internal NetworkMessageInfo(NetworkPlayer sender, double timestamp, NetworkView view) { this.sender = sender; this.timestamp = timestamp; networkView = view; }
		public NetworkPlayer sender { get; }
		public double timestamp { get; }
		public NetworkView networkView { get; }
	}

	public sealed class NetworkView : Behaviour
	{
		NetworkViewID id;
		public int group;

		public NetworkViewID viewID { get { if (id.id == 0) id = NetworkViewID.Allocate(); return id; } set { id = value; } }
		public NetworkPlayer owner { get { return viewID.owner; } }
		public bool isMine { get { return viewID.isMine; } }

		// Host side: this view stands for another player's object (isMine false).
		public void HostSetOwner(NetworkPlayer player)
		{
			var v = NetworkViewID.Allocate();
			v.remote = player != Network.player; v.remoteOwner = player;
			id = v;
		}

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			// Only calls that reach this peer run: All, AllBuffered, and Server while this peer is
			// the server. The rest are only logged, and no call is buffered for later joiners.
			// Unity sends these calls over the network and keeps buffered ones for players who
			// join later.
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && Network.isServer) Run(name, args);
			else Debug.Log("RPC " + name + " to " + mode);
		}
		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			// A target other than this peer only gets a log line here. Unity would send the call
			// to that player.
			if (target == Network.player) Run(name, args);
			else Debug.Log("RPC " + name + " to player " + target);
		}

		// Runs the method on every MonoBehaviour of this object that has it; a trailing NetworkMessageInfo is appended.
		void Run(string name, object[] args)
		{
			if (!this) return;
			args = args ?? new object[] { null };
			bool any = false;
			foreach (Component c in gameObject.components.ToList())
			{
				if (!(c is MonoBehaviour mb) || !c) continue;
				object[] values = args;
				MethodInfo m = Engine.FindMethod(c.GetType(), name, args.Length);
				if (m == null)
				{
					m = Engine.FindMethod(c.GetType(), name, args.Length + 1);
					if (m == null || m.GetParameters().Last().ParameterType != typeof(NetworkMessageInfo)) continue;
					// The appended info always names this peer as sender and uses Time.time as the
					// timestamp. In Unity, the sender is the peer that made the call and the
					// timestamp is in Network.time.
					values = args.Append(new NetworkMessageInfo(Network.player, Time.time, this)).ToArray();
				}
				any = true;
				if (Engine.Invoke(c, m, values) is IEnumerator e) Engine.StartCoroutine(mb, e, name);
			}
			if (!any) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
		}
	}

	public static class Network
	{
		static NetworkPeerType peer;
		static NetworkPlayer self = new NetworkPlayer(0, "127.0.0.1", 0);
		static readonly List<NetworkPlayer> peers = new List<NetworkPlayer>();
		static int nextPlayer;
		internal static bool useNat;
		internal static HostData joined;

		static Network() { Engine.ResetHooks += Reset; }
		static void Reset()
		{
			peer = NetworkPeerType.Disconnected; self = new NetworkPlayer(0, "127.0.0.1", 0); peers.Clear(); nextPlayer = 0; useNat = false; joined = null;
			maxConnections = 32; sendRate = 15f; incomingPassword = ""; HostJoined = null;
		}

		public static NetworkPeerType peerType { get { return peer; } }
		public static bool isServer { get { return peer == NetworkPeerType.Server; } }
		public static bool isClient { get { return peer == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get { return self; } }
		public static NetworkPlayer[] connections { get { return peers.ToArray(); } }
		public static int maxConnections = 32;
		public static float sendRate = 15f;
		public static string incomingPassword = "";

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (peer != NetworkPeerType.Disconnected) { Debug.LogError("Cannot initialize the server: already connected"); return NetworkConnectionError.AlreadyConnectedToAnotherServer; }
			peer = NetworkPeerType.Server; maxConnections = connections; Network.useNat = useNat;
			// No port is opened here: listenPort is only kept as this peer's port. Unity listens
			// on it for clients.
			self = new NetworkPlayer(0, "127.0.0.1", listenPort);
			NetworkMessages.Queue(() => NetworkMessages.ToAll("OnServerInitialized", null));
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string IP, int remotePort, string password = "") { return Connect(new[] { IP }, remotePort, password); }
		public static NetworkConnectionError Connect(string[] IPs, int remotePort, string password = "")
		{
			// Only a host that MasterServer.Find matches on this port and one of these addresses
			// can be joined. Unity connects to the address directly.
			return Connect(MasterServer.Find(h => h.port == remotePort && h.ip != null && h.ip.Any(a => IPs.Any(b => b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase)))), password);
		}
		public static NetworkConnectionError Connect(string GUID, string password = "") { return Connect(MasterServer.Find(h => h.guid == GUID), password); }
		public static NetworkConnectionError Connect(HostData hostData, string password = "")
		{
			if (peer != NetworkPeerType.Disconnected) { Debug.LogError("Cannot connect: already connected"); return NetworkConnectionError.AlreadyConnectedToAnotherServer; }
			peer = NetworkPeerType.Connecting;
			HostData host = hostData == null ? null : MasterServer.Find(h => h == hostData || h.guid == hostData.guid);
			NetworkMessages.Queue(() =>
			{
				if (peer != NetworkPeerType.Connecting) return;
				// As Unity does: an unknown host fails, a wrong password or a full host refuses.
				NetworkConnectionError refused = host == null ? NetworkConnectionError.ConnectionFailed : (MasterServer.PasswordOf(host) ?? "") != (password ?? "") ? NetworkConnectionError.InvalidPassword
					: host.connectedPlayers >= host.playerLimit ? NetworkConnectionError.TooManyConnectedPlayers : NetworkConnectionError.NoError;
				if (refused != NetworkConnectionError.NoError)
				{
					peer = NetworkPeerType.Disconnected;
					NetworkMessages.ToAll("OnFailedToConnect", refused);
					return;
				}
				peer = NetworkPeerType.Client; joined = host; host.connectedPlayers++;
				self = new NetworkPlayer(++nextPlayer, "127.0.0.1", 0);
				peers.Clear(); peers.Add(new NetworkPlayer(0, host.ip.FirstOrDefault(), host.port));
				HostJoined?.Invoke();
				NetworkMessages.ToAll("OnConnectedToServer", null);
			});
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() { Disconnect(200); }
		public static void Disconnect(int timeout)
		{
			if (peer == NetworkPeerType.Disconnected) return;
			bool wasConnecting = peer == NetworkPeerType.Connecting;
			if (isServer) MasterServer.UnregisterHost();
			if (joined != null) joined.connectedPlayers--;
			peer = NetworkPeerType.Disconnected; peers.Clear(); joined = null;
			self = new NetworkPlayer(0, "127.0.0.1", 0);
			if (!wasConnecting) NetworkMessages.Queue(() => NetworkMessages.ToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
		}

		// Instantiates here; every NetworkView in the copy gets a new view id of this peer.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			Object copy = Object.Instantiate(prefab, position, rotation);
			GameObject go = copy as GameObject ?? ((Component)copy).gameObject;
			NetworkView first = null;
			foreach (NetworkView view in go.GetComponentsInChildren<NetworkView>(true)) { view.viewID = NetworkViewID.Allocate(); view.group = group; first = first ?? view; }
			Engine.SendMessage(go, "OnNetworkInstantiate", new NetworkMessageInfo(player, Time.time, first), SendMessageOptions.DontRequireReceiver);
			return copy;
		}

		// Host side: run as this peer joins a server, before OnConnectedToServer: what that server made over the network arrives here.
		public static Action HostJoined;

		// Host side: a client of this server joins (OnPlayerConnected next frame) or leaves (OnPlayerDisconnected).
		public static NetworkPlayer HostAddPlayer(string ip = "192.168.0.2")
		{
			var p = new NetworkPlayer(++nextPlayer, ip, 0);
			peers.Add(p);
			NetworkMessages.Queue(() => NetworkMessages.ToAll("OnPlayerConnected", p));
			return p;
		}
		public static void HostRemovePlayer(NetworkPlayer p)
		{
			peers.Remove(p);
			NetworkMessages.Queue(() => NetworkMessages.ToAll("OnPlayerDisconnected", p));
		}
	}

	public sealed class BitStream
	{
		readonly List<object> values; int next;
		BitStream(bool writing, IEnumerable<object> values) { isWriting = writing; this.values = values.ToList(); }
		public bool isWriting { get; }
		public bool isReading { get { return !isWriting; } }
		public void Serialize(ref bool value) { Pass(ref value); }
		public void Serialize(ref char value) { Pass(ref value); }
		public void Serialize(ref short value) { Pass(ref value); }
		public void Serialize(ref int value) { Pass(ref value); }
		public void Serialize(ref float value) { Pass(ref value); }
		public void Serialize(ref Vector3 value) { Pass(ref value); }
		public void Serialize(ref Quaternion value) { Pass(ref value); }
		public void Serialize(ref NetworkPlayer value) { Pass(ref value); }
		public void Serialize(ref NetworkViewID value) { Pass(ref value); }
		/// <summary>
		/// Values are stored as boxed objects, so reads must follow the types and order of the
		/// writes or the cast throws. Unity's BitStream packs the values into bits.
		/// </summary>
		void Pass<T>(ref T value) { if (isWriting) values.Add(value); else value = (T)values[next++]; }

		// Host side: a stream to write into, a stream that reads the given values in order, and what was written.
		public static BitStream HostWriting() { return new BitStream(true, new object[0]); }
		public static BitStream HostReading(params object[] values) { return new BitStream(false, values); }
		public object[] HostValues { get { return values.ToArray(); } }
	}

	public sealed class Ping
	{
		public Ping(string address) { ip = address; }
		public string ip { get; }
		/// <summary>
		/// Every ping is done at once with a time of 0 here. In Unity, isDone stays false until the
		/// reply arrives, and time gives the round trip in milliseconds.
		/// </summary>
		public bool isDone { get { return true; } }
		public int time { get { return 0; } }
	}

	// Delivers the network's messages to every active object at the next frame's Update, through a short-lived hidden object.
	sealed class NetworkMessages : MonoBehaviour
	{
		static readonly List<Action> queue = new List<Action>();
		static GameObject pump;

		static NetworkMessages() { Engine.ResetHooks += () => { queue.Clear(); pump = null; }; }
		internal static void Queue(Action send)
		{
			queue.Add(send);
			if (pump) return;
			bool wasPrefab = Engine.buildingPrefab;
			Engine.buildingPrefab = false;
			try
			{
				pump = new GameObject("Network messages") { hideFlags = HideFlags.HideAndDontSave };
				DontDestroyOnLoad(pump);
				pump.AddComponent<NetworkMessages>();
			}
			finally { Engine.buildingPrefab = wasPrefab; }
		}
		internal static void ToAll(string message, object arg)
		{
			foreach (GameObject go in Engine.SceneObjects()) Engine.SendMessage(go, message, arg, SendMessageOptions.DontRequireReceiver);
		}

		void Update()
		{
			if (pump != gameObject) { Destroy(gameObject); return; }
			var now = queue.ToList();
			queue.Clear();
			foreach (Action send in now) send();
			if (queue.Count == 0) { pump = null; Destroy(gameObject); }
		}
	}
}
