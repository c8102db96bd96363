/*
 * Switches the mission's alternative car pool and custom spawn interval on and off together,
 * either on demand or for a timed span as a boss action.
 */
using System.Collections;
using UnityEngine;

namespace RaidBoss {

public class BossMinionSpawner : BossComponent {

	public void Activate() {
		SpawnMinions (true);
	}

	public override void Deactivate() {
		DeActivate ();
	}

	public void DeActivate() {
		base.Deactivate ();
		SpawnMinions (false);
	}


	void SpawnMinions(bool toggle) {
	    // With no mission both flags are left alone, so the component has no effect.
	    if (MissionManager.Instance.Mission != null)
            MissionManager.Instance.Mission.UseAlternativeCarPool = toggle;
        if (MissionManager.Instance.Mission != null)
            MissionManager.Instance.Mission.UseCustomSpawnInterval = toggle;
    }

	protected override IEnumerator ComponentsCoroutine (float overrideDuration = -1) {
		if (overrideDuration > 0) {
			duration = overrideDuration;
		}
		// Lets just run this for a while
		SpawnMinions (true);
		yield return new WaitForSeconds (duration);
		SpawnMinions (false);
	}
}
}
