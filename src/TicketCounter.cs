/*
 * Shows the player's ticket balance in a text label and offers a one-pack purchase pop-up to top
 * it up. The serialized event type picks which balance is shown and which change event is
 * followed: Default uses the event currency, and any other value uses the hot tickets. Enabling
 * subscribes and refreshes, and disabling unsubscribes, so the label only listens while it is
 * active. The two click handlers build the same pop-up for different packs and attach a one-shot
 * analytics handler that records whether the bought pack was the one offered.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TicketCounter : MonoBehaviour
{
	[SerializeField]
	private Text _ticketCountText = null;
	[SerializeField]
	private Utils.TimeAttackEvent eventType = Utils.TimeAttackEvent.Default;

	/// <summary>
	/// Refreshes right after subscribing, because changes made while the component was disabled
	/// were never heard.
	/// </summary>
	private void OnEnable()
	{
		if (eventType == Utils.TimeAttackEvent.Default)
		{
			PlayerDataManager.TicketsChanged += OnTicketsChanged;
		}
		else
		{
			PlayerDataManager.HotTicketsChanged += OnHotTicketsChanged;
		}
		Refresh();
	}

	/// <summary>
	/// Must remove the same handler OnEnable added; the branches match because this class never
	/// changes eventType.
	/// </summary>
	private void OnDisable()
	{
		if (eventType == Utils.TimeAttackEvent.Default)
		{
			PlayerDataManager.TicketsChanged -= OnTicketsChanged;
		}
		else
		{
			PlayerDataManager.HotTicketsChanged -= OnHotTicketsChanged;
		}
	}

	/// <summary>
	/// The amount passed in is ignored; Refresh rereads the stored balance instead.
	/// </summary>
	private void OnTicketsChanged(int amount)
	{
		Refresh();
	}

	private void OnHotTicketsChanged(int amount)
	{
		Refresh();
	}

	public void Refresh()
	{
		if (eventType == Utils.TimeAttackEvent.Default)
		{
			_ticketCountText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency.ToString();
		}
		else
		{
			_ticketCountText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.GetHotTickets().ToString();
		}
	}

	public void OnClickMoreTickets()
	{
		MenuHandler menuHandler = base.GetComponentInParent<MenuHandler>();
		Popup popup = menuHandler.GetPopup(Utils.Popups.EventCurrencyIapPopup);
		string eventCurrencyPackSKU = "sku_event_currency_pack";
		// The analytics handler is attached only when Buy is pressed, so a cancelled pop-up never
		// logs a conversion.
		Popup.BtnDelegate onActionBtnClicked = delegate
		{
			AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
			AnalyticsController.IapBought += HandleEventCurrencyIapAnalytics;
			IAPManager.PurchaseEventActive = true;
			SingletonBase<GameManager>.Instance.IAPManager.BuyItem(eventCurrencyPackSKU);
			popup.Hide();
		};
		Popup.BtnDelegate onCancelBtnClicked = delegate
		{
			popup.Hide();
		};
		// The headline is the pack's currency amount, turned into a string by concatenating it
		// with an empty string, and the price text comes from the store for the same SKU.
		popup.Init(string.Empty + SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(eventCurrencyPackSKU).EventCurrencyAmount, SingletonBase<LocalizationManager>.Instance.GetString("get_more_tickets"), SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(eventCurrencyPackSKU), string.Empty, string.Empty, null, default(Vector2), onActionBtnClicked, onCancelBtnClicked, -1f);
		AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyShown", null, 0f, true);
		menuHandler.ShowPopup(popup, true, false);
	}

	/// <summary>
	/// Detaches itself on the first IapBought event of any SKU, so each Buy press logs at most one
	/// conversion, and only when the bought SKU is the event-currency pack.
	/// </summary>
	private void HandleEventCurrencyIapAnalytics(string sku, string name, int coinAmount)
	{
		AnalyticsController.IapBought -= HandleEventCurrencyIapAnalytics;
		string packSKU = "sku_event_currency_pack";
		if (sku.Equals(packSKU))
		{
			AnalyticsController.GenericAnalyticsEvent("PopupEventCurrencyConverted", null, 0f, true);
		}
	}

	public void OnClickMoreHotTickets()
	{
		MenuHandler menuHandler = base.GetComponentInParent<MenuHandler>();
		Popup popup = menuHandler.GetPopup(Utils.Popups.EventCurrencyIapPopup);
		string hotTicketMiniPackSKU = "sku_small_hot_tickets_pack";
		Popup.BtnDelegate onActionBtnClicked = delegate
		{
			AnalyticsController.IapBought -= HandleHotTicketIapAnalytics;
			AnalyticsController.IapBought += HandleHotTicketIapAnalytics;
			IAPManager.PurchaseEventActive = true;
			SingletonBase<GameManager>.Instance.IAPManager.BuyItem(hotTicketMiniPackSKU);
			popup.Hide();
		};
		Popup.BtnDelegate onCancelBtnClicked = delegate
		{
			popup.Hide();
		};
		popup.Init(string.Empty + SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(hotTicketMiniPackSKU).HotTicketAmount, SingletonBase<LocalizationManager>.Instance.GetString("get_more_hot_tickets"), SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(hotTicketMiniPackSKU), string.Empty, string.Empty, null, default(Vector2), onActionBtnClicked, onCancelBtnClicked, -1f);
		AnalyticsController.GenericAnalyticsEvent("PopupHotTicketShown", null, 0f, true);
		menuHandler.ShowPopup(popup, true, false);
	}

	private void HandleHotTicketIapAnalytics(string sku, string name, int coinAmount)
	{
		AnalyticsController.IapBought -= HandleHotTicketIapAnalytics;
		string packSKU = "sku_small_hot_tickets_pack";
		if (sku.Equals(packSKU))
		{
			AnalyticsController.GenericAnalyticsEvent("PopupHotTicketConverted", null, 0f, true);
		}
	}
}
