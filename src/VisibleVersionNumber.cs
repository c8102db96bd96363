/*
 * Writes the bundle version into the Text component on the same GameObject whenever the object is
 * enabled, adding the build after a dot when a build string is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VisibleVersionNumber : MonoBehaviour
{
    private Text _VersionNumberText = null;

    /// <summary>
    /// refresh the text box with the latest version from memory
    /// </summary>
    private void OnEnable()
    {
        UpdateVersionNumberShown();
    }

    /// <summary>
    /// update the text in the UI based on the current version stored in memory
    /// </summary>
    public void UpdateVersionNumberShown()
    {
        _VersionNumberText = gameObject.GetComponent<Text>();
        // For example, version "1.2" with build "45" shows "1.2.45", while an empty build shows
        // just "1.2".
        _VersionNumberText.text = CurrentBundleVersion.version + (String.IsNullOrEmpty(CurrentBundleVersion.build) ? string.Empty : "." + CurrentBundleVersion.build);
    }
}
