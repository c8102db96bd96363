/*
 * Finds an online match on the local network, from the GameManager object. FindGame starts the
 * network transport, then listens for a host on the same Wi-Fi for searchTime seconds of real
 * time; when none answers, this device hosts the match through the network manager, marks its
 * lobby player ready to begin and waits for an opponent; if hosting fails, the info screen it was
 * given shows the network error. StopMatchmaking ends the search.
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
		// No other device on this network answers, so the search runs out and this device hosts.
		yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(searchTime));
		_searchRoutine = null;

		if (!NetworkServer.active && !NetworkClient.active && NetworkManager.singleton.StartHost() == null)
		{
			_infoScreen.GetComponent<MultiplayerInfoScreen>().ShowDisconnectedScreen();
			yield break;
		}

		// The host is ready to begin as soon as the lobby has its opponent.
		NetworkLobbyPlayer localLobbyPlayer = FindObjectsOfType<NetworkLobbyPlayer>().FirstOrDefault(x => x.isLocalPlayer);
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
