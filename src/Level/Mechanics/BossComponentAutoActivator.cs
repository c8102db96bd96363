/*
 * On Start, activates the BossComponent on this GameObject, which must have one.
 */
using UnityEngine;
using RaidBoss;

namespace Level.Mechanics
{
	public class BossComponentAutoActivator : MonoBehaviour
	{
		private void Start()
		{
			GetComponent<BossComponent>().Activate();
		}
	}
}
