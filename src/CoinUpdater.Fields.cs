/*
 * Where the item that CoinUpdater flies to the counter started.
 */
using UnityEngine;

public partial class CoinUpdater
{
	private Vector2 _getItemStartPosition;
}
