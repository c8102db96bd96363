/*
 * An info button for one arena. It hides itself on enable once that arena is owned. When clicked,
 * it finds the nearest MenuHandler up the hierarchy and shows that arena's unlock-info popup.
 */
using UnityEngine;

public class WowCarCollectionNemesisArenaInfoButton : MonoBehaviour
{
	[SerializeField]
	private ArenaContentInfoScriptable _arena;

	private void OnEnable()
	{
		// With no arena assigned, the button always stays visible.
		if (this._arena != null && this._arena.IsOwned)
		{
			base.gameObject.SetActive(false);
		}
	}

	public void OpenInfoPopup()
	{
		MenuHandler componentInParent = base.gameObject.GetComponentInParent<MenuHandler>();
		if (componentInParent != null)
		{
			Popup popup = componentInParent.GetPopup(Utils.Popups.wheelsOnWednesdayInfo3);
			ObdeliaArenaUnlockInfoPopup popup2 = (ObdeliaArenaUnlockInfoPopup)((object)popup);
			// The text fields are left empty and the only callback hides the popup. The arena
			// content comes from SetArena, which runs after Init.
			popup2.Init(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, default(Vector2), delegate
			{
				popup2.Hide();
			}, null, -1f);
			popup2.SetArena(this._arena);
			componentInParent.ShowPopup(popup, false, false);
		}
	}
}
