/*
 * The out-of-bounds area of a football field. Offline or on the server, the ball entering it is
 * put back by the football scene, and a car whose body enters it is removed and respawned.
 */
using UnityEngine;
using UnityEngine.Networking;

public class FootballOB : MonoBehaviour
{
	public ScoreCounter game;
	FootballScene sceneScript;

	void Awake()
	{
		sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<FootballScene>();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (!NetworkClient.active || NetworkServer.active)
		{
			if (other.gameObject == game.ball)
			{
				sceneScript.BallOutOfBounds();
			}
			else
			{
				// A car counts once, when its body leaves the field.
				CarBehavior car = other.GetComponentInParent<CarBehavior>();
				if (car != null && other.attachedRigidbody == car.Body)
				{
					sceneScript.CarOutOfBounds(car.transform);
				}
			}
		}
	}

}
