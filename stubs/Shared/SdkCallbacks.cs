// Not a stand-in itself: the hidden object through which the SDK stand-ins answer on a later frame, on the main
// thread, as the real SDKs answer through their own GameObjects.
using System;
using System.Collections.Generic;
using UnityEngine;

class SdkCallbacks : MonoBehaviour
{
	static SdkCallbacks instance;
	readonly Queue<Action> pending = new Queue<Action>();

	internal static void Post(Action callback)
	{
		if (instance == null)
		{
			var go = new GameObject("SdkCallbacks");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<SdkCallbacks>();
		}
		instance.pending.Enqueue(callback);
	}

	void Update()
	{
		for (int n = pending.Count; n > 0; n--)
			pending.Dequeue()();
	}
}
