/*
 * Base for one button in a toggle group. It registers itself by ID with the nearest
 * RadioButtonController above it and forwards its clicks there. The controller then sets
 * IsToggled, and derived classes draw the effect in OnRadioButtonValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Part of the RadioButton trio consisting of Button, RadioButton and RadioButtonController
/// RadioButton is the thing that toggles and operates with the buttons
/// </summary>
[RequireComponent(typeof(Image), typeof(Button))]
public class RadioButton : MonoBehaviour
{
    /// <summary>
    /// The ToogledValue and itts setter. THe setter calls the OnValueChange that is defineable in derived classes;
    /// </summary>
    protected bool _isToggled;
    public bool IsToggled
    {
        get
        {
            return _isToggled;
        }
        set
        {
            _isToggled = value;
            // The hook runs on every assignment, even when the value is unchanged, so derived
            // visuals are redrawn each time.
            OnRadioButtonValueChanged();
        }
    }

    protected int _id;
    public int ID { get { return _id; } set { _id = value; } }

    public bool restrictedContent = false;

    public virtual void InitRadioButton(int id)
    {
        // The ID is the controller's dictionary key. A later button with an ID that is already
        // registered is ignored there, and its clicks toggle the button registered first.
        ID = id;
        Button btn = GetComponent<Button>();
        // Each call adds another listener, so calling init twice makes one click toggle twice.
        btn.onClick.AddListener(() => { OnRadioButtonClick(); });
        // Needs a controller above this object whose dictionary already exists; SpawnRadioButton
        // creates it before initializing any button.
        GetComponentInParent<RadioButtonController>().AddRadioButton(this);
    }

    /// <summary>
    /// Run by the Button component this contains the button logic
    /// Tells the controller that the object has been toggled
    /// </summary>
    public virtual void OnRadioButtonClick()
    {
        RadioButtonController controller = GetComponentInParent<RadioButtonController>();

        // With no controller among the parents, a click does nothing.
        if (controller != null)
        {
            controller.ToggleRadioButton(ID);
        }
    }

    /// <summary>
    /// Here the toggle value logic is found
    /// </summary>
    public virtual void OnRadioButtonValueChanged()
    {
        //Put the logic for the change here, called by the setter
    }

}
