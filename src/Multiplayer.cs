/*
 * The networked game player, one per connection, created by MyNetworkManager when the match scene
 * loads. It carries its owner's steering input (synced from owner to everyone), the readiness flags
 * the server waits on (isInitialized, readyForLevelItems, readyForCars, readyToPlay) and the match
 * messages: commands go from a client to the server, RPCs from the server to the clients (among them
 * the helmet hits, which only the server detects). A message that reaches the side that sent it is
 * ignored. The owner registers itself as GameManager's multiplayer player; the player of the host's
 * own connection is MyNetworkManager.HostPlayer.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

public class Multiplayer : NetworkBehaviour
{
	public delegate void OpponentReadyEventHandler();

	/// <summary>
	/// Raised when the opponent asks for a rematch.
	/// </summary>
	public static event OpponentReadyEventHandler OpponentReady;
	/// <summary>
	/// Raised on clients when the server's sudden-death countdown starts, with its seconds.
	/// </summary>
	public static event Action<int> StartSuddenDeathTimer;

	[SyncVar]
	public float input;

	public bool isInitialized;
	public bool readyForLevelItems;
	public bool readyForCars;
	public bool readyToPlay;

	// Each device steers with the player-one controls; the value is kept un-negated and
	// MultiplayerController negates it as HumanController does.
	private HumanController _humanController = new HumanController(1);

	public override void OnStartServer()
	{
		// In UNET the host's own connection has id 0.
		if (connectionToClient != null && connectionToClient.connectionId == 0)
		{
			MyNetworkManager.HostPlayer = this;
		}
	}

	public override void OnStartLocalPlayer()
	{
		GameManager.Instance.multiplayerSettings.player = this;
	}

	void Start()
	{
		if (isLocalPlayer)
		{
			CallCmdSetInitialized();
		}
	}

	void Update()
	{
		if (!isLocalPlayer)
			return;

		float value = -_humanController.GetControl();
		if (isServer)
			Networkinput = value;
		else
			CallCmdSetInput(value);
	}

	BaseScene GetScene()
	{
		GameObject sceneManager = GameObject.Find(Loader.SCENE_MANAGER_NAME);
		return sceneManager != null ? sceneManager.GetComponent<BaseScene>() : null;
	}

	/// <summary>
	/// The opponent left: the cause is recorded (mid-game while a round is on) and the game UI's
	/// info screen shows it.
	/// </summary>
	void OpponentLeft(bool showWinMessage)
	{
		BaseScene scene = GetScene();
		MyNetworkManager.disconnectionInfo.error = scene != null && !scene.roundOver ? MultiplayerErrors.OpponentLeftMidGame : MultiplayerErrors.OpponentLeft;

		GameUI gameUI = FindObjectOfType<GameUI>();
		if (gameUI != null)
		{
			gameUI.multiplayerInfoScreen.SetActive(true);
			gameUI.multiplayerInfoScreen.GetComponent<MultiplayerInfoScreen>().ShowOpponentLeftScreen(showWinMessage);
		}
	}

	void SetOpponentReadyToPlay(bool readyToPlay)
	{
		this.readyToPlay = readyToPlay;
		if (readyToPlay && OpponentReady != null)
		{
			OpponentReady();
		}
	}

	[Command]
	void CmdSetInitialized() { isInitialized = true; }

	[Command]
	void CmdSetInput(float value) { Networkinput = value; }

	[Command]
	void CmdSetReadyForRound()
	{
		readyForLevelItems = true;
		readyForCars = true;
	}

	[Command]
	void CmdOpponentLeft(bool showWinMessage)
	{
		if (!isLocalPlayer) OpponentLeft(showWinMessage);
	}

	[Command]
	void CmdSetReadyToPlay(bool readyToPlay)
	{
		if (!isLocalPlayer) SetOpponentReadyToPlay(readyToPlay);
	}

	[ClientRpc]
	void RpcOpponentLeft(bool showWinMessage)
	{
		if (!isLocalPlayer) OpponentLeft(showWinMessage);
	}

	[ClientRpc]
	void RpcSetReadyToPlay(bool readyToPlay)
	{
		if (!isLocalPlayer) SetOpponentReadyToPlay(readyToPlay);
	}

	/// <summary>
	/// A client takes the server's level, cars and helmets, builds the round and reports that it is
	/// ready for the level items and cars.
	/// </summary>
	[ClientRpc]
	void RpcPrepareClientForRound(int levelId, bool spawnSidesSwapped, int p1Car, int p2Car, int p1Helmet, int p2Helmet, bool useMultipleCars)
	{
		if (isServer)
			return;

		MatchSettings.Instance.level = levelId;
		MatchSettings.Instance.SetP1Cars(p1Car);
		MatchSettings.Instance.SetP2Cars(p2Car);
		MatchSettings.Instance.p1Helmet = p1Helmet;
		MatchSettings.Instance.p2Helmet = p2Helmet;
		MatchSettings.Instance.useMultipleCars = useMultipleCars;

		BaseScene scene = GetScene();
		if (scene is MultiplayerFootballScene)
			((MultiplayerFootballScene)scene).ClientLoadNewLevel();
		else if (scene is MultiplayerScene)
			((MultiplayerScene)scene).ClientLoadNewLevel();

		GameManager.Instance.multiplayerSettings.player.CallCmdSetReadyForRound();
	}

	/// <summary>
	/// The server's helmet hit, scored on a client as the server scored it.
	/// </summary>
	[ClientRpc]
	void RpcHelmetHit(int player)
	{
		MultiplayerScene scene = GetScene() as MultiplayerScene;
		if (!isServer && scene != null)
			scene.ClientHelmetHit(player);
	}

	[ClientRpc]
	void RpcFootballGoalScored(int player)
	{
		MultiplayerFootballScene scene = GetScene() as MultiplayerFootballScene;
		if (!isServer && scene != null)
			scene.GoalScored(player);
	}

	[ClientRpc]
	void RpcStartSuddenDeathCountdown(int seconds)
	{
		if (!isServer && StartSuddenDeathTimer != null)
			StartSuddenDeathTimer(seconds);
	}

	[ClientRpc]
	void RpcTriggerMine(NetworkInstanceId mineId)
	{
		if (isServer)
			return;

		GameObject mine = ClientScene.FindLocalObject(mineId);
		if (mine != null)
			mine.GetComponent<Mine>().Trigger();
	}

	// U_NET - BEGIN FROM HERE
	// What UNet's code generator writes: a command runs at once on the host and goes from a client to the server; an RPC
	// goes from the server to every client, the host's own among them.

	public float Networkinput
	{
		get { return input; }
		[param: In]
		set { SetSyncVar(value, ref input, 1u); }
	}

	public void CallCmdSetInitialized() { if (isServer) { CmdSetInitialized(); return; } SendCommandInternal("CmdSetInitialized"); }
	public void CallCmdSetInput(float value) { if (isServer) { CmdSetInput(value); return; } SendCommandInternal("CmdSetInput", value); }
	public void CallCmdSetReadyForRound() { if (isServer) { CmdSetReadyForRound(); return; } SendCommandInternal("CmdSetReadyForRound"); }
	public void CallCmdOpponentLeft(bool showWinMessage) { if (isServer) { CmdOpponentLeft(showWinMessage); return; } SendCommandInternal("CmdOpponentLeft", showWinMessage); }
	public void CallCmdSetReadyToPlay(bool readyToPlay) { if (isServer) { CmdSetReadyToPlay(readyToPlay); return; } SendCommandInternal("CmdSetReadyToPlay", readyToPlay); }
	public void CallRpcOpponentLeft(bool showWinMessage) { SendRPCInternal("RpcOpponentLeft", showWinMessage); }
	public void CallRpcSetReadyToPlay(bool readyToPlay) { SendRPCInternal("RpcSetReadyToPlay", readyToPlay); }
	public void CallRpcPrepareClientForRound(int levelId, bool spawnSidesSwapped, int p1Car, int p2Car, int p1Helmet, int p2Helmet, bool useMultipleCars)
	{
		SendRPCInternal("RpcPrepareClientForRound", levelId, spawnSidesSwapped, p1Car, p2Car, p1Helmet, p2Helmet, useMultipleCars);
	}
	public void CallRpcHelmetHit(int player) { SendRPCInternal("RpcHelmetHit", player); }
	public void CallRpcFootballGoalScored(int player) { SendRPCInternal("RpcFootballGoalScored", player); }
	public void CallRpcStartSuddenDeathCountdown(int seconds) { SendRPCInternal("RpcStartSuddenDeathCountdown", seconds); }
	public void CallRpcTriggerMine(NetworkInstanceId mineId) { SendRPCInternal("RpcTriggerMine", mineId); }
	// U_NET - END ABOVE
}
