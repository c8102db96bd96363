/*
 * Adds arena data to ContentInfoScriptable: whether the arena is allowed in Koth mode, game mode
 * and region restrictions, a mirrored prefab, and cars listed for unlocking. Everything is exposed
 * through getters except the unlock list, which is a public field.
 */
using UnityEngine;

public class ArenaContentInfoScriptable : ContentInfoScriptable
{
		[SerializeField]
		protected bool _allowedInKoth;

		[SerializeField]
		protected Utils.GameMode[] _gameModeRestrictions;

		[SerializeField]
		protected RestrictedArenaEntry[] _regionRestrictions;

		[SerializeField]
		protected GameObject _mirroredPrefab;

		[Header("Unlocking with items")]
		[SerializeField]
		public CarContentInfoScriptable[] _requiredOwnedItemsToUnlock;

		public bool AllowedInKoth
		{
				get { return _allowedInKoth; }
				// Private setter, so only this class can change the flag at run time.
				private set { _allowedInKoth = value; }
		}

		public Utils.GameMode[] GameModeRestrictions
		{
				get { return _gameModeRestrictions; }
		}

		public RestrictedArenaEntry[] RegionRestrictions
		{
				get { return _regionRestrictions; }
		}

		public GameObject MirroredPrefab
		{
				get { return _mirroredPrefab; }
		}
}
