/*
 * Each time ShakeScreen is called, shakes the main camera through its CameraPerlinShake with the
 * configured length, speed, strength and curve. The main camera must have that component.
 */
using UnityEngine;

namespace Level.Mechanics
{
	public class AnimationScreenShake : MonoBehaviour
	{
		[SerializeField]
		private AnimationCurve curve;
		[SerializeField]
		private float strength = 4.0f;
		[SerializeField]
		private float speed = 66.0f;
		[SerializeField]
		private float length = 0.5f;

		public virtual void ShakeScreen()
		{
			Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreenWithCustomCurve( length, speed, strength, curve );
		}
	}
}
