/*
 * Network sync of a spawned level item: the server's transform is the one clients show. It carries
 * no state of its own; on the host the server's item is the one its own client sees.
 */
using UnityEngine.Networking;

public class SyncTransform : NetworkBehaviour
{
}
