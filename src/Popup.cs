/*
 * The general popup: a title, a description, up to two buttons with their labels, an extra text
 * and an image, filled by Init. Empty strings and a null sprite keep what the prefab shows. Each
 * button runs its BtnDelegate, and a button given no delegate closes the popup, so every popup
 * can be dismissed. A positive autoHideInSeconds closes the popup that many seconds after it is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup : PopupBase
{
	public delegate void BtnDelegate();

	public GameObject titleObj;
	public GameObject descriptionObj;
	public GameObject button1Obj;
	public GameObject button2Obj;
	public GameObject extraText1;
	public GameObject imageObj;

	float _autoHideInSeconds = -1f;

	public void Init(string title, string description, string button1Text, string button2Text, string extraText, Sprite image, Vector2 imageScale,
		BtnDelegate firstButtonAction, BtnDelegate secondButtonAction = null, float autoHideInSeconds = -1f)
	{
		SetText(titleObj, title);
		SetText(descriptionObj, description);
		SetText(extraText1, extraText);
		SetButton(button1Obj, button1Text, firstButtonAction);
		SetButton(button2Obj, button2Text, secondButtonAction);
		if (imageObj != null && image != null)
		{
			imageObj.GetComponent<Image>().sprite = image;
		}
		// A zero scale, as in new Vector2(), keeps the prefab's scale.
		if (imageObj != null && imageScale != Vector2.zero)
		{
			imageObj.transform.localScale = new Vector3(imageScale.x, imageScale.y, 1f);
		}
		_autoHideInSeconds = autoHideInSeconds;
	}

	/// <summary>
	/// Title and description only: btnDelegate runs on the first button, callbackDelegate on the
	/// second.
	/// </summary>
	public void Init(string title, string description, BtnDelegate btnDelegate, BtnDelegate callbackDelegate)
	{
		Init(title, description, string.Empty, string.Empty, string.Empty, null, Vector2.zero, btnDelegate, callbackDelegate);
	}

	/// <summary>
	/// The up sprite is the button's image and the down sprite shows while it is pressed.
	/// </summary>
	public void SetButtonImage(GameObject buttonObj, Sprite up, Sprite down)
	{
		buttonObj.GetComponent<Image>().sprite = up;
		var button = buttonObj.GetComponent<Button>();
		var state = button.spriteState;
		state.pressedSprite = down;
		button.spriteState = state;
		button.transition = Selectable.Transition.SpriteSwap;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (_autoHideInSeconds > 0f)
		{
			Invoke("Hide", _autoHideInSeconds);
		}
	}

	static void SetText(GameObject textObj, string text)
	{
		if (textObj != null && !string.IsNullOrEmpty(text))
		{
			textObj.GetComponent<Text>().text = text;
		}
	}

	void SetButton(GameObject buttonObj, string label, BtnDelegate action)
	{
		if (buttonObj == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty(label))
		{
			buttonObj.GetComponentInChildren<Text>(true).text = label;
		}
		var button = buttonObj.GetComponent<Button>();
		if (button != null)
		{
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() =>
			{
				if (action != null)
				{
					action();
				}
				else
				{
					Hide();
				}
			});
		}
	}
}
