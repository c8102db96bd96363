/*
 * Shows the graphics for the theme the player picked for the current time-attack event. Each time
 * the object is enabled, it reads the event type from the menu, asks player data for that event's
 * theme, and walks all configured settings. The matching setting may swap this object's Image
 * sprite and shows its elements; every other setting hides its elements.
 */
namespace TimeAttack.Theme
{
    using UnityEngine;
    using UnityEngine.UI;
    using Utils;

    /// <summary>
    /// Class to handle the swap or modifying UI components based off a specified theme
    /// </summary>
    public class TimeAttackThemeSwapper : MonoBehaviour
    {
        /// <summary>
        /// Theme settings for each time attack theme
        /// </summary>
        [SerializeField]
        private ThemeSetting[] themeSettings;

        /// <summary>
        /// Current time attack theme being selected
        /// </summary>
        private TimeAttackTheme currentTheme;

        #region Initialization
        /// <summary>
        /// When enabled check the current theme selected
        /// </summary>
        private void OnEnable()
        {
            TimeAttackEvent type = TimeAttackMenu.TimeAttackType;

            // Read on each enable, so a theme changed while the object was inactive shows the next
            // time it is enabled.
            this.currentTheme = PlayerDataManager.Instance.GetTimeAttackTheme(type);

            foreach (ThemeSetting setting in themeSettings)
            {
                // Settings apply in array order. An element listed under several settings ends
                // with the last setting's value, and if two settings share the selected theme, the
                // later sprite stays.
                this.MakeChanges(setting, setting.theme == this.currentTheme);
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Makes the specified changes for a theme type
        /// </summary>
        /// <param name="setting">Setting to alter</param>
        /// <param name="value">If the settings are enabled or not</param>
        private void MakeChanges(ThemeSetting setting, bool value)
        {
            // change sprite
            if (value && setting.sprite != null && this.GetComponent<Image>() != null)
            {
                // Non-matching settings never touch the sprite, so if nothing matches, the Image
                // keeps the sprite it already had.
                this.GetComponent<Image>().sprite = setting.sprite;
            }

            // enable any other elements tied to this theme
            foreach (GameObject element in setting.enableElements)
            {
                // Elements are switched both ways: shown for the selected theme and hidden for all
                // others.
                element.SetActive(value);
            }
        }
        #endregion

        /// <summary>
        /// Class to keep track of a desired theme setting
        /// </summary>
        [System.Serializable]
        private class ThemeSetting
        {
            /// <summary>
            /// Theme setting
            /// </summary>
            public TimeAttackTheme theme;

            /// <summary>
            /// Desired image sprite to change to
            /// </summary>
            public Sprite sprite;

            /// <summary>
            /// Elements to be shown for this theme setting
            /// </summary>
            public GameObject[] enableElements;
        }
    }
}
