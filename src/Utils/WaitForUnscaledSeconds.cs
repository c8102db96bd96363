/*
 * A coroutine wait measured in unscaled time: it keeps waiting for the given seconds while the
 * game is paused or slowed down (Time.timeScale), counting from its creation.
 */
using UnityEngine;

namespace Utils
{
	public class WaitForUnscaledSeconds : CustomYieldInstruction
	{
		private readonly float _end;

		public WaitForUnscaledSeconds(float seconds)
		{
			_end = Time.unscaledTime + seconds;
		}

		public override bool keepWaiting
		{
			get { return Time.unscaledTime < _end; }
		}
	}
}
