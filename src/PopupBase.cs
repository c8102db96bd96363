/*
 * Base of every popup shown through MenuHandler. ShowPopup gives the popup its sorting order and
 * activates it; when the shown popup closes, through Hide or by being deactivated, it reports
 * once to the MenuHandler up the hierarchy with PopupDismissed, which moves the popup queue on
 * and destroys the popup.
 */
using UnityEngine;

public abstract class PopupBase : MonoBehaviour
{
	MenuHandler _menuHandlerScript;
	/// <summary>
	/// Set when MenuHandler gives the popup its sorting order just before showing it, so a popup
	/// deactivated while still being built is not reported as dismissed.
	/// </summary>
	bool _shown;
	bool _dismissed;

	public MenuHandler MenuHandlerScript
	{
		get
		{
			if (_menuHandlerScript == null)
			{
				_menuHandlerScript = GetComponentInParent<MenuHandler>();
			}
			return _menuHandlerScript;
		}
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// Looks up the handler while the popup is active, so a popup closed by deactivation can
	/// still report to it.
	/// </summary>
	protected virtual void OnEnable()
	{
		_menuHandlerScript = MenuHandlerScript;
	}

	protected virtual void OnDisable()
	{
		Dismiss();
	}

	/// <summary>
	/// Draws the popup at this order above the menus, through its own Canvas (set to override
	/// the sorting) when it has one.
	/// </summary>
	public void SetSortingOrder(int order)
	{
		_shown = true;
		var canvas = GetComponent<Canvas>();
		if (canvas != null)
		{
			canvas.sortingOrder = order;
		}
	}

	/// <summary>
	/// Closes the popup; a popup that was never shown only turns off.
	/// </summary>
	public virtual void Hide()
	{
		Dismiss();
		gameObject.SetActive(false);
	}

	void Dismiss()
	{
		if (!_shown || _dismissed)
		{
			return;
		}
		_dismissed = true;
		if (MenuHandlerScript != null)
		{
			MenuHandlerScript.PopupDismissed(this);
		}
	}
}
