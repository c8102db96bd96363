/*
 * An entry of the content references asset: the foreground prefab drawn over an arena, with its id.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaForeground
{
	[SerializeField]
	private ArenaForeGroundID _arenaForegroundID;
	[SerializeField]
	private GameObject _gameObject;

	public ArenaForeGroundID ArenaForegroundID => _arenaForegroundID;
	public GameObject gameObject => _gameObject;
}
