/*
 * Keeps a map from ID to RadioButton for the buttons under this object and applies toggles to
 * them, either flipping each one freely or keeping exactly one on. SpawnRadioButton creates the
 * map and instantiates the prefabs for a theme as children. Each new button registers itself
 * through AddRadioButton, and its clicks come back through ToggleRadioButton. RemoveButtons
 * destroys the children and empties the map.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Part of the RadioButton trio consisting of Button, RadioButton and RadioButtonController
/// The controller has a dictionary of objects that can toggled.
/// </summary>
public class RadioButtonController : MonoBehaviour
{
    [SerializeField]
    private InventoryRadioButton[] _radioButtonPrefabs;
    public bool allowMultiSelection;
    public int defaultRadioButton;
    private Dictionary<int, RadioButton> _radioButtons;

    private int _toggledRadioButton;

    public void SpawnRadioButton(Utils.LevelTheme theme, InventoryScrollView targetScrollView, int id)
    {
        if (_radioButtons == null)
        {
            _radioButtons = new Dictionary<int, RadioButton>();
        }

        // Every prefab with the theme is spawned, all with the same ID, but only the first one to
        // register enters the map.
        foreach (var prefab in _radioButtonPrefabs)
        {
            if (prefab.theme == theme)
            {
                InventoryRadioButton radioButton = Instantiate(prefab, transform);
                radioButton.SetScrollView(targetScrollView);
                radioButton.InitRadioButton(id);
            }
        }
    }

    public void RemoveButtons()
    {
        if (_radioButtons == null)
        {
            return;
        }

        // Destroy takes effect at the end of the frame, so the children still exist until then,
        // while the map is emptied at once.
        foreach (Transform item in transform)
        {
            Destroy(item.gameObject);
        }

        _radioButtons.Clear();
    }

    /// <summary>
    /// Run by the button
    /// </summary>
    /// <param name="buttonID">the object to be toggled on or off</param>
    public void ToggleRadioButton(int buttonID)
    {
        // Unknown IDs are ignored. With single selection, if button 1 is on and button 3 is
        // clicked, button 1 turns off and button 3 turns on.
        if (allowMultiSelection)
        {
            if (_radioButtons.ContainsKey(buttonID))
            {
                _radioButtons[buttonID].IsToggled = !_radioButtons[buttonID].IsToggled;
            }
        }
        else
        {
            if (_radioButtons.ContainsKey(buttonID))
            {
                // The previous ID starts at 0 and survives RemoveButtons, so it is only turned
                // off when it still names a registered button.
                RadioButton previousButton;
                if (_radioButtons.TryGetValue(_toggledRadioButton, out previousButton))
                {
                    previousButton.IsToggled = false;
                }
                _toggledRadioButton = buttonID;
                _radioButtons[_toggledRadioButton].IsToggled = true;
            }
        }
    }

    /// <summary>
    /// Run by the button's initialization routine
    /// </summary>
    /// <param name="radioButton">the object to be added to the controller</param>
    public void AddRadioButton(RadioButton radioButton)
    {
        if (!_radioButtons.ContainsKey(radioButton.ID))
        {
            _radioButtons.Add(radioButton.ID, radioButton);
        }
    }
}
