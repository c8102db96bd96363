using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;
using System;

public class MultiplayerInfoScreen : MonoBehaviour {
	public Text mainText, subText;
	public GameObject winText, readyIcon, downloadButton;

	private bool _backClickedAlready;

	void OnEnable() {
		if( winText != null ) {
			winText.SetActive(false);
		}
		ShowDefaultScreen();
		if( readyIcon != null ) {
			readyIcon.SetActive(false);
		}
		InputManager.Instance.EnableAndroidBackButton(false);
		_backClickedAlready = false;
	}

	void OnDisable() {
		InputManager.Instance.EnableAndroidBackButton(true);
	}

	void Update() {
		#if UNITY_ANDROID
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnBackClicked();
		}
		#endif
	}

	public void ShowOpponentLeftScreen(bool showWinMessage) {
		mainText.text = LocalizationManager.Instance.GetString("opponent_left");
		mainText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		StartCoroutine(CountdownToMatchmaking(5f));

		if (showWinMessage && winText != null) {
			Text t = winText.GetComponent<Text>();
			t.text = LocalizationManager.Instance.GetString("you_win");
			t.font = LocalizationManager.Instance.GetCurrentFontFamily();
			winText.SetActive(true);
			t.color = new Color32(67, 167, 248, 255);
		}
	}

	public void ShowDefaultScreen() {
		mainText.text = LocalizationManager.Instance.GetString("waiting_opponent");
		subText.text = LocalizationManager.Instance.GetString("use_same_wifi");
		mainText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		subText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		if (downloadButton != null) {
			downloadButton.SetActive(false);
		}
	}

	public void ShowReadyToReplayScreen() {
		mainText.text = LocalizationManager.Instance.GetString("waiting_opponent");
		mainText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		subText.text = string.Empty;
		if( readyIcon != null ) {
			readyIcon.SetActive(true);
		}
	}

	public void ShowVersionMismatchScreen() {
		mainText.text = LocalizationManager.Instance.GetString("update_required");
		mainText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		subText.text = LocalizationManager.Instance.GetString("download");
		subText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		if( downloadButton != null ) {
			downloadButton.SetActive(true);
		}
	}

	public void ShowDisconnectedScreen() {
		mainText.text = LocalizationManager.Instance.GetString("network_error");
		mainText.font = LocalizationManager.Instance.GetCurrentFontFamily();
		StartCoroutine(CountdownToMatchmaking(5f));
	}

	public void OnclickDownload() {
		#if UNITY_ANDROID
		Application.OpenURL("market://details?id=com.pribevik.driveahead");
		#elif UNITY_IOS
		Application.OpenURL("itms-apps://itunes.apple.com/app/id993701637");
		#endif
	}

	public void OnBackClicked() {
		if( !_backClickedAlready ) {
			StartCoroutine(GoBack());
			_backClickedAlready = true;
		}
	}

	private IEnumerator GoBack() {
		if( NetworkManager.networkSceneName.Equals("Game") ) {
			MyNetworkManager.disconnectionInfo.disconnectedMyself = true;

			if( NetworkServer.active ) {
				GameManager.Instance.multiplayerSettings.player.CallRpcOpponentLeft(true);
			} else {
				GameManager.Instance.multiplayerSettings.player.CallCmdOpponentLeft(true);
			}

			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.5f));
		}

		if( NetworkServer.active ) {
			NetworkManager.singleton.StopHost();
		}
		if( NetworkClient.active ) {
			NetworkManager.singleton.StopClient();
		}

		NetworkConnector connector = GameManager.Instance.GetComponent<NetworkConnector>();

		if( connector.networkTransportStarted ) {
			GameManager.Instance.GetComponent<NetworkConnector>().StopMatchmaking(true);
			NetworkTransport.Shutdown();
		}

		connector.networkTransportStarted = false;

		gameObject.SetActive(false);
	}

	private IEnumerator CountdownToMatchmaking(float n) {
		while( n > 0f ) {
			subText.text = LocalizationManager.Instance.GetFormattedString("searching_opponent_in_x_seconds",Mathf.Ceil(n).ToString());
			subText.font = LocalizationManager.Instance.GetCurrentFontFamily();
			yield return null;
			n -= Time.unscaledDeltaTime;
		}
		ShowDefaultScreen();

		GameManager gman = GameManager.Instance;
		MatchSettings.Instance.level = 0;
		gman.selectedGameMode = Utils.GameMode.Multiplayer;
		gman.GetComponent<NetworkConnector>().FindGame(this.gameObject);
	}

	public void OnDebugStartHostClicked() {
		GameManager.Instance.GetComponent<NetworkConnector>().StopMatchmaking(true);
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		NetworkManager.singleton.StartHost();
	}

	public void OnDebugStartClientClicked() {
		GameManager.Instance.GetComponent<NetworkConnector>().StopMatchmaking(true);
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		NetworkManager.singleton.StartClient();
	}
}
