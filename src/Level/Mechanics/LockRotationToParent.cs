/*
 * Records the local rotation at Start and writes it back every frame, holding it fixed relative to
 * the parent.
 */
using UnityEngine;

namespace Level.Mechanics
{
	public class LockRotationToParent : MonoBehaviour
	{
		private Transform _transform;
		private Quaternion _local;

		private void Start()
		{
			_transform = transform;
			_local = _transform.localRotation;
		}

		private void Update()
		{
			_transform.localRotation = _local;
		}
	}
}
