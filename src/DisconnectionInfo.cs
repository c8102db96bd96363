/*
 * What is known about the last disconnection: whether this player left on purpose, the cause, and
 * whether this player was hosting. A value kept in MyNetworkManager.disconnectionInfo.
 */
public struct DisconnectionInfo
{
	public bool disconnectedMyself;
	public MultiplayerErrors error;
	public bool wasHost;
}
