/*
 * Wobbles rigidbodies with torque that follows a curve over _length seconds, repeated _repeats
 * times.
 */
using UnityEngine;
using System.Collections;

namespace RaidBoss {

	public class BossPhysicAnimation : BossComponent {

		[SerializeField]private Rigidbody2D[] _targetRigidbodies;
		[SerializeField]private float _torgueAmount;
		[SerializeField]private AnimationCurve _torgueCurve;
		[SerializeField]private int _repeats;
		[SerializeField]private float _length = 1;

		protected override IEnumerator ComponentsCoroutine (float duration = -1) {
			float time = 0;
			int cycle = 0;
			while (cycle < _repeats) {
				while (time < 1) {
					time += Time.deltaTime/_length;
					// The loop yields after each body, but time advances only once per sweep, so
					// with three bodies a cycle lasts about three times _length.
					foreach (var _rigid in _targetRigidbodies) {
						_rigid.AddTorque(_rigid.mass*_torgueCurve.Evaluate(time)*_torgueAmount);
						// Wait every rigidbody
						yield return null;
					}
				}
				cycle++;
				time = 0;
			}
			yield return null;
		}
	}
}
