/*
 * Plays and stops a list of particle systems as a boss action, optionally slowing game time while
 * they start; a TimeStopDuration of 0.01 or less skips the slowdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RaidBoss {
	
	public class BossParticleEffectActivator : BossComponent {

		[Header("Stop time when particle system plays")]
		[SerializeField]
		private float TimeStopDuration;
		[SerializeField]
		private float TimeStopTimeScale;
		[SerializeField]
		private List<ParticleSystem> controlledParticleEffects = new List<ParticleSystem>();

		public override void Activate() {
			ToggleParticlesSystems (true);
			if (TimeStopDuration > 0.01f) {
				StartCoroutine (TimeStop ());
			}
		}

		public override void Deactivate () {
			base.Deactivate();
			ToggleParticlesSystems (false);
		}

		/// <summary>
		/// The previous timeScale is saved and restored afterwards. The wait uses real time,
		/// because a scaled wait would stretch or never end at a scale of 0.
		/// </summary>
		IEnumerator TimeStop() {
			float curTimeScale = Time.timeScale;
			Time.timeScale = TimeStopTimeScale;

			yield return new WaitForSecondsRealtime(TimeStopDuration);

			Time.timeScale = curTimeScale;
		}

		void ToggleParticlesSystems(bool value) {
			foreach (var system in controlledParticleEffects) {
				if (value)
					system.Play();
				else
					system.Stop();
			}
		}

		protected override IEnumerator ComponentsCoroutine (float overrideDuration = -1) {
			if (overrideDuration > 0) {
				duration = overrideDuration;
			}
			ToggleParticlesSystems (true);
			if (TimeStopDuration > 0.01f) {
				// In the timed run the slowdown is waited out first, so the particles play for
				// TimeStopDuration in real time plus duration in scaled time.
				yield return StartCoroutine (TimeStop ());
			}
			yield return new WaitForSeconds (duration);
			ToggleParticlesSystems (false);
		}
	}
}
