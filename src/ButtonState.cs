/*
 * Reskins a button for a named state. ChangeButtonState finds the first serialized ButtonStateSet
 * whose ID matches, then applies its idle sprite, its button sprite-swap set and its text color to
 * every Text under the button. If no set matches, it only logs an error and leaves the button
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;



public class ButtonState : MonoBehaviour
{
	[SerializeField] private ButtonStateSet[]	_buttonStateSets;

	public void ChangeButtonState(ButtonStateID buttonStateID)
	{
		Button b					=  GetComponent<Button>();
		Image i						=  GetComponent<Image>();

		// Find corresponding button state set
		ButtonStateSet buttonStateSet = null;
		// Linear search where the first match wins, so a duplicate ID later in the array is never
		// used.
		for (int k = 0; k < _buttonStateSets.Length; k++)
		{
			if (_buttonStateSets[k].buttonStateID == buttonStateID)
			{
				buttonStateSet = _buttonStateSets[k];
				break;
			}
		}

		if (buttonStateSet != null)
		{
			i.sprite					= buttonStateSet.idleSprite;
			b.spriteState				= buttonStateSet.spriteState;

			// GetComponentsInChildren without includeInactive skips inactive Text objects, so
			// their color stays unchanged.
			Text[] texts				= GetComponentsInChildren<Text>();
			for (int k = 0; k < texts.Length; k++)
			{
				texts[k].color = buttonStateSet.textColor;
			}
		}
		else
		{
			Debug.LogError("ERROR! Button set not found for button state " + buttonStateID);
		}
	}
}


/// <summary>
/// Serializable, so the sets can be edited in the inspector as entries of _buttonStateSets.
/// </summary>
[System.Serializable]
public class ButtonStateSet
{
	public ButtonStateID	buttonStateID;
	public Color			textColor;
	public Sprite			idleSprite;
	public SpriteState		spriteState;
}
