/*
 * Shows a set of objects for a time as a boss action, optionally fading their sprites out before
 * hiding them.
 */
using UnityEngine;
using System.Collections;

namespace RaidBoss {

	public class BossGameObjectActivator : BossComponent {

		[SerializeField]
		private GameObject[] objectsToActivate;

		[SerializeField]
		bool _fadeSprites = false;

		[SerializeField]
		private float _fadeDuration = 0.33f;

		public override void Deactivate() {
			base.Deactivate();
			ActivateObjects(false);
		}

		protected override IEnumerator ComponentsCoroutine (float overrideDuration = -1) {
			if (overrideDuration > 0) {
				duration = overrideDuration;
			}
			// Activation resets each sprite to opaque white, undoing the alpha a previous fade
			// left behind.
			ActivateObjects(true);
			yield return new WaitForSeconds(duration);
			if (_fadeSprites) {
				FadeSprites();
				yield return new WaitForSeconds(_fadeDuration);
			}
			ActivateObjects(false);
		}

		void ActivateObjects(bool value) {
			foreach (var obj in objectsToActivate) {
				if (value && obj.transform.GetComponent<SpriteRenderer>() != null) {
					obj.transform.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
				}
				obj.SetActive(value);
			}
		}

		void FadeSprites() {
			foreach (var obj in objectsToActivate) {
				if (obj.transform.GetComponent<SpriteRenderer>() != null) {
					StartCoroutine(Fade(obj.transform.GetComponent<SpriteRenderer>()));
				}
			}
		}

		IEnumerator Fade(SpriteRenderer renderer) {
			float alpha = 1;
			while (alpha > 0) {
				// Alpha drops by deltaTime/_fadeDuration each frame, so it reaches zero in about
				// _fadeDuration seconds; at 0.33 and 60 frames per second that is about 0.05 per
				// frame.
				alpha -= Time.deltaTime/_fadeDuration;
				renderer.color = new Color(1,1,1,alpha);
				yield return null;
			}
		}
	}
}
