/*
 * Chains five event-calendar info popups taken from the parent MenuHandler. Each popup's first
 * callback hides it and shows the next one. The fifth popup can either close or switch to the IAP
 * shop with the "special" target. All five are initialised with empty texts, no sprite, zero size
 * and -1 auto-hide. Only the first is shown directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowEventCalendarPopups : MonoBehaviour {

	/// <summary>
	/// When button is clicked, display the popups in order
	/// </summary>
	public void OnClickButton() {
		// need reference to menu handler
		MenuHandler MenuHandlerScript = GetComponentInParent<MenuHandler>();

		// reference 5 popups in sequence via MenuHandler
		Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup1);
		Popup popup2 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup2);
		Popup popup3 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup3);
		Popup popup4 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup4);
		Popup popup5 = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup5);

		// define actions for Yes/No Callbacks to cause popup transitions
		Popup.BtnDelegate popupNextAction = () => {
			popup.Hide();
			MenuHandlerScript.ShowPopup(popup2, false, false);
		};

		Popup.BtnDelegate popup2NextAction = () => {
			popup2.Hide();
			MenuHandlerScript.ShowPopup(popup3, false, false);
		};

		Popup.BtnDelegate popup3NextAction = () => {
			popup3.Hide();
			MenuHandlerScript.ShowPopup(popup4, false, false);
		};

		Popup.BtnDelegate popup4NextAction = () => {
			popup4.Hide();
			MenuHandlerScript.ShowPopup(popup5, false, false);
		};

		Popup.BtnDelegate popup5NextAction = () => {
			popup5.Hide();
		};

		// Sets the IAP target on GameManager before switching to the IAPShop screen, then hides
		// the last popup.
		Popup.BtnDelegate popup5ShowAction = () => {
			SingletonBase<GameManager>.Instance.CurrentIapTarget = "special";
			MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
			popup5.Hide();
		};

		// initialize popups
		popup.Init(
			"", // header
			"", // message
			"", // buttonText
			"", // buttonText
			"", // buttonText
			null, // Sprite
			new Vector2(0, 0), // size
			popupNextAction, // callback
			null, // callback
			-1 // autoHideInSeconds
		);
		popup2.Init(
			"", // header
			"", // message
			"", // buttonText
			"", // buttonText
			"", // buttonText
			null, // Sprite
			new Vector2(0, 0), // size
			popup2NextAction, // callback
			null, // callback
			-1 // autoHideInSeconds
		);
		popup3.Init(
			"", // header
			"", // message
			"", // buttonText
			"", // buttonText
			"", // buttonText
			null, // Sprite
			new Vector2(0, 0), // size
			popup3NextAction, // callback
			null, // callback
			-1 // autoHideInSeconds
		);
		popup4.Init(
			"", // header
			"", // message
			"", // buttonText
			"", // buttonText
			"", // buttonText
			null, // Sprite
			new Vector2(0, 0), // size
			popup4NextAction, // callback
			null, // callback
			-1 // autoHideInSeconds
		);
		popup5.Init(
			"", // header
			"", // message
			"", // buttonText
			"", // buttonText
			"", // buttonText
			null, // Sprite
			new Vector2(0, 0), // size
			popup5NextAction, // callback
			popup5ShowAction, // callback
			-1 // autoHideInSeconds
		);

		// show the first popup
		MenuHandlerScript.ShowPopup(popup, false, false);
	}
}
