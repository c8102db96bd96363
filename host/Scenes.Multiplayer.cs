/*
 * The multiplayer area's scene data: the network manager (a MyNetworkManager kept across loads) with
 * its lobby and game player prefabs, in every menu and game scene, listening and looking for a host at
 * the address that GAME_MULTIPLAYER_HOST names (address:port; default this machine, localhost:7777).
 * The lobby waits in the Game scene until both players are ready, then the match begins there. The
 * game UI's multiplayer info screen is hidden until a match shows it; the end screen has its Back.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void MultiplayerMenu(GameObject canvas, MenuHandler handler)
	{
		MultiplayerManager();
		/* The red (player two) car and helmet lists. */
		CarSelectionMenu selection = handler.carSelectionMenuObj.GetComponent<CarSelectionMenu>();
		selection.scrollViewCarsRed.GetComponent<CarScrollView>().playerIndex = 2;
		selection.scrollViewHelmetsRed.GetComponent<HelmetScrollView>().playerIndex = 2;
	}

	static partial void MultiplayerGame(GameObject canvas, GameUI ui)
	{
		MultiplayerManager();
		ui.multiplayerInfoScreen.SetActive(false);
		/* Leaving from the end screen tells the opponent. */
		GameOverPanel gameOver = ui.panelGameOverMenu.GetComponent<GameOverPanel>();
		Child(gameOver.buttonPanelObj, "Back", typeof(SoundButton)).GetComponent<Button>().onClick.AddListener(gameOver.OnClickBack);
	}

	static void MultiplayerManager()
	{
		var manager = new GameObject("NetworkManager").AddComponent<MyNetworkManager>();
		string[] address = (Environment.GetEnvironmentVariable("GAME_MULTIPLAYER_HOST") ?? "localhost:7777").Split(':');
		manager.networkAddress = address[0];
		manager.networkPort = address.Length > 1 ? int.Parse(address[1]) : 7777;
		manager.lobbyScene = "Game";
		manager.playScene = "Game";
		manager.minPlayers = 2;
		manager.maxPlayers = 2;
		manager.lobbyPlayerPrefab = Engine.Prefab("LobbyPlayer").AddComponent<NetworkLobbyPlayer>();
		manager.gamePlayerPrefab = Engine.Prefab("GamePlayer");
		manager.gamePlayerPrefab.AddComponent<Multiplayer>();
	}
}
