/*
 * Offers a time-limited soccer bundle. OnEnable disables and hides the button once the date check
 * passes. The date comes from GameManager.today in debug builds and from server-or-device time
 * otherwise. OpenSoccerPackPopup fills a popup with the pack price and logs that it was shown. On
 * purchase it subscribes a one-shot IapBought handler, raises the purchase-event flag and starts
 * the buy. The handler logs a conversion only when the bought SKU matches the pack.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SoccerIAPBundle : MonoBehaviour
{
  void OnEnable()
  {
    // buy button disabled after timer expired
    DateTime currentDate = Debug.isDebugBuild ? SingletonBase<GameManager>.Instance.today : SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();

    if (currentDate.Day > 7 && currentDate.Month > 7 || currentDate.Month > 8 || currentDate.Year > 2018) // 8th day of August to 31st day of August 2018
    {
      GetComponent<Button>().interactable = false;
      gameObject.SetActive(false);  // hide bundle
    }
  }

  /// <summary>
  /// Open Specials in Store menu 
  /// </summary>
  public void OpenStoreMenu()
  {
    SingletonBase<GameManager>.Instance.CurrentIapTarget = "special";
    GetComponentInParent<MenuHandler>().TransitionToNextScreen(Utils.Menus.IAPShop);
  }

  /// <summary>
  /// Displays popup with purchase available soccer pack
  /// </summary>
  public void OpenSoccerPackPopup()
  {
    // get menu handler to reference popup
    MenuHandler MenuHandlerScript = GetComponentInParent<MenuHandler>();

    // sku of the soccer pack
    string soccerPackSKU = "sku_summer_soccer_2018_pack";

    // get popup
    Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.eventCalendarInfoPopup6);

    // define actions for Yes/No Callbacks
    Popup.BtnDelegate purchase = () =>
    {
      // The handler is subscribed just before BuyItem, so the conversion check is tied to this
      // purchase attempt.
      AnalyticsController.IapBought -= HandleSoccerPackIapAnalytics;
      AnalyticsController.IapBought += HandleSoccerPackIapAnalytics;
      IAPManager.PurchaseEventActive = true;
      SingletonBase<GameManager>.Instance.IAPManager.BuyItem(soccerPackSKU);
      popup.Hide();
    };

    Popup.BtnDelegate hide = () =>
    {
      popup.Hide();
    };

    // initialize popup
    popup.Init(
      string.Empty, // header
      string.Empty, // message
      SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(soccerPackSKU), // buttonText
      string.Empty, // buttonText
      string.Empty, // buttonText
      null, // Sprite
      new Vector2(0, 0), // size
      purchase, // callback
      hide, // callback
      -1   // autoHideInSeconds
    );

    // Fire player analytics to track
    AnalyticsController.GenericAnalyticsEvent("PopupSoccerPackShown");


    // show popup
    MenuHandlerScript.ShowPopup(popup, true, false);

  }

  /// <summary>
  /// When sku recorded match 'pack', fire concversion event to track analytics
  /// </summary>
  /// <param name="sku"></param>
  /// <param name="name"></param>
  /// <param name="coinAmount"></param>
  private void HandleSoccerPackIapAnalytics(string sku, string name, int coinAmount)
  {
    // The handler unsubscribes on the first IapBought whatever its SKU, so a later pack purchase
    // is only counted if the popup is opened again.
    AnalyticsController.IapBought -= HandleSoccerPackIapAnalytics; // removes function from subscription
    string soccerPackSKU = "sku_summer_soccer_2018_pack";
    if (sku.Equals(soccerPackSKU))
    {
      AnalyticsController.GenericAnalyticsEvent("PopupSoccerPackConverted");
    }
  }
}
