/*
 * Win popup: Setup puts the localized "you_win" text in place, and the close button closes it
 * through the base dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayWoWDialog : DADialog
{

    // Fields
    [SerializeField]
    private Text _changingText; 

    // Methods

    public void Setup()
    {
        _changingText.text = LocalizationManager.Instance.GetString("you_win");
    }

    public void OnClickClose()
    {
        Close();
    }

    public void OnClickPlay()
    {

    }
}
