/*
 * Plays the named sound when an object with the chosen tag, Helmet by default, enters the trigger,
 * at most once every quarter second.
 */
using UnityEngine;

public class TriggerSound : MonoBehaviour
{
	[SerializeField]
	private string soundName;

	[SerializeField]
	private string colliderTag = "Helmet";

	private float lastPlayed = -1f;

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (colliderTag != null && col.gameObject.tag == colliderTag && soundName != null && Time.time > lastPlayed + 0.25f)
		{
			lastPlayed = Time.time;
			SingletonBase<AudioManager>.Instance.FXPlayOneShot(soundName, false);
		}
	}
}
