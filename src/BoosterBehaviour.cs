/*
 * Marks a booster zone (a trigger tagged BoosterController) for the tyres inside it: the
 * directions it boosts, its power, and whether it steers AI cars regardless of their balance.
 */
using UnityEngine;

public class BoosterBehaviour : MonoBehaviour
{
	public bool IsLeft;
	public bool IsRight;
	public float Power;
	public bool UsedByAI;
	public bool IgnoreBalance;
}
