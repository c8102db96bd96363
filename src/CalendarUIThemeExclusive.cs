/*
 * Keeps this object's direct children active only while the current theme's name equals
 * showInThisTheme; an empty setting hides them under every theme. The check runs on each enable,
 * or whenever RefreshSlotTheme is called.
 */
using UnityEngine;

public class CalendarUIThemeExclusive : MonoBehaviour {

    [SerializeField] private string showInThisTheme = string.Empty;

	public void OnEnable()
	{
        RefreshSlotTheme();
	}

    public void RefreshSlotTheme()
    {
        ThemeManager themeManager = SingletonBase<GameManager>.Instance.ThemeManager;
        bool active = false;
        if (themeManager.Theme.themeName == showInThisTheme && showInThisTheme != string.Empty) {
            active = true;
        }
        foreach (Transform item in transform) {
            item.gameObject.SetActive(active);
        }
    }
}
