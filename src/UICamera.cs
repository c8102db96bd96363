/*
 * Keeps this camera across scene loads and reapplies its depth after every load, unsubscribing
 * when destroyed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class UICamera : MonoBehaviour {
	[SerializeField] private float _desiredDepth = 1f;
	
	void Start () {
		DontDestroyOnLoad (gameObject);
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDestroy ()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	void OnSceneLoaded (Scene scene, LoadSceneMode mode)
	{
		GetComponent<Camera> ().depth = _desiredDepth;
	}
}
