/*
 * When activated, shakes the main camera through its CameraPerlinShake using this component's
 * length, speed, strength and curve. The main camera must carry that component.
 */
using UnityEngine;
using RaidBoss;

namespace RaidBoss
{
	public class BossScreenShaker : BossComponent
	{
		[SerializeField]
		private AnimationCurve curve;
		[SerializeField]
		private float strength = 4.0f;
		[SerializeField]
		private float speed = 66.0f;
		[SerializeField]
		private float length = 0.5f;

		public override void Activate()
		{
			Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreenWithCustomCurve( length, speed, strength, curve );
		}
	}
}
