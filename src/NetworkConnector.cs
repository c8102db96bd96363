/*
 * Finds an online match on the local network, from the GameManager object. FindGame starts the
 * network transport, then looks for a host at the network manager's address for searchTime seconds
 * of real time and joins it; when none answers, this device hosts the match and waits for an
 * opponent; if hosting fails, the info screen it was given shows the network error. Either way its
 * lobby player is then ready to begin. StopMatchmaking ends the search.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkConnector : MonoBehaviour
{
	public float searchTime = 3f;

	public bool networkTransportStarted;

	private GameObject _infoScreen;
	private Coroutine _searchRoutine;

	public void FindGame(GameObject infoScreen)
	{
		_infoScreen = infoScreen;
		StopMatchmaking(true);

		// A new search starts with no disconnection recorded.
		MyNetworkManager.disconnectionInfo = new DisconnectionInfo();

		if (!networkTransportStarted)
		{
			NetworkTransport.Init();
			networkTransportStarted = true;
		}

		_searchRoutine = StartCoroutine(SearchAndHost());
	}

	private IEnumerator SearchAndHost()
	{
		NetworkClient client = NetworkManager.singleton.StartClient();
		float searchEnd = Time.realtimeSinceStartup + searchTime;
		while (!client.isConnected && Time.realtimeSinceStartup < searchEnd)
		{
			yield return null;
		}
		_searchRoutine = null;

		if (!client.isConnected)
		{
			NetworkManager.singleton.StopClient();
			if (NetworkManager.singleton.StartHost() == null)
			{
				_infoScreen.GetComponent<MultiplayerInfoScreen>().ShowDisconnectedScreen();
				yield break;
			}
		}

		// The lobby begins once both players are ready (the lobby's minimum).
		NetworkLobbyPlayer localLobbyPlayer = null;
		while (localLobbyPlayer == null && NetworkClient.active)
		{
			localLobbyPlayer = FindObjectsOfType<NetworkLobbyPlayer>().FirstOrDefault(x => x.isLocalPlayer);
			yield return null;
		}
		if (localLobbyPlayer != null)
		{
			localLobbyPlayer.SendReadyToBeginMessage();
		}
	}

	public void StopMatchmaking(bool stopSearch)
	{
		if (stopSearch && _searchRoutine != null)
		{
			StopCoroutine(_searchRoutine);
			_searchRoutine = null;
		}
	}
}
