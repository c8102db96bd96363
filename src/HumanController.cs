/*
 * Turns player 1 or 2 input into a steering value: the virtual horizontal axis, overridden by the
 * shoulder buttons (left gives -1, right gives 1, left wins if both are held), then negated. Any
 * other player number returns 0.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;


public class HumanController : ICarController
{
	private int player;

	protected GameManager 		_gman;

	public HumanController(int player)
	{
		this.player = player;
	}

	public float GetControl()
	{
		float value = 0;

		if(player == 1)
		{
			value = CrossPlatformInputManager.GetAxis(GameUI.P1HorizontalVirtualAxisName);

			if(Input.GetButton("L1L2P1"))
			{
				value = -1;
			}
			else if(Input.GetButton("R1R2P1"))
			{
				value = 1;
			}
		}
		else if (player == 2)
		{
			value = CrossPlatformInputManager.GetAxis(GameUI.P2HorizontalVirtualAxisName);

			if(Input.GetButton("L1L2P2"))
			{
				value = -1;
			}
			else if(Input.GetButton("R1R2P2"))
			{
				value = 1;
			}
		}

		return -value;
	}

	public void Destroy()
	{
	}
}
