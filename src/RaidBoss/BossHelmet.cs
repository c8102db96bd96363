/*
 * Turns the helmet's kill into a boss hit: while isDead is false, KillPlayer forwards to
 * BossController.TakeHit, and the normal kill runs only once isDead is set.
 */
using UnityEngine;

namespace RaidBoss {
[RequireComponent(typeof(BossController))]
public class BossHelmet : HelmetBehavior {

	BossController bossController;

	// In the final explosion the boss helmet should die :( It might just break or get decapitated, there should be cool visials :)
	public bool isDead = false;

	protected override void Start () {
		base.Start ();
		bossController = GetComponent<BossController> ();
	}

	public override void KillPlayer() {
		// If boss is dead, then it should call original method
		if (isDead)
			base.KillPlayer ();
		else
			// Else the boss just takes a hit
			bossController.TakeHit ();
	}
}
}
