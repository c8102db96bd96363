// Stand-in for Unity's UNet high-level API (UnityEngine.Networking, the legacy Multiplayer HLAPI) between starts of the
// game on this machine (Transport.cs carries the messages): the server listens on NetworkManager.networkAddress and
// networkPort, a client connects there; a host's own client shares the server's objects. Connection callbacks, lobby
// players and their ready state, the network scene change, spawned objects with their SyncVars, [Command] and
// [ClientRpc] calls come in UNet's order. The lobby lasts until the server changes to the play scene (here the lobby
// waits in the play scene itself). No relay or matchmaker of Unity's is reached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }

	public struct NetworkInstanceId
	{
		readonly uint m_Value;
		public NetworkInstanceId(uint value) { m_Value = value; }
		public uint Value => m_Value;
		public bool IsEmpty() => m_Value == 0;
		public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value == b.m_Value;
		public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value != b.m_Value;
		public override bool Equals(object obj) => obj is NetworkInstanceId o && o == this;
		public override int GetHashCode() => (int)m_Value;
		public override string ToString() => m_Value.ToString();
	}

	// Sixteen bytes read from up to 32 hex digits (left-padded with '0'); any other character counts as 0, as in UNet.
	public struct NetworkHash128
	{
		byte[] bytes;
		public static NetworkHash128 Parse(string text)
		{
			text = text.PadLeft(32, '0');
			var h = new NetworkHash128 { bytes = new byte[16] };
			for (int i = 0; i < 16; i++) h.bytes[i] = (byte)(Hex(text[2 * i]) * 16 + Hex(text[2 * i + 1]));
			return h;
		}
		static int Hex(char c) => c >= '0' && c <= '9' ? c - '0' : c >= 'a' && c <= 'f' ? c - 'a' + 10 : c >= 'A' && c <= 'F' ? c - 'A' + 10 : 0;
		public override string ToString() => bytes == null ? new string('0', 32) : string.Concat(bytes.Select(b => b.ToString("x2")));
		public override bool Equals(object obj) => obj is NetworkHash128 o && o.ToString() == ToString();
		public override int GetHashCode() => ToString().GetHashCode();
	}

	public class NetworkWriter
	{
		readonly MemoryStream stream = new MemoryStream();
		readonly BinaryWriter w;
		public NetworkWriter() { w = new BinaryWriter(stream); }
		public void Write(bool value) => w.Write((byte)(value ? 1 : 0));
		public void Write(byte value) => w.Write(value);
		public void Write(Vector3 value) { w.Write(value.x); w.Write(value.y); w.Write(value.z); }
		public void WritePackedUInt32(uint value)
		{
			if (value <= 240) { Write((byte)value); return; }
			if (value <= 2287) { Write((byte)((value - 240) / 256 + 241)); Write((byte)((value - 240) % 256)); return; }
			if (value <= 67823) { Write((byte)249); Write((byte)((value - 2288) / 256)); Write((byte)((value - 2288) % 256)); return; }
			Write((byte)(value <= 16777215 ? 250 : 251));
			for (int i = 0; i < (value <= 16777215 ? 3 : 4); i++) Write((byte)((value >> (8 * i)) & 0xFF));
		}
	}

	public class NetworkReader
	{
		readonly BinaryReader r;
		public NetworkReader(byte[] buffer) { r = new BinaryReader(new MemoryStream(buffer)); }
		public byte ReadByte() => r.ReadByte();
		public bool ReadBoolean() => r.ReadByte() != 0;
		public Vector3 ReadVector3() => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		public uint ReadPackedUInt32()
		{
			uint a0 = ReadByte();
			if (a0 < 241) return a0;
			uint a1 = ReadByte();
			if (a0 <= 248) return 240 + 256 * (a0 - 241) + a1;
			uint a2 = ReadByte();
			if (a0 == 249) return 2288 + 256 * a1 + a2;
			uint a3 = ReadByte();
			if (a0 == 250) return a1 + (a2 << 8) + (a3 << 16);
			return a1 + (a2 << 8) + (a3 << 16) + ((uint)ReadByte() << 24);
		}
	}

	public delegate GameObject SpawnDelegate(Vector3 position, NetworkHash128 assetId);
	public delegate void UnSpawnDelegate(GameObject spawned);

	public class NetworkConnection
	{
		public int connectionId;
		public bool isReady;
		internal Link link;
		internal readonly List<NetworkIdentity> players = new List<NetworkIdentity>();
		public NetworkConnection(int connectionId) { this.connectionId = connectionId; }

		public void Disconnect()
		{
			link?.Close();
			NetworkServer.connections.Remove(this);
		}

		internal void Send(MsgType type, Action<BinaryWriter> body = null) => link?.Send(type, body);
	}

	// The client of a start: the host's own (local, sharing the server's objects) or one that reaches a server at an address.
	public class NetworkClient
	{
		static readonly List<NetworkClient> allClients = new List<NetworkClient>();
		internal static readonly Dictionary<NetworkInstanceId, NetworkIdentity> objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
		public static bool active => allClients.Count > 0;
		public NetworkConnection connection { get; internal set; }
		public bool isConnected => connection != null;

		// UNet's default connection config: ten attempts a second apart before a Timeout.
		const float connectTimeout = 10f;
		System.Net.IPEndPoint target;
		float connectUntil, nextAttempt;
		bool loading;
		readonly Queue<BinaryReader> inbox = new Queue<BinaryReader>();

		internal NetworkClient() { allClients.Add(this); }

		internal void Connect(string address, int port)
		{
			try { target = NetworkTransport.EndPoint(address, port); }
			catch (SocketException) { target = null; }
			connectUntil = Time.realtimeSinceStartup + connectTimeout;
		}

		internal void Shutdown()
		{
			connection?.link?.Close();
			connection = null;
			allClients.Remove(this);
		}

		internal static void DestroyAllClientObjects()
		{
			foreach (NetworkIdentity id in objects.Values) if (id != null) id.Unspawned();
			objects.Clear();
		}

		internal void Update(NetworkManager manager)
		{
			if (target == null) return;
			if (connection == null)
			{
				if (Time.realtimeSinceStartup < nextAttempt) return;
				Link link = Link.Connect(target);
				if (link != null)
				{
					connection = new NetworkConnection(1) { link = link };
					manager.OnClientConnect(connection);
				}
				else if (Time.realtimeSinceStartup >= connectUntil)
				{
					Debug.LogError("UNet Client Disconnect Error: Timeout");
					target = null;
					manager.OnClientDisconnect(new NetworkConnection(1));
				}
				else nextAttempt = Time.realtimeSinceStartup + 1f;
				return;
			}
			foreach (BinaryReader r in connection.link.Receive()) inbox.Enqueue(r);
			// Messages after a scene change wait until the scene is loaded.
			while (!loading && inbox.Count > 0 && connection != null) Handle(manager, inbox.Dequeue());
			if (connection != null && connection.link.closed && inbox.Count == 0) manager.OnClientDisconnect(connection);
		}

		internal void SceneLoaded() => loading = false;

		void Handle(NetworkManager manager, BinaryReader r)
		{
			switch ((MsgType)r.ReadByte())
			{
				case MsgType.Scene:
					loading = true;
					manager.ClientChangeScene(r.ReadString());
					break;
				case MsgType.Spawn:
					Spawn(new NetworkInstanceId(r.ReadUInt32()), r.ReadString(), new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()), r.ReadBoolean(), r);
					break;
				case MsgType.SyncVars:
					NetworkIdentity changed = Find(new NetworkInstanceId(r.ReadUInt32()));
					if (changed != null) Wire.ReadState(r, changed);
					break;
				case MsgType.ObjectDestroy:
					var netId = new NetworkInstanceId(r.ReadUInt32());
					NetworkIdentity gone = Find(netId);
					objects.Remove(netId);
					if (gone == null) break;
					if (ClientScene.unspawnHandlers.TryGetValue(gone.assetKey ?? "", out UnSpawnDelegate unspawn)) unspawn(gone.gameObject);
					else Object.Destroy(gone.gameObject);
					break;
				case MsgType.Rpc:
					Wire.Invoke(r, Find);
					break;
			}
		}

		static NetworkIdentity Find(NetworkInstanceId netId) => objects.TryGetValue(netId, out NetworkIdentity id) && id != null ? id : null;

		// The server's object made here from its registered prefab or spawn handler (or the one already here, brought up to date).
		void Spawn(NetworkInstanceId netId, string assetKey, Vector3 position, bool isLocalPlayer, BinaryReader state)
		{
			NetworkIdentity id = Find(netId);
			bool created = id == null;
			if (created)
			{
				GameObject obj = null;
				// A spawn handler wins over a prefab registered under the same asset id here,
				// whereas UNet's ClientScene tries the prefab first.
				if (ClientScene.spawnHandlers.TryGetValue(assetKey, out SpawnDelegate handler)) obj = handler(position, NetworkHash128.Parse(assetKey));
				else if (ClientScene.prefabs.TryGetValue(assetKey, out GameObject prefab)) obj = Object.Instantiate(prefab, position, Quaternion.identity);
				id = obj == null ? null : obj.GetComponent<NetworkIdentity>();
				if (id == null) { Debug.LogError("Failed to spawn server object, did you forget to add it to the NetworkManager? assetId=" + assetKey + " netId=" + netId); return; }
				id.netId = netId;
				id.assetKey = assetKey;
				objects[netId] = id;
			}
			Wire.ReadState(state, id);
			if (created) foreach (NetworkBehaviour b in id.behaviours) b.OnStartClient();
			if (isLocalPlayer && !id.isLocalPlayer)
			{
				id.isLocalPlayer = true;
				connection.players.Add(id);
				foreach (NetworkBehaviour b in id.behaviours) b.OnStartLocalPlayer();
			}
		}
	}

	public sealed class NetworkIdentity : MonoBehaviour
	{
		public bool localPlayerAuthority;
		internal bool server;
		internal string assetKey;
		public NetworkInstanceId netId { get; internal set; }
		public NetworkConnection connectionToClient { get; internal set; }
		public short playerControllerId { get; internal set; } = -1;
		public bool isServer => server && NetworkServer.active;
		public bool isLocalPlayer { get; internal set; }
		internal NetworkBehaviour[] behaviours => GetComponents<NetworkBehaviour>();

		// A stopped client's copy is nobody's player any more; it goes at the end of the frame.
		internal void Unspawned()
		{
			isLocalPlayer = false;
			Destroy(gameObject);
		}

		// A server object destroyed by the game goes from its clients too.
		void OnDestroy()
		{
			if (isServer) NetworkServer.Unspawn(this);
		}
	}

	[RequireComponent(typeof(NetworkIdentity))]
	public class NetworkBehaviour : MonoBehaviour
	{
		NetworkIdentity view;
		NetworkIdentity identity => view != null ? view : (view = GetComponent<NetworkIdentity>());
		public bool isServer => identity != null && identity.isServer;
		public bool isLocalPlayer => identity != null && identity.isLocalPlayer;
		public NetworkInstanceId netId => identity != null ? identity.netId : default(NetworkInstanceId);
		public NetworkConnection connectionToClient => identity != null ? identity.connectionToClient : null;
		public uint syncVarDirtyBits { get; private set; }

		public void SetDirtyBit(uint dirtyBit) => syncVarDirtyBits |= dirtyBit;
		internal void ClearAllDirtyBits() => syncVarDirtyBits = 0;
		protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
		{
			if (value == null ? fieldValue == null : value.Equals(fieldValue)) return;
			SetDirtyBit(dirtyBit);
			fieldValue = value;
		}

		// What the generated CallCmd… member does on a client that is not the server: the command goes to the server.
		protected void SendCommandInternal(string cmdName, params object[] args)
		{
			NetworkClient client = NetworkManager.singleton != null ? NetworkManager.singleton.client : null;
			if (client == null || !client.isConnected) { Debug.LogError("Send command attempted with no client running [client=" + client + "]."); return; }
			if (!isLocalPlayer) { Debug.LogWarning("Trying to send command for object without authority."); return; }
			client.connection.Send(MsgType.Command, w => Wire.WriteCall(w, this, cmdName, args));
		}

		// What the generated CallRpc… member does: the server's clients, the host's own among them, run the RPC.
		protected void SendRPCInternal(string rpcName, params object[] args)
		{
			if (!isServer) { Debug.LogError("RPC Function " + rpcName + " called on client."); return; }
			NetworkServer.SendRpc(this, rpcName, args);
		}

		public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
		{
			if (!initialState) writer.WritePackedUInt32(0);
			return false;
		}
		public virtual void OnDeserialize(NetworkReader reader, bool initialState)
		{
			if (!initialState) reader.ReadPackedUInt32();
		}
		public virtual void OnStartServer() { }
		public virtual void OnStartClient() { }
		public virtual void OnStartLocalPlayer() { }
	}

	public class NetworkLobbyPlayer : NetworkBehaviour
	{
		public bool readyToBegin;

		public override void OnStartClient() => DontDestroyOnLoad(gameObject);

		public void SendReadyToBeginMessage()
		{
			if (!isServer)
			{
				NetworkManager.singleton.client?.connection?.Send(MsgType.LobbyReadyToBegin, w => w.Write(netId.Value));
				return;
			}
			readyToBegin = true;
			(NetworkManager.singleton as NetworkLobbyManager)?.CheckReadyToBegin();
		}
	}

	public sealed class NetworkServer
	{
		static readonly Dictionary<NetworkInstanceId, NetworkIdentity> objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
		internal static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
		static Socket listener;
		static uint nextNetworkId = 1;
		static int nextConnectionId = 1;
		public static bool active { get; internal set; }
		public static bool localClientActive { get; internal set; }

		internal static bool Listen(string address, int port)
		{
			try
			{
				// Binds only to networkAddress, so the default localhost takes loopback clients
				// alone; UNet's manager listens on every address unless told to bind one.
				System.Net.IPEndPoint endPoint = NetworkTransport.EndPoint(address, port);
				listener = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				listener.Bind(endPoint);
				listener.Listen(4);
			}
			catch (SocketException e)
			{
				Debug.LogError("UNet Server: cannot listen on " + address + ":" + port + " (" + e.Message + ")");
				listener?.Close();
				listener = null;
				return false;
			}
			active = true;
			return true;
		}

		internal static void Shutdown()
		{
			active = localClientActive = false;
			listener?.Close();
			listener = null;
			foreach (NetworkConnection conn in connections) conn.link?.Close();
			connections.Clear();
		}

		// The local client's copies are the spawned objects themselves: stopping the client destroys them.
		internal static void DestroyAllClientObjects()
		{
			foreach (NetworkIdentity id in objects.Values.ToList()) if (id != null) id.Unspawned();
			objects.Clear();
		}

		internal static GameObject FindLocalObject(NetworkInstanceId netId) => Find(netId)?.gameObject;
		static NetworkIdentity Find(NetworkInstanceId netId) => objects.TryGetValue(netId, out NetworkIdentity id) && id != null ? id : null;
		static IEnumerable<NetworkConnection> ReadyClients => connections.Where(c => c.link != null && c.isReady).ToList();

		// New connections, the clients' messages and lost connections; then the SyncVars that changed go to the clients.
		internal static void Update(NetworkManager manager)
		{
			while (active && listener != null && listener.Poll(0, SelectMode.SelectRead))
			{
				var conn = new NetworkConnection(nextConnectionId++) { link = new Link(listener.Accept()) };
				connections.Add(conn);
				manager.OnServerConnect(conn);
			}
			foreach (NetworkConnection conn in connections.Where(c => c.link != null).ToList())
			{
				foreach (BinaryReader r in conn.link.Receive())
				{
					if (!active || !connections.Contains(conn)) return;
					Handle(manager, conn, r);
				}
				if (!active) return;
				if (conn.link.closed && connections.Remove(conn)) manager.OnServerDisconnect(conn);
			}
			if (!active) return;
			// Dirty SyncVars go out on every Update here, whereas UNet holds each behaviour to its
			// send interval, a tenth of a second by default.
			foreach (NetworkIdentity id in objects.Values.Where(id => id != null && id.behaviours.Any(b => b.syncVarDirtyBits != 0)).ToList())
			{
				foreach (NetworkConnection conn in ReadyClients) conn.Send(MsgType.SyncVars, w => { w.Write(id.netId.Value); Wire.WriteState(w, id); });
				foreach (NetworkBehaviour b in id.behaviours) b.ClearAllDirtyBits();
			}
		}

		static void Handle(NetworkManager manager, NetworkConnection conn, BinaryReader r)
		{
			switch ((MsgType)r.ReadByte())
			{
				case MsgType.AddPlayer:
					manager.OnServerAddPlayer(conn, r.ReadInt16());
					break;
				case MsgType.Ready:
					manager.OnServerReady(conn);
					break;
				case MsgType.LobbyReadyToBegin:
					NetworkLobbyPlayer lobbyPlayer = Find(new NetworkInstanceId(r.ReadUInt32()))?.GetComponent<NetworkLobbyPlayer>();
					if (lobbyPlayer == null) break;
					lobbyPlayer.readyToBegin = true;
					(manager as NetworkLobbyManager)?.CheckReadyToBegin();
					break;
				case MsgType.Command:
					// The sending connection is not passed on, so a command runs on whatever
					// object its message names, whoever sent it; UNet's server accepts a command
					// only for the sender's own player or an object it has authority over.
					Wire.Invoke(r, Find);
					break;
			}
		}

		// A client that is ready gets every spawned object.
		public static void SetClientReady(NetworkConnection conn)
		{
			conn.isReady = true;
			if (conn.link == null) return;
			foreach (NetworkIdentity id in objects.Values.Where(id => id != null).ToList()) SendSpawn(conn, id);
		}

		internal static void SetAllClientsNotReady()
		{
			foreach (NetworkConnection conn in connections) conn.isReady = false;
		}

		static void SendSpawn(NetworkConnection conn, NetworkIdentity id)
		{
			// Only the position travels, so client copies start unrotated, whereas UNet's spawn
			// message carries the server object's rotation as well.
			Vector3 position = id.transform.position;
			conn.Send(MsgType.Spawn, w =>
			{
				w.Write(id.netId.Value);
				w.Write(id.assetKey ?? "");
				w.Write(position.x); w.Write(position.y); w.Write(position.z);
				w.Write(id.connectionToClient == conn);
				Wire.WriteState(w, id);
			});
		}

		internal static void SendToAll(MsgType type, Action<BinaryWriter> body)
		{
			foreach (NetworkConnection conn in connections) conn.Send(type, body);
		}

		internal static void SendToReady(MsgType type, Action<BinaryWriter> body)
		{
			foreach (NetworkConnection conn in ReadyClients) conn.Send(type, body);
		}

		internal static void SendRpc(NetworkBehaviour b, string rpcName, object[] args)
		{
			SendToReady(MsgType.Rpc, w => Wire.WriteCall(w, b, rpcName, args));
			// The host's own client runs the RPC at once, inside this call, whereas UNet's local
			// client queues it for its next update.
			if (localClientActive) b.GetType().GetMethod(rpcName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
				.Invoke(b, System.Reflection.BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		public static void Spawn(GameObject obj)
		{
			if (!active) { Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server."); return; }
			NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
			if (id == null) { Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj); return; }
			if (id.netId.IsEmpty()) id.netId = new NetworkInstanceId(nextNetworkId++);
			objects[id.netId] = id;
			id.server = true;
			foreach (NetworkBehaviour b in id.behaviours) b.OnStartServer();
			if (NetworkClient.active && localClientActive) foreach (NetworkBehaviour b in id.behaviours) b.OnStartClient();
			foreach (NetworkConnection conn in ReadyClients) SendSpawn(conn, id);
		}

		internal static void Unspawn(NetworkIdentity id)
		{
			if (!objects.Remove(id.netId)) return;
			SendToReady(MsgType.ObjectDestroy, w => w.Write(id.netId.Value));
		}

		public static void Destroy(GameObject obj)
		{
			NetworkIdentity id = obj == null ? null : obj.GetComponent<NetworkIdentity>();
			if (id == null) { Debug.LogError("DestroyObject: " + obj + " has no NetworkIdentity"); return; }
			Unspawn(id);
			Object.Destroy(obj);
		}

		internal static void DestroyPlayersForConnection(NetworkConnection conn)
		{
			foreach (NetworkIdentity player in conn.players.Where(p => p != null)) Destroy(player.gameObject);
			conn.players.Clear();
		}

		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			NetworkIdentity id = player.GetComponent<NetworkIdentity>();
			if (id == null) { Debug.LogError("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player); return false; }
			id.connectionToClient = conn;
			id.playerControllerId = playerControllerId;
			// There is no check that playerControllerId is free, so a second add with the same id
			// gives the connection two players; UNet refuses it as already in use.
			conn.players.Add(id);
			if (conn.link == null && localClientActive) id.isLocalPlayer = true;
			Spawn(player);
			if (id.isLocalPlayer) foreach (NetworkBehaviour b in id.behaviours) b.OnStartLocalPlayer();
			return true;
		}

		public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			foreach (NetworkIdentity old in conn.players.Where(p => p == null || p.playerControllerId == playerControllerId).ToList())
			{
				conn.players.Remove(old);
				if (old != null) old.isLocalPlayer = false;
			}
			return AddPlayerForConnection(conn, player, playerControllerId);
		}
	}

	public class ClientScene
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<string, SpawnDelegate> spawnHandlers = new Dictionary<string, SpawnDelegate>();
		internal static readonly Dictionary<string, UnSpawnDelegate> unspawnHandlers = new Dictionary<string, UnSpawnDelegate>();

		// A prefab's asset id is the one given, else its name.
		public static void RegisterPrefab(GameObject prefab) => Register(prefab, prefab.name);
		public static void RegisterPrefab(GameObject prefab, NetworkHash128 newAssetId) => Register(prefab, newAssetId.ToString());

		/// <summary>
		/// Prefabs registered without an id are keyed by name, so two prefabs of one name share a
		/// key and the later replaces the earlier; UNet keys them by the asset id its editor stores
		/// on the NetworkIdentity.
		/// </summary>
		static void Register(GameObject prefab, string assetKey)
		{
			NetworkIdentity id = prefab.GetComponent<NetworkIdentity>();
			if (id == null) { Debug.LogError("Could not register '" + prefab.name + "' since it contains no NetworkIdentity component"); return; }
			id.assetKey = assetKey;
			prefabs[assetKey] = prefab;
		}

		public static void RegisterSpawnHandler(NetworkHash128 assetId, SpawnDelegate spawnHandler, UnSpawnDelegate unspawnHandler)
		{
			spawnHandlers[assetId.ToString()] = spawnHandler;
			unspawnHandlers[assetId.ToString()] = unspawnHandler;
		}

		public static GameObject FindLocalObject(NetworkInstanceId netId)
		{
			if (NetworkServer.active) return NetworkServer.FindLocalObject(netId);
			return NetworkClient.objects.TryGetValue(netId, out NetworkIdentity id) && id != null ? id.gameObject : null;
		}
	}

	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;
		public static string networkSceneName = "";

		public string networkAddress = "localhost";
		public int networkPort = 7777;
		public bool dontDestroyOnLoad = true;
		public string onlineScene = "";
		public string offlineScene = "";
		public GameObject playerPrefab;
		public bool autoCreatePlayer = true;
		public NetworkClient client;

		public int numPlayers => NetworkServer.connections.Sum(c => c.players.Count(p => p != null));

		void Awake()
		{
			// A second manager is destroyed even with dontDestroyOnLoad off; UNet destroys it only
			// when that flag is on, and otherwise makes the newer one the singleton.
			if (singleton != null && singleton != this) { Destroy(gameObject); return; }
			singleton = this;
			if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// All server and client traffic is pumped from this Update, so nothing moves while the
		/// manager is disabled or absent; UNet pumps it from the engine each frame.
		/// </summary>
		void Update()
		{
			NetworkTransport.Pace();
			if (NetworkServer.active) NetworkServer.Update(this);
			if (client != null && !NetworkServer.localClientActive) client.Update(this);
		}

		public virtual NetworkClient StartHost()
		{
			OnStartHost();
			if (!StartServer()) return null;
			client = new NetworkClient { connection = new NetworkConnection(0) };
			NetworkServer.localClientActive = true;
			NetworkServer.connections.Add(client.connection);
			OnStartClient(client);
			OnServerConnect(client.connection);
			OnClientConnect(client.connection);
			return client;
		}

		public bool StartServer()
		{
			// OnStartServer runs only once listening succeeds, whereas UNet's manager calls it
			// before listening, so there it runs even when listening fails.
			if (!NetworkServer.Listen(networkAddress, networkPort)) return false;
			OnStartServer();
			if (!string.IsNullOrEmpty(onlineScene) && onlineScene != SceneManager.GetActiveScene().name) ServerChangeScene(onlineScene);
			return true;
		}

		// A client looks for the server at networkAddress:networkPort; connected, it is ready and asks for its player.
		public NetworkClient StartClient()
		{
			client = new NetworkClient();
			client.Connect(networkAddress, networkPort);
			OnStartClient(client);
			return client;
		}

		public void StopHost()
		{
			OnStopHost();
			StopServer();
			StopClient();
		}

		public void StopServer()
		{
			if (!NetworkServer.active) return;
			OnStopServer();
			NetworkServer.Shutdown();
			networkSceneName = "";
			if (!string.IsNullOrEmpty(offlineScene)) ServerChangeScene(offlineScene);
		}

		public void StopClient()
		{
			OnStopClient();
			if (client != null) { client.Shutdown(); client = null; }
			NetworkServer.DestroyAllClientObjects();
			NetworkClient.DestroyAllClientObjects();
			// A stopping client stays in its scene, whereas UNet's StopClient also loads
			// offlineScene when one is set.
			networkSceneName = "";
		}

		public virtual void ServerChangeScene(string newSceneName)
		{
			networkSceneName = newSceneName;
			NetworkServer.SetAllClientsNotReady();
			NetworkServer.SendToAll(MsgType.Scene, w => w.Write(newSceneName));
			SceneManager.sceneLoaded += FinishLoadScene;
			SceneManager.LoadScene(newSceneName);
		}

		internal void ClientChangeScene(string newSceneName)
		{
			networkSceneName = newSceneName;
			SceneManager.sceneLoaded += FinishLoadScene;
			SceneManager.LoadScene(newSceneName);
		}

		void FinishLoadScene(Scene scene, LoadSceneMode mode)
		{
			SceneManager.sceneLoaded -= FinishLoadScene;
			if (NetworkServer.active) OnServerSceneChanged(networkSceneName);
			client?.SceneLoaded();
			if (client != null && client.isConnected) OnClientSceneChanged(client.connection);
		}

		public virtual void OnStartHost() { }
		public virtual void OnStartServer() { }
		public virtual void OnStartClient(NetworkClient client) { }
		public virtual void OnStopHost() { }
		public virtual void OnStopServer() { }
		public virtual void OnStopClient() { }
		public virtual void OnServerConnect(NetworkConnection conn) { }
		public virtual void OnServerDisconnect(NetworkConnection conn) { NetworkServer.DestroyPlayersForConnection(conn); }
		public virtual void OnServerReady(NetworkConnection conn) { NetworkServer.SetClientReady(conn); }
		public virtual void OnServerSceneChanged(string sceneName) { }

		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			if (playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
			// Players always appear at the origin, whereas UNet's manager uses a registered
			// NetworkStartPosition when there is one.
			NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab, Vector3.zero, Quaternion.identity), playerControllerId);
		}

		public virtual void OnClientConnect(NetworkConnection conn)
		{
			// The client is made ready and given a player on connecting even when an onlineScene
			// is set; UNet's manager then waits for the scene change instead.
			ClientReady(conn);
			if (autoCreatePlayer) AddPlayer(conn);
		}

		public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }

		public virtual void OnClientSceneChanged(NetworkConnection conn)
		{
			ClientReady(conn);
			if (autoCreatePlayer && conn.players.Count(p => p != null) == 0) AddPlayer(conn);
		}

		// ClientScene.Ready and ClientScene.AddPlayer: the host's own client reaches the server in this process, another by a message.
		void ClientReady(NetworkConnection conn)
		{
			if (conn.link != null) conn.Send(MsgType.Ready);
			else if (NetworkServer.active) OnServerReady(conn);
		}

		void AddPlayer(NetworkConnection conn)
		{
			if (conn.link != null) conn.Send(MsgType.AddPlayer, w => w.Write((short)0));
			else OnServerAddPlayer(conn, 0);
		}
	}

	public class NetworkLobbyManager : NetworkManager
	{
		public string lobbyScene = "";
		public string playScene = "";
		public int minPlayers;
		public int maxPlayers = 4;
		public NetworkLobbyPlayer lobbyPlayerPrefab;
		public GameObject gamePlayerPrefab;
		public NetworkLobbyPlayer[] lobbySlots = new NetworkLobbyPlayer[4];

		bool inLobby => networkSceneName != playScene;

		public override void OnStartHost() => OnLobbyStartHost();
		public override void OnStopHost() => OnLobbyStopHost();
		public override void OnStopClient() => OnLobbyStopClient();
		public override void OnClientDisconnect(NetworkConnection conn) => OnLobbyClientDisconnect(conn);

		public override void OnStartServer()
		{
			if (string.IsNullOrEmpty(lobbyScene)) Debug.LogError("NetworkLobbyManager LobbyScene is empty. Set the LobbyScene in the inspector for the NetworkLobbyMangaer");
			if (string.IsNullOrEmpty(playScene)) Debug.LogError("NetworkLobbyManager PlayScene is empty. Set the PlayScene in the inspector for the NetworkLobbyMangaer");
			lobbySlots = new NetworkLobbyPlayer[maxPlayers];
			ClientScene.RegisterPrefab(lobbyPlayerPrefab.gameObject);
			ClientScene.RegisterPrefab(gamePlayerPrefab);
		}

		public override void OnStartClient(NetworkClient lobbyClient)
		{
			// A missing lobby or game player prefab throws here, whereas UNet's lobby manager logs
			// an error and skips registering it.
			ClientScene.RegisterPrefab(lobbyPlayerPrefab.gameObject);
			ClientScene.RegisterPrefab(gamePlayerPrefab);
			OnLobbyStartClient(lobbyClient);
		}

		public override void OnServerConnect(NetworkConnection conn)
		{
			if (numPlayers >= maxPlayers || !inLobby) { conn.Disconnect(); return; }
			OnLobbyServerConnect(conn);
		}

		public override void OnServerDisconnect(NetworkConnection conn)
		{
			base.OnServerDisconnect(conn);
			for (int i = 0; i < lobbySlots.Length; i++) if (lobbySlots[i] == null || lobbySlots[i].connectionToClient == conn) lobbySlots[i] = null;
			OnLobbyServerDisconnect(conn);
		}

		public override void OnClientConnect(NetworkConnection conn)
		{
			OnLobbyClientConnect(conn);
			base.OnClientConnect(conn);
		}

		public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			if (!inLobby) return;
			int slot = Array.FindIndex(lobbySlots, s => s == null);
			if (slot < 0) return;
			GameObject lobbyPlayer = OnLobbyServerCreateLobbyPlayer(conn, playerControllerId);
			if (lobbyPlayer == null) lobbyPlayer = Instantiate(lobbyPlayerPrefab.gameObject, Vector3.zero, Quaternion.identity);
			NetworkLobbyPlayer lp = lobbyPlayer.GetComponent<NetworkLobbyPlayer>();
			lobbySlots[slot] = lp;
			DontDestroyOnLoad(lobbyPlayer);
			NetworkServer.AddPlayerForConnection(conn, lobbyPlayer, playerControllerId);
		}

		internal void CheckReadyToBegin()
		{
			if (!inLobby) return;
			int ready = lobbySlots.Count(s => s != null && s.readyToBegin);
			if (ready < lobbySlots.Count(s => s != null) || ready < minPlayers) return;
			foreach (NetworkLobbyPlayer s in lobbySlots) if (s != null) s.readyToBegin = false;
			OnLobbyServerPlayersReady();
		}

		public virtual void OnLobbyServerPlayersReady() => ServerChangeScene(playScene);

		public override void OnServerReady(NetworkConnection conn)
		{
			base.OnServerReady(conn);
			NetworkIdentity player = conn.players.FirstOrDefault(p => p != null);
			if (player == null || player.GetComponent<NetworkLobbyPlayer>() == null || inLobby) return;
			GameObject gamePlayer = OnLobbyServerCreateGamePlayer(conn, player.playerControllerId);
			if (gamePlayer == null) gamePlayer = Instantiate(gamePlayerPrefab, Vector3.zero, Quaternion.identity);
			NetworkServer.ReplacePlayerForConnection(conn, gamePlayer, player.playerControllerId);
		}

		public override void OnClientSceneChanged(NetworkConnection conn)
		{
			base.OnClientSceneChanged(conn);
			OnLobbyClientSceneChanged(conn);
		}

		public virtual void OnLobbyStartHost() { }
		public virtual void OnLobbyStopHost() { }
		public virtual void OnLobbyStartClient(NetworkClient lobbyClient) { }
		public virtual void OnLobbyStopClient() { }
		public virtual void OnLobbyServerConnect(NetworkConnection conn) { }
		public virtual void OnLobbyServerDisconnect(NetworkConnection conn) { }
		public virtual void OnLobbyClientConnect(NetworkConnection conn) { }
		public virtual void OnLobbyClientDisconnect(NetworkConnection conn) { }
		public virtual void OnLobbyClientSceneChanged(NetworkConnection conn) { }
		public virtual GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId) => null;
		public virtual GameObject OnLobbyServerCreateGamePlayer(NetworkConnection conn, short playerControllerId) => null;
	}
}
