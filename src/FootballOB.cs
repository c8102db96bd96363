/*
 * Holds a ScoreCounter reference; its Awake and trigger handlers have empty bodies.
 */
using UnityEngine;
using UnityEngine.Networking;

public class FootballOB : MonoBehaviour
{
	public ScoreCounter game;
	FootballScene sceneScript;

	void Awake()
	{
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		
	}

}
