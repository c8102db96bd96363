/*
 * The synchronised point UfoShipHC's sweep is centred on (dirty bit 1).
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class UfoShipHC
{
	[SyncVar]
	private Vector3 origo;
}
