/*
 * Reveals a gift when its button is pressed: it plays a win sound, swaps the gift button and
 * description for particles and the Popup's button, image and extra text, and retitles the Popup
 * with the localized "you_got" string. GiftButtonSelected relies on Start having already cached
 * the Popup on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftPopup : MonoBehaviour {

	private Popup _popup;
	public GameObject particles;
	public GameObject giftButton;
	
	void Start () {
		_popup = GetComponent<Popup>();
	}

	public void GiftButtonSelected()
	{
		SingletonBase<AudioManager>.Instance.FXPlayOneShot("win1", false);
		giftButton.SetActive(false);
		_popup.descriptionObj.SetActive(false);
		particles.SetActive(true);
		_popup.button1Obj.SetActive(true);
		_popup.imageObj.SetActive(true);
		_popup.extraText1.SetActive(true);
		_popup.titleObj.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("you_got");
	}

}
