// Stand-in for Unity's UNet high-level API (UnityEngine.Networking, the legacy Multiplayer HLAPI) as a loopback:
// the local player hosts, server and local client run in this process and share the spawned objects, the lobby
// callbacks come in UNet's order, and no remote peer or relay is reached (a pure client finds no server).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

	public class NetworkConnection
	{
		public int connectionId;
		internal readonly List<NetworkIdentity> players = new List<NetworkIdentity>();
		public NetworkConnection(int connectionId) { this.connectionId = connectionId; }
	}

	public class NetworkClient
	{
		static readonly List<NetworkClient> allClients = new List<NetworkClient>();
		public static bool active => allClients.Count > 0;
		public NetworkConnection connection { get; internal set; }
		public bool isConnected => connection != null;
		internal NetworkClient() { allClients.Add(this); }
		internal void Shutdown() { connection = null; allClients.Remove(this); }
	}

	public sealed class NetworkTransport
	{
		public static void Init() { }
		public static void Shutdown() { }
	}

	public sealed class NetworkIdentity : MonoBehaviour
	{
		public bool localPlayerAuthority;
		internal bool server;
		public NetworkInstanceId netId { get; internal set; }
		public NetworkConnection connectionToClient { get; internal set; }
		public short playerControllerId { get; internal set; } = -1;
		public bool isServer => server && NetworkServer.active;
		public bool isLocalPlayer { get; internal set; }
		internal NetworkBehaviour[] behaviours => GetComponents<NetworkBehaviour>();
	}

	[RequireComponent(typeof(NetworkIdentity))]
	public class NetworkBehaviour : MonoBehaviour
	{
		NetworkIdentity view;
		NetworkIdentity identity => view != null ? view : (view = GetComponent<NetworkIdentity>());
		public bool isServer => identity != null && identity.isServer;
		public bool isLocalPlayer => identity != null && identity.isLocalPlayer;
		public NetworkConnection connectionToClient => identity != null ? identity.connectionToClient : null;
		public uint syncVarDirtyBits { get; private set; }

		public void SetDirtyBit(uint dirtyBit) => syncVarDirtyBits |= dirtyBit;
		protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
		{
			if (value == null ? fieldValue == null : value.Equals(fieldValue)) return;
			SetDirtyBit(dirtyBit);
			fieldValue = value;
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

		public void SendReadyToBeginMessage()
		{
			readyToBegin = true;
			(NetworkManager.singleton as NetworkLobbyManager)?.CheckReadyToBegin();
		}
	}

	public sealed class NetworkServer
	{
		static readonly Dictionary<NetworkInstanceId, NetworkIdentity> objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
		internal static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
		static uint nextNetworkId = 1;
		public static bool active { get; internal set; }
		public static bool localClientActive { get; internal set; }

		internal static void Shutdown()
		{
			active = localClientActive = false;
			connections.Clear();
		}

		// The local client's copies are the spawned objects themselves: stopping the client destroys them.
		internal static void DestroyAllClientObjects()
		{
			foreach (NetworkIdentity id in objects.Values) if (id != null) Object.Destroy(id.gameObject);
			objects.Clear();
		}

		internal static GameObject FindLocalObject(NetworkInstanceId netId) => objects.TryGetValue(netId, out NetworkIdentity id) && id != null ? id.gameObject : null;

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
		}

		public static void Destroy(GameObject obj)
		{
			NetworkIdentity id = obj == null ? null : obj.GetComponent<NetworkIdentity>();
			if (id == null) { Debug.LogError("DestroyObject: " + obj + " has no NetworkIdentity"); return; }
			objects.Remove(id.netId);
			Object.Destroy(obj);
		}

		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			NetworkIdentity id = player.GetComponent<NetworkIdentity>();
			if (id == null) { Debug.LogError("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player); return false; }
			id.connectionToClient = conn;
			id.playerControllerId = playerControllerId;
			conn.players.Add(id);
			Spawn(player);
			if (conn.connectionId == 0 && localClientActive)
			{
				id.isLocalPlayer = true;
				foreach (NetworkBehaviour b in id.behaviours) b.OnStartLocalPlayer();
			}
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
		public static void RegisterPrefab(GameObject prefab, NetworkHash128 newAssetId)
		{
			if (prefab.GetComponent<NetworkIdentity>() == null) Debug.LogError("Could not register '" + prefab.name + "' since it contains no NetworkIdentity component");
		}

		public static GameObject FindLocalObject(NetworkInstanceId netId) => NetworkServer.FindLocalObject(netId);
	}

	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;
		public static string networkSceneName = "";

		public bool dontDestroyOnLoad = true;
		public string onlineScene = "";
		public string offlineScene = "";
		public GameObject playerPrefab;
		public bool autoCreatePlayer = true;
		public NetworkClient client;

		public int numPlayers => NetworkServer.connections.Sum(c => c.players.Count(p => p != null));

		void Awake()
		{
			if (singleton != null && singleton != this) { Destroy(gameObject); return; }
			singleton = this;
			if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
		}

		public virtual NetworkClient StartHost()
		{
			OnStartHost();
			if (!StartServer()) return null;
			client = new NetworkClient { connection = new NetworkConnection(0) };
			NetworkServer.localClientActive = true;
			NetworkServer.connections.Add(client.connection);
			OnServerConnect(client.connection);
			OnStartClient(client);
			OnClientConnect(client.connection);
			return client;
		}

		public bool StartServer()
		{
			NetworkServer.active = true;
			OnStartServer();
			if (!string.IsNullOrEmpty(onlineScene) && onlineScene != SceneManager.GetActiveScene().name) ServerChangeScene(onlineScene);
			return true;
		}

		// A pure client looks for a server; no host runs outside this process, so the connection fails.
		public NetworkClient StartClient()
		{
			client = new NetworkClient();
			OnStartClient(client);
			Debug.LogError("UNet Client Disconnect Error: Timeout");
			OnClientDisconnect(new NetworkConnection(0));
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
			if (!string.IsNullOrEmpty(offlineScene)) ServerChangeScene(offlineScene);
		}

		public void StopClient()
		{
			OnStopClient();
			if (client != null) { client.Shutdown(); client = null; }
			NetworkServer.DestroyAllClientObjects();
		}

		public virtual void ServerChangeScene(string newSceneName)
		{
			networkSceneName = newSceneName;
			SceneManager.sceneLoaded += FinishLoadScene;
			SceneManager.LoadScene(newSceneName);
		}

		void FinishLoadScene(Scene scene, LoadSceneMode mode)
		{
			SceneManager.sceneLoaded -= FinishLoadScene;
			if (NetworkServer.active) OnServerSceneChanged(networkSceneName);
			if (client != null && client.isConnected) OnClientSceneChanged(client.connection);
		}

		public virtual void OnStartHost() { }
		public virtual void OnStartServer() { }
		public virtual void OnStartClient(NetworkClient client) { }
		public virtual void OnStopHost() { }
		public virtual void OnStopServer() { }
		public virtual void OnStopClient() { }
		public virtual void OnServerConnect(NetworkConnection conn) { }
		public virtual void OnServerReady(NetworkConnection conn) { }
		public virtual void OnServerSceneChanged(string sceneName) { }

		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			if (playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
			NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab, Vector3.zero, Quaternion.identity), playerControllerId);
		}

		public virtual void OnClientConnect(NetworkConnection conn)
		{
			ClientReady(conn);
			if (autoCreatePlayer) OnServerAddPlayer(conn, 0);
		}

		public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }

		public virtual void OnClientSceneChanged(NetworkConnection conn)
		{
			ClientReady(conn);
			if (autoCreatePlayer && conn.players.Count(p => p != null) == 0) OnServerAddPlayer(conn, 0);
		}

		// ClientScene.Ready of the local client reaches the server in the same process.
		void ClientReady(NetworkConnection conn)
		{
			if (NetworkServer.active) OnServerReady(conn);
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

		public override void OnStartHost() => OnLobbyStartHost();
		public override void OnStopHost() => OnLobbyStopHost();
		public override void OnStartClient(NetworkClient lobbyClient) => OnLobbyStartClient(lobbyClient);
		public override void OnStopClient() => OnLobbyStopClient();
		public override void OnClientDisconnect(NetworkConnection conn) => OnLobbyClientDisconnect(conn);

		public override void OnStartServer()
		{
			if (string.IsNullOrEmpty(lobbyScene)) Debug.LogError("NetworkLobbyManager LobbyScene is empty. Set the LobbyScene in the inspector for the NetworkLobbyMangaer");
			if (string.IsNullOrEmpty(playScene)) Debug.LogError("NetworkLobbyManager PlayScene is empty. Set the PlayScene in the inspector for the NetworkLobbyMangaer");
			lobbySlots = new NetworkLobbyPlayer[maxPlayers];
		}

		public override void OnServerConnect(NetworkConnection conn)
		{
			if (numPlayers >= maxPlayers || SceneManager.GetActiveScene().name != lobbyScene) { NetworkServer.connections.Remove(conn); return; }
			OnLobbyServerConnect(conn);
		}

		public override void OnClientConnect(NetworkConnection conn)
		{
			OnLobbyClientConnect(conn);
			base.OnClientConnect(conn);
		}

		public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			if (SceneManager.GetActiveScene().name != lobbyScene) return;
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
			if (SceneManager.GetActiveScene().name != lobbyScene) return;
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
			if (player == null || player.GetComponent<NetworkLobbyPlayer>() == null || SceneManager.GetActiveScene().name == lobbyScene) return;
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
