/*
 * Holds text and an optional button callback given through Init, and applies them to its text
 * objects and button each time it is enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Slider : MonoBehaviour
{
	public delegate void BtnDelegate();

	private BtnDelegate btnDelegate;

	public GameObject contentTextObj, descriptionTextObj, buttonObj;

	private string content, description;

	void OnEnable()
	{
		if (contentTextObj != null)
			contentTextObj.GetComponent<Text>().text = content;

		if (descriptionTextObj != null)
			descriptionTextObj.GetComponent<Text>().text = description;

		if (buttonObj != null && btnDelegate != null)
		{
			Button btn = buttonObj.GetComponent<Button>();
			btn.onClick.AddListener(() =>
			{
				btnDelegate();
			});
		}
	}

	void OnDisable()
	{
		// Because the callback and all listeners are cleared on disable, Init or setButtonDelegate
		// must be called again before the next enable for the button to do anything.
		btnDelegate = null;
		if (buttonObj != null)
		{
			Button btn = buttonObj.GetComponent<Button>();
			btn.onClick.RemoveAllListeners();
		}
	}

	public void Init(string content = "", string description = "", BtnDelegate btnDelegate = null)
	{
		this.content = content;
		this.description = description;
		this.btnDelegate = btnDelegate;
	}

	public void setButtonDelegate(BtnDelegate btnDelegate)
	{
		this.btnDelegate = btnDelegate;
	}
}
