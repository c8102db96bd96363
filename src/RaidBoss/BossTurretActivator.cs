/*
 * Switches a list of turrets on and off as a boss component. The coroutine turns them on for
 * duration seconds, then off; a positive overrideDuration overwrites the stored duration. Activate
 * skips the base call, while Deactivate calls it.
 */
using System.Collections;
using System.Collections.Generic;
using RaidBoss;
using UnityEngine;

namespace RaidBoss
{
	public class BossTurretActivator : BossComponent
	{
		[SerializeField]
		private List<BossTurret> controlledTurrets = new List<BossTurret>();

		public override void Activate()
		{
			ToggleTurrets( true );
		}

		public override void Deactivate()
		{
			base.Deactivate();

			ToggleTurrets( false );
		}

		private void ToggleTurrets( bool value )
		{
			foreach ( var item in controlledTurrets )
			{
				item.ToggleActive( value );
			}
		}

		protected override IEnumerator ComponentsCoroutine( float overrideDuration = -1 )
		{
			if ( overrideDuration > 0 )
			{
				duration = overrideDuration;
			}

			ToggleTurrets( true );

			yield return new WaitForSeconds( duration );

			ToggleTurrets( false );
		}
	}
}
