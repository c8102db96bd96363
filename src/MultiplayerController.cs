/*
 * Steers a car from a networked player's input value, negated like the human controller's output.
 */
using UnityEngine;

public class MultiplayerController : ICarController
{
	private Multiplayer player;

	public MultiplayerController(Multiplayer player)
	{
		this.player = player;
	}

	public float GetControl()
	{
		return -player.input;
	}

	public void Destroy()
	{
		
	}
}
