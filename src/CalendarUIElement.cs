/*
 * Base of the calendar's themable UI pieces: whenever one is enabled it refreshes its sprites
 * from the active theme.
 */
using UnityEngine;

public abstract class CalendarUIElement : MonoBehaviour
{
	protected virtual void OnEnable()
	{
		RefreshSlotTheme();
	}

	public abstract void RefreshSlotTheme();
}
