// Stand-in for the Unity engine (UnityEngine.AnimationModule): the Animator keeps its parameters and triggers; a
// RuntimeAnimatorController given by the host names, per trigger, bool or state, the clip length and the animation
// event that the Animator then sends to its GameObject at the clip's end, as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
	}

	public class RuntimeAnimatorController : Object
	{
		internal readonly Dictionary<int, (float length, string method)> states = new Dictionary<int, (float, string)>();

		// Stand-in only: entering this trigger, bool or state runs a clip of `length` seconds that ends with the
		// animation event `method` (null for none).
		public void SetState(string name, float length, string method = null) => states[Animator.StringToHash(name)] = (length, method);

		internal virtual bool Find(int id, out (float length, string method) state) => states.TryGetValue(id, out state);
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		internal override bool Find(int id, out (float length, string method) state) =>
			base.Find(id, out state) || runtimeAnimatorController != null && runtimeAnimatorController.Find(id, out state);
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, bool> parameters = new Dictionary<int, bool>();
		float stateLength, stateTime;
		string pendingEvent;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1;

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		bool Enter(int id)
		{
			if (!isActiveAndEnabled || runtimeAnimatorController == null || !runtimeAnimatorController.Find(id, out var state)) return false;
			stateLength = state.length;
			stateTime = 0;
			pendingEvent = state.method;
			return true;
		}

		public void SetTrigger(string name)
		{
			if (isActiveAndEnabled && !Enter(StringToHash(name))) parameters[StringToHash(name)] = true;
		}
		public void ResetTrigger(string name) => parameters[StringToHash(name)] = false;

		public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
		public void SetBool(int id, bool value)
		{
			parameters.TryGetValue(id, out bool old);
			parameters[id] = value;
			if (value && !old) Enter(id);
		}

		public void Play(string stateName)
		{
			if (!Enter(StringToHash(stateName))) { stateLength = stateTime = 0; pendingEvent = null; }
		}
		public void StopPlayback() { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = speed == 0 ? float.PositiveInfinity : stateLength / System.Math.Abs(speed) };

		internal override void EngineUpdate()
		{
			if (pendingEvent == null) return;
			stateTime += Time.deltaTime * speed;
			if (stateTime < stateLength) return;
			string method = pendingEvent;
			pendingEvent = null;
			gameObject.SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
