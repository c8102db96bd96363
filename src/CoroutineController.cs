/*
 * Plays named groups of CoroutineAnimation elements in sequence: each element is activated and
 * started after its own delay, counted from the previous element's start. Groups wait in a
 * first-in first-out queue, and Update starts the next one only while _isRunning is false. Groups
 * marked runAtStart are queued at Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoroutineController : MonoBehaviour
{

	[System.Serializable]
	public class CoroutineGroup
	{
		public string name;
		public CoroutineAnimation[] animatedElements;
		public float[] Delays;
		public bool runAtStart = false;
	}

	public CoroutineGroup[] animations;
	public List<CoroutineGroup> queue = new List<CoroutineGroup>();
	private bool _isRunning = false;

	void Start()
	{
		CoroutineGroup[] groups = animations;
		foreach (CoroutineGroup group in groups) {
			if (group.runAtStart) {
				queue.Add(group);
			}
		} 
	}

	public void RunAnimations(string name, bool bypassQueue = false, bool runSameTime = false)
	{
		foreach (CoroutineGroup group in animations) {
			if (group.name == name) {
				if (runSameTime) {
					StartCoroutine(anims(group));
				}
				// Bypassing stops this controller's sequences, but not tweens already running on
				// the elements, and starts the group now. runSameTime adds one more immediate run
				// on top of either path.
				if (bypassQueue) {
					StopAllCoroutines();
					StartCoroutine(anims(group));
				} else {
					queue.Add(group);
				}
			}
		}
	}

	void Update()
	{
		if (!_isRunning && queue.Count > 0) {
			StartCoroutine( anims(queue[0]));
			queue.RemoveAt(0);
		}
	}

	IEnumerator anims(CoroutineGroup group)
	{
		_isRunning = true;
		int current = 0;
		float time = 0;
		while(current < group.animatedElements.Length) {
			time += Time.deltaTime;
			// Delays uses scaled frame time and needs an entry for every element: with Delays
			// {0.2, 0.5}, the second element starts 0.5 seconds after the first.
			if (time > group.Delays[current]) {
				group.animatedElements[current].gameObject.SetActive(true);

				group.animatedElements [current].RunAnimation();
				current++;
				time = 0;
			}
			yield return null;
		}
		_isRunning = false;
	}
}
