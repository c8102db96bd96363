/*
 * Names an object inside a level prefab for the network code, which looks it up by this text (for
 * example "Football" for the ball that the server spawns over the network).
 */
using UnityEngine;

public class NetworkTag : MonoBehaviour
{
	public string Tag;
}
