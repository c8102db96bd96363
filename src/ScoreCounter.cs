/*
 * Keeps the football match's ball and counts goals. Offline or on the server a goal raises the
 * scorer's score in GameManager and is handed to the football scene; a network client only
 * replays what the server sent, so it counts nothing here. RespawnBall puts the ball back where
 * it started, at rest: after every goal, once the scene has hidden it, and when it leaves the field.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ScoreCounter : MonoBehaviour
{
	public GameObject ball;
	public GameObject ballHiddenPosition;

	private Vector3 _ballStartPosition;

	private void Awake()
	{
		if (ball != null) {
			_ballStartPosition = ball.transform.position;
		}
	}

	public void ScoreForPlayer(int player)
	{
		if (NetworkClient.active && !NetworkServer.active) {
			return;
		}
		if (player == 1) {
			GameManager.Instance.footballScore1++;
		}
		else if (player == 2) {
			GameManager.Instance.footballScore2++;
		}
		FootballScene scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<FootballScene>();
		if (scene != null) {
			scene.GoalScored(player);
		}
		Invoke("RespawnBall", 2f);
	}

	public void RespawnBall()
	{
		ball.transform.position = _ballStartPosition;
		ball.SetActive(true);
		Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
		if (body != null) {
			body.velocity = Vector2.zero;
			body.angularVelocity = 0f;
		}
	}
}
