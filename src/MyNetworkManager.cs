/*
 * Extends the UNET lobby manager to keep static lists of the game-player Multiplayer components
 * the server creates, and to report when at least two exist and all are initialized. Stopping host
 * or client replaces those lists and the multiplayer settings with fresh ones. Disconnect
 * callbacks first record the cause and host role in the static disconnectionInfo and stop
 * matchmaking, then stop the client or host. A property shows a network-problem flag for a timed
 * window, driven by a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;


public class MyNetworkManager : NetworkLobbyManager
{
    private static List<Multiplayer> players = new List<Multiplayer>();
    private static List<Multiplayer> clientPlayers = new List<Multiplayer>();
    public static DisconnectionInfo disconnectionInfo;

    private static Multiplayer hostPlayer;

    public static List<Multiplayer> Players { get { return players; } }
    public static List<Multiplayer> ClientPlayers { get { return clientPlayers; } }
    public static Multiplayer HostPlayer { get { return hostPlayer; } set { hostPlayer = value; } }

    public override void OnLobbyStartHost()
    {
        base.OnLobbyStartHost();
        GameManager.Instance.multiplayerSettings.isHost = true;
    }

    public override void OnLobbyStartClient(NetworkClient client)
    {
        base.OnLobbyStartClient(client);

        MatchSettings.Instance.gameMode = Utils.GameMode.Multiplayer;
    }

    public override void OnLobbyClientSceneChanged(NetworkConnection conn)
    {
        base.OnLobbyClientSceneChanged(conn);

        if (NetworkManager.networkSceneName.Equals("Game"))
        {
            GameManager.Instance.activeScene = Utils.Scenes.Main;
        }
    }

    public static bool AllPlayersLoaded()
    {
        // Fewer than two players always counts as not loaded; for example, with two players where
        // only one is initialized, 1 < 2 returns false.
        if(players.Count < 2 || players.Where(x => x.isInitialized).Count() < players.Count)
        {
            return false;
        }

        return true;
    }

    public static IEnumerator WaitForPlayersToInitialize()
    {
        // Checks once per frame and has no timeout, so the coroutine keeps running until the
        // condition holds.
        while(!AllPlayersLoaded())
        {
            yield return null;
        }
    }

    public override GameObject OnLobbyServerCreateGamePlayer(NetworkConnection conn, short playerControllerId)
    {
        GameObject player = Instantiate(gamePlayerPrefab, Vector3.zero, Quaternion.identity);
        Multiplayer mp = player.GetComponent<Multiplayer>();

        players.Add(mp);
        // In UNET the host's own local connection has id 0, so only remote players are added to
        // clientPlayers, while every player goes into players.
        if(conn.connectionId > 0)
        {
            clientPlayers.Add(mp);
        }

        return player;
    }

    public override GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId)
    {
        GameObject player = Instantiate(lobbyPlayerPrefab.gameObject);
        return player;
    }

    public override void OnLobbyClientConnect(NetworkConnection conn)
    {
        base.OnLobbyClientConnect(conn);
    }

    void StopSearching()
    {
        GameManager.Instance.GetComponent<NetworkConnector>().StopMatchmaking(true);
    }

    public override void OnLobbyClientDisconnect(NetworkConnection conn)
    {
        // Runs before StopClient/StopHost so that wasHost reads NetworkServer.active while the
        // server state still reflects this session.
        DisconnectionHappened();
        NetworkManager.singleton.StopClient();
    }

    public override void OnLobbyServerDisconnect(NetworkConnection conn)
    {
        DisconnectionHappened();
        NetworkManager.singleton.StopHost();
    }

    public override void OnLobbyStopHost()
    {
        // Init assigns new list instances, so references obtained earlier through Players or
        // ClientPlayers keep pointing at the old lists.
        Init();
    }

    public override void OnLobbyStopClient()
    {
        Init();
    }

    void Init()
    {
        players = new List<Multiplayer>();
        clientPlayers = new List<Multiplayer>();

        GameManager.Instance.multiplayerSettings = new GameManager.MultiplayerSettings();
    }

    void DisconnectionHappened()
    {
        if (!disconnectionInfo.disconnectedMyself)
        {
            GameManager gameManager = GameManager.Instance;
        }

        StopSearching();

        // Only the two opponent-left errors are kept; any other recorded error, or none, is
        // replaced by NetworkProblem.
        if (disconnectionInfo.error != MultiplayerErrors.OpponentLeft && disconnectionInfo.error != MultiplayerErrors.OpponentLeftMidGame)
        {
            disconnectionInfo.error = MultiplayerErrors.NetworkProblem;
        }
        disconnectionInfo.wasHost = NetworkServer.active;
    }

    [SerializeField] private float networkProblemFlagDisplayTime = 3f;
    /// <summary>
    /// Setting false does nothing; the flag clears only when the coroutine's timer runs out. With
    /// the default 3 s, setting true again 2 s after the flag appeared resets the timer and keeps
    /// the flag up for another 3 s.
    /// </summary>
    public bool NetworkProblemsDetected
    {
        get { return networkProblemsDetected; }
        set
        {
            // If problems suddenly got detected -> Show network flag (for a while, then hide)
            if (value == true)
            {
                // If the problem is already shown -> Refresh timer
                if (networkProblemsDetected == true) networkProblemTimer = networkProblemFlagDisplayTime;
                // Otherwise start showing the flag
                else StartCoroutine(RaiseNetworkProblemFlag());
            }
        }
    }
    private bool networkProblemsDetected;
    private float networkProblemTimer;

    private IEnumerator RaiseNetworkProblemFlag()
    {
        networkProblemTimer = networkProblemFlagDisplayTime;
        networkProblemsDetected = true;
        // The timer drops by each frame's deltaTime after the yield, so the flag lasts at least
        // one frame even if the display time is 0.
        while (networkProblemTimer > 0)
        {
            yield return null;
            networkProblemTimer -= Time.deltaTime;
        }
        networkProblemsDetected = false;
    }
}
