/*
 * Asset pairing one CollectionCategory value with the page prefabs shown for it, exposed read-only
 * and creatable from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CollectionCategory.asset",
		 menuName = "Drive Ahead Assets/Collection Category Asset")]
public class CollectionCategoryScriptable : ScriptableObject
{
		[SerializeField]
		private CollectionCategory _category;

		/// <summary>
		/// Pages are returned in the order set in the inspector.
		/// </summary>
		[SerializeField]
		private GameObject[] _categoryPages;

		public CollectionCategory Category
		{
				get { return _category; }
		}

		public GameObject[] CategoryPages
		{
				get { return _categoryPages; }
		}
}
