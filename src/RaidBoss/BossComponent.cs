/*
 * Base for boss components whose work lives in an overridden ComponentsCoroutine.
 * RunComponentsCoroutine returns the started handle and StartComponentCoroutine discards it. Only
 * Activate stores the handle, so Deactivate can stop only a coroutine started through Activate.
 */
using UnityEngine;
using System.Collections;
namespace RaidBoss
{
	public class BossComponent : MonoBehaviour
	{
		protected Coroutine ComponentCoroutine;
		protected float duration = 1f;
		#region MONO METHODS

		#endregion

		public virtual Coroutine RunComponentsCoroutine(float overrideDuration = -1)
		{
			return StartCoroutine(ComponentsCoroutine(overrideDuration));
		}
		/// <summary>
		/// Starts the coroutine that MUST be implemented in child
		/// </summary>
		/// <param name="overrideDuration">if -1 then uses project duration value, else sets passed duration value</param>
		public virtual void StartComponentCoroutine(float overrideDuration = -1)
		{
			StartCoroutine(ComponentsCoroutine(overrideDuration));
		}
		public virtual void Activate()
		{
			ComponentCoroutine = StartCoroutine(ComponentsCoroutine());
		}

		public virtual void Deactivate()
		{
			if (ComponentCoroutine != null)
			{
				StopCoroutine(ComponentCoroutine);
			}
		}

		/// <summary>
		/// The base body returns no enumerator; subclasses supply the actual work.
		/// </summary>
		protected virtual System.Collections.IEnumerator ComponentsCoroutine(float duration = -1)
		{
			return null;
		}
	}
}
