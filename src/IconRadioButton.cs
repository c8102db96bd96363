/*
 * Shows the toggle by swapping the Image's sprite between the toggled and untoggled icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconRadioButton : RadioButton
{
    public Sprite toggledIcon;
    public Sprite untoggledIcon;
    private Image _image;

    public override void InitRadioButton(int ID)
    {
        base.InitRadioButton(ID);
        _image = GetComponent<Image>();

    }

    /// <summary>
    /// Here the toggle value logic is found
    /// Basicly change the image to suit the theme
    /// </summary>
    public override void OnRadioButtonValueChanged()
    {
        // The setter can run before InitRadioButton, because an inventory button listens for
        // category changes from SetScrollView onward, so the Image is fetched here if it is still
        // missing.
        if (_image == null)
        {
            _image = GetComponent<Image>();
        }
        if (_isToggled)
        {
            _image.sprite = toggledIcon;
        }
        else
        {
            
            _image.sprite = untoggledIcon;
        }
    }
}
