/*
 * The raid boss menu's asset of play costs.
 */
using UnityEngine;

public class RaidBossCostAsset : ScriptableObject
{
}
