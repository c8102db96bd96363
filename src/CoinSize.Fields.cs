/*
 * The original size that CoinSize scales.
 */
using UnityEngine;

public partial class CoinSize
{
	private Vector2 _origSize;
}
