/*
 * A pool of copies of one prefab under a parent. It starts with initialSize inactive copies;
 * AcquireObject activates and hands out an inactive one, making growSize more when all are in
 * use. A user returns an object by deactivating it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
	public class DynamicGameObjectPool
	{
		private readonly GameObject _prefab;
		private readonly int _growSize;
		private readonly Transform _parent;
		private readonly List<GameObject> _pool = new List<GameObject>();

		public DynamicGameObjectPool(GameObject prefab, int initialSize, int growSize, Transform parent)
		{
			_prefab = prefab;
			_growSize = Mathf.Max(1, growSize);
			_parent = parent;
			Grow(initialSize);
		}

		public GameObject AcquireObject()
		{
			GameObject pooled = _pool.Find(obj => obj != null && !obj.activeSelf);
			if (pooled == null)
			{
				pooled = Grow(_growSize);
			}
			pooled.SetActive(true);
			return pooled;
		}

		public IEnumerable<GameObject> GetPool()
		{
			return _pool;
		}

		// Adds count inactive copies and returns the first of them.
		private GameObject Grow(int count)
		{
			GameObject first = null;
			for (int i = 0; i < count; i++)
			{
				GameObject obj = Object.Instantiate(_prefab, _parent);
				obj.SetActive(false);
				_pool.Add(obj);
				if (first == null)
				{
					first = obj;
				}
			}
			return first;
		}
	}
}
