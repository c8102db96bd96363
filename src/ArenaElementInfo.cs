/*
 * Asset linking an arena element id to its prefab and its restriction entries, read through
 * getters and creatable from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ContentInfo.asset", menuName = "Drive Ahead Assets/Data/Arena Element Info")]
public class ArenaElementInfo : ScriptableObject
{
		[SerializeField]
		private ArenaElementID _id;
		[SerializeField]
		private GameObject _prefab;
		/// <summary>
		/// Restriction entries are kept as serialized and returned as the same array.
		/// </summary>
		[SerializeField]
		private RestrictedArenaElementEntry[] _restrictions;
		public ArenaElementID ID
		{
				get { return _id; }
		}

		public GameObject Prefab
		{
				get { return _prefab; }
		}

		public RestrictedArenaElementEntry[] Restrictions
		{
				get { return _restrictions; }
		}
}
