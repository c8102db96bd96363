/*
 * A pooled impact smoke: playing it shows the object, plays its particle systems and hides it
 * again once they have finished.
 */
using System.Collections;
using UnityEngine;

public class ImpactSmokeBehaviour : MonoBehaviour
{
	public void PlayImpactSmokeAnimation()
	{
		gameObject.SetActive(true);
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>()) {
			particles.Play();
		}
		StartCoroutine(HideWhenFinished());
	}

	private IEnumerator HideWhenFinished()
	{
		yield return null;
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>()) {
			while (particles.IsAlive()) {
				yield return null;
			}
		}
		gameObject.SetActive(false);
	}
}
