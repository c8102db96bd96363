/*
 * Coin display that can be shown or hidden. While isInteractable, a click asks the nearest
 * MenuHandler above it to open the IAP shop; with no MenuHandler, the click does nothing.
 */
using UnityEngine;

public class CoinCounter : MonoBehaviour
{
    public bool isInteractable = true;
	
	public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickIap()
    {
        if (isInteractable) {
            MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
            if (menuHandler != null)
            {
                menuHandler.TransitionToNextScreen(Utils.Menus.IAPShop);
            }
        }
    }
}
