/*
 * Offline or on the server, the ball entering this trigger scores for scoringPlayer on the
 * ScoreCounter. It then kills the helmet of every car that the scene manager lists for the other
 * player.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;

/*    
 * Allows to score when the ball hits the goal marked with this script
 * */

public class FootballGoal : MonoBehaviour
{
	public ScoreCounter game;
	public int scoringPlayer = 1;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (!NetworkClient.active || NetworkServer.active)
		{
			if (other.gameObject == game.ball)
			{
				game.ScoreForPlayer(scoringPlayer);
				// Only player 1 maps to loser 2. Any other scoringPlayer makes player 1 the loser.
				var loserId = scoringPlayer == 1 ? 2 : 1;

				var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
				foreach (CarBehavior carBehavior in scene.cars)
				{
					if (carBehavior.GetPlayer() == loserId)
					{
						carBehavior.Helmet.GetComponent<HelmetBehavior>().KillPlayer();
					}
				}
			}
		}
	}
}
