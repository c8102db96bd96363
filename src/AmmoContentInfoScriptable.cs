/*
 * Asset linking an ammo id to two prefabs, a blue one and a red one, read through getters and
 * creatable from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AmmoContentInfo.asset",
		 menuName = "Drive Ahead Assets/Ammo Content Info Asset")]
public class AmmoContentInfoScriptable : ScriptableObject
{
		[SerializeField]
		private AmmoID _id;

		/// <summary>
		/// Both prefabs are plain serialized references and may be left empty in the asset.
		/// </summary>
		[SerializeField]
		private GameObject _bluePrefab;

		[SerializeField]
		private GameObject _redPrefab;

		public AmmoID ID
		{
				get { return _id; }
		}

		public GameObject BluePrefab
		{
				get { return _bluePrefab; }
		}

		public GameObject RedPrefab
		{
				get { return _redPrefab; }
		}
}
