/*
 * Tutorial popup. SetUp fills the localized title and description, optionally swaps the picture,
 * records whether the base open and close animations are used, and wires the first child button to
 * Close. CloseTutorial ends the whole tutorial sequence.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialDialog : DADialog
{
    public Text Title;
    public Text Description;
    public Image DialogImage;

    private bool _UseOpenAnim = false;
    private bool _UseCloseAnim = false;

    private Button _button;

    public void SetUp(string title, string description, Sprite dialogSprite, bool useOpenAnim = false, bool useCloseAnim = false)
    {
        if(Title != null)
        {
            Title.text = LocalizationManager.Instance.GetString(title);
        }

        if (Description != null)
        {
            Description.text = LocalizationManager.Instance.GetString(description);
        }

        // A null sprite leaves the prefab's picture in place.
        if (DialogImage != null && dialogSprite != null)
        {
            DialogImage.sprite = dialogSprite;
        }

        _UseOpenAnim = useOpenAnim;
        _UseCloseAnim = useCloseAnim;

        _button = gameObject.GetComponentInChildren<Button>();
        _button.onClick.AddListener(()=>Close());
    }

    /// <summary>
    /// Open does nothing here unless SetUp enabled the open animation, in which case the base open
    /// runs.
    /// </summary>
    public override void Open()
    {
        if (_UseOpenAnim)
        {
            base.Open();
        }
        else
        {

        }
    }

    public override void Close()
    {
        if (_UseCloseAnim)
        {
            base.Close();
        }
        else
        {
            // Advances the dialog queue before destroying, so the next tutorial step can appear.
            DADialogManager.Instance.NextDialog();
            Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// Unlike Close, empties the whole dialog queue instead of advancing it, so no queued dialog
    /// follows.
    /// </summary>
    public void CloseTutorial()
    {
        DADialogManager.Instance.EmptyQueue();
        Destroy(transform.gameObject);
    }
}
