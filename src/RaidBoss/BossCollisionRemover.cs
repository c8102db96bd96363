/*
 * Moves every descendant of this object, but not the object itself, onto layer 21 in one pass,
 * then ends; the duration argument is ignored.
 */
using UnityEngine;
namespace RaidBoss
{
	public class BossCollisionRemover : BossComponent
	{

		#region MONO METHODS
		#endregion
		protected override System.Collections.IEnumerator ComponentsCoroutine(float duration = -1)
		{
			RecursiveChildSearch(transform);
			yield return null;

		}

		void RecursiveChildSearch(Transform childTransform)
		{
			if (childTransform == null) { return; }

			foreach (Transform child in childTransform)
			{

				if (child == null) { continue; }
				child.gameObject.layer = 21; //Layer Chunk
				RecursiveChildSearch(child);
			}

		}
	}

}
