/*
 * Builds one button per LocalizationManager.Languages name under this object, sorted
 * alphabetically with "None" last. Clicking a button loads that language and reloads the debug
 * content tabs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugToolsLanguageSelector : MonoBehaviour
{
    public GameObject buttonTemplate;

    private void Start()
    {
        string[] languages = Enum.GetNames(typeof(LocalizationManager.Languages));
        Array.Sort(languages, CompareLanguage);
        var noneIndex = Array.IndexOf(languages, "None");

        foreach (var lang in languages)
        {
            var language = lang;
            var originalLanguage = lang;

            // Only the label changes: a name such as ChineseXyz shows as "Xyz Chinese", while
            // originalLanguage keeps the enum name passed to LoadLanguage.
            if (language.StartsWith("Chinese"))
            {
                var partOne = language.Substring(0, "Chinese".Length);
                var partTwo = language.Substring("Chinese".Length, language.Length - partOne.Length);
                language = partTwo + " " + partOne;
            }

            // Instantiate the button for the language
            var newButton = Instantiate(buttonTemplate);
            // Passing false keeps the template's local layout values instead of its world
            // position.
            newButton.transform.SetParent(gameObject.transform, false);

            newButton.GetComponentInChildren<Text>().text = language;

            newButton.GetComponent<Button>()
                .onClick.AddListener(() =>
                {
                    SingletonBase<LocalizationManager>.Instance.LoadLanguage(originalLanguage);
                    SingletonBase<DebugToolsBehaviour>.Instance.ReloadContentTabs();
                });
        }
    }

    /// <summary>
    /// Returns 1 when the first name is "None", so it sorts after every other name; the rest use
    /// culture-sensitive String.Compare.
    /// </summary>
    private static int CompareLanguage(string s1, string s2)
    {
        if (s1.Equals("None"))
        {
            return 1;
        }
        if (s2.Equals("None"))
        {
            return -1;
        }
        return String.Compare(s1, s2);
    }
}
