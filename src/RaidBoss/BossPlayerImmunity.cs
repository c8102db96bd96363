/*
 * Makes the player's helmet immune for a set time. The coroutine switches immunity on, waits
 * duration seconds, then switches it off. A positive overrideDuration overwrites the stored
 * duration, so it also applies to later runs.
 */
using System.Collections;
using System.Collections.Generic;
using RaidBoss;
using UnityEngine;

namespace RaidBoss
{
	public class BossPlayerImmunity : BossComponent
	{
		[SerializeField]
		private bool showImmunityEffect = false;

		protected override IEnumerator ComponentsCoroutine(float overrideDuration = -1)
		{
			if (overrideDuration > 0)
			{
				duration = overrideDuration;
			}

			SetPlayerImmunity(true);

			yield return new WaitForSeconds(duration);

			SetPlayerImmunity(false);
		}

		private void SetPlayerImmunity(bool value)
		{
			TimeAttack.Mechanics.TimeAttackScene cast = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<TimeAttack.Mechanics.TimeAttackScene>();

			// While a streak is active, both the on call and the off call return here. In scenes
			// without a TimeAttackScene the lookup gives null and the code continues.
			if (cast != null && cast.StreakActive)
			{
				return;
			}

			BaseScene scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();

			foreach (CarBehavior item in scene.cars)
			{
				if (item.GetPlayer() == 1)
				{
					item.Helmet.GetComponent<HelmetBehavior>().SetImmunity(value, showImmunityEffect);
					break;
				}
			}
		}
	}
}
