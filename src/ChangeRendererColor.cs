/*
 * When a negative x scale mirrors the object, swaps red and blue in the particle start colour; for
 * example, (1, 0.5, 0) becomes (0, 0.5, 1).
 */
using UnityEngine;

public class ChangeRendererColor : MonoBehaviour {
	void Start () {
		if (transform.localScale.x < 0) {
			ParticleSystem ps = GetComponent<ParticleSystem> ();
			Color startColor = ps.startColor;
			float blue = startColor.b;
			startColor.b = startColor.r;
			startColor.r = blue;
			ps.startColor = startColor;
		}
	}
}
