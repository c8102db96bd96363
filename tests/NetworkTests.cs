/*
 * Builds a minimal Menu and Game scene in code, registers the lobby and game player prefabs, and
 * has NetworkConnector find a multiplayer game on a free loopback port. After four seconds this
 * start has become the host. The Game scene is loaded, the server is active, and one local,
 * initialized Multiplayer player is both the host player and the settings' player. No client has
 * joined and the MultiplayerScene has no cars yet. Stopping the host then turns the server off and
 * empties the player list.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class NetworkTests
{
	[Fact]
	public void HostedMatchMovesTheLobbyToTheGameAndWaitsForTheOpponent()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		GameObject lobbyPlayer = Engine.Prefab("LobbyPlayer");
		lobbyPlayer.AddComponent<NetworkLobbyPlayer>();
		GameObject gamePlayer = Engine.Prefab("GamePlayer");
		gamePlayer.AddComponent<Multiplayer>();
		GameObject bgScreen = Engine.Prefab("BgScreen");
		// The BgScreen prefab gets a camera child carrying BgScreen and is registered for
		// Resources under Scene/BgScreen.
		new GameObject("BgScreenCamera", typeof(BgScreen)).transform.SetParent(bgScreen.transform);
		Resources.Register("Scene/BgScreen", bgScreen);
		// Listening on port 0 picks a free port, which is released again so the network manager
		// can use it.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();

		GameObject infoScreen = null;
		// This runs on each load of Menu, building the managers and a network manager aimed at
		// that port. infoScreen is captured here for FindGame.
		Engine.RegisterScene("Menu", () =>
		{
			new GameObject("GameManager", typeof(GameManager), typeof(NetworkConnector), typeof(MatchSettings), typeof(MissionManager), typeof(PlayerDataManager));
			var manager = new GameObject("NetworkManager").AddComponent<MyNetworkManager>();
			manager.networkAddress = "127.0.0.1";
			manager.networkPort = port;
			manager.lobbyScene = "Menu";
			manager.playScene = "Game";
			manager.lobbyPlayerPrefab = lobbyPlayer.GetComponent<NetworkLobbyPlayer>();
			manager.gamePlayerPrefab = gamePlayer;
			infoScreen = new GameObject("MultiplayerInfoScreen");
			infoScreen.SetActive(false);
			infoScreen.AddComponent<MultiplayerInfoScreen>();
		});
		Engine.RegisterScene("Game", () =>
		{
			new GameObject("Main Camera", typeof(Camera), typeof(CameraResizer)) { tag = "MainCamera" };
			new GameObject("Loader", typeof(Loader));
		});
		SceneManager.LoadScene("Menu");
		Engine.Step();

		GameManager.Instance.selectedGameMode = Utils.GameMode.Multiplayer;
		GameManager.Instance.GetComponent<NetworkConnector>().FindGame(infoScreen);
		Engine.Run(4f);

		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.True(NetworkServer.active);
		Assert.True(GameManager.Instance.multiplayerSettings.isHost);
		Assert.Equal(Utils.GameMode.Multiplayer, MatchSettings.Instance.gameMode);
		Multiplayer player = Assert.Single(MyNetworkManager.Players);
		Assert.True(player.isLocalPlayer);
		Assert.True(player.isInitialized);
		Assert.Same(player, MyNetworkManager.HostPlayer);
		Assert.Same(player, GameManager.Instance.multiplayerSettings.player);
		Assert.Empty(MyNetworkManager.ClientPlayers);
		// This is false while the host is the only player.
		Assert.False(MyNetworkManager.AllPlayersLoaded());
		var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<MultiplayerScene>();
		Assert.NotNull(scene);
		Assert.Empty(scene.cars);

		NetworkManager.singleton.StopHost();
		Assert.False(NetworkServer.active);
		Assert.Empty(MyNetworkManager.Players);
	}
}
