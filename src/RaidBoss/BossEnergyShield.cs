/*
 * Shows an energy shield object with hit particles and a sound, either on demand or for a set time
 * as a boss action.
 */
using System.Collections;
using UnityEngine;

namespace RaidBoss {

[RequireComponent (typeof (BossSounds))]
public class BossEnergyShield : BossComponent {
	[SerializeField]
	private GameObject energyShieldObject;
	[SerializeField]
	private ParticleSystem hitParticles;

	private BossSounds bossSounds;

	void Start() {
		bossSounds = GetComponent<BossSounds> ();
	}

	public override void Activate() {
		energyShieldObject.SetActive (true);
		ToggleEffect (true);
	}

	public override Coroutine RunComponentsCoroutine (float overrideDuration = -1) {
		return StartCoroutine(ComponentsCoroutine(overrideDuration));
	}

	public void DeActivate() {
		energyShieldObject.SetActive (false);
		ToggleEffect (false);
	}

	public override void Deactivate() {
		DeActivate ();
	}

	/// <summary>
	/// Does nothing without hitParticles, so the shield sound also plays only when particles are
	/// assigned.
	/// </summary>
	void ToggleEffect(bool value) {
		if (hitParticles != null) {
			if (value) {
				bossSounds.PlaySound (BossSounds.BossSound.EnergyShieldHit);
				hitParticles.Play (); 
			} else {
				hitParticles.Stop ();
			}
		}
	}

	/// <summary>
	/// A positive override replaces the configured duration and stays in place for later runs;
	/// otherwise the stored duration is used.
	/// </summary>
	protected override IEnumerator ComponentsCoroutine(float overrideDuration = -1) {
		if (overrideDuration > 0)
			duration = overrideDuration;

		energyShieldObject.SetActive (true);
		ToggleEffect (true);
		// Lets show it for a moment
		yield return new WaitForSeconds (duration);
		energyShieldObject.SetActive (false);
		ToggleEffect (false);
	}
}
}
