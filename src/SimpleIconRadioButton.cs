/*
 * Shows the toggle by tinting the button's Image: the original color when on, and the original
 * multiplied by dim when off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SimpleIconRadioButton : RadioButton
{
    private Image _image;
    private Color _originalColor;
    [Range(0, 1)]
    public float dim = .6f;

    public override void InitRadioButton(int ID)
    {
        base.InitRadioButton(ID);
        _image = GetComponent<Image>();
        _originalColor = _image.color;
    }

    public override void OnRadioButtonValueChanged()
    {
        if (_isToggled)
        {
            _image.color = _originalColor;
        }
        else
        {
            // Multiplying a Color by a float scales alpha too, so dim 0.6 on opaque white gives
            // (0.6, 0.6, 0.6, 0.6).
            _image.color = _originalColor * dim;
        }
    }
}
