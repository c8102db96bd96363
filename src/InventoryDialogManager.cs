/*
 * Runs the inventory's item dialog. ShowContentItemInfoDialog fills the dialog with an item and
 * opens it (scaling in when animated). The dialog may be hidden only while it is not animating;
 * hiding scales it out and closes it, and going to the store also opens the IAP shop. A purchase
 * made in the dialog is passed on to the OnPurchase listeners.
 */
using System;
using System.Collections;
using UnityEngine;

public class InventoryDialogManager : MonoBehaviour
{
	public InventoryDialog dialog;

	public event Action OnPurchase;

	void Start()
	{
		dialog.OnInventoryDialogPurchaseEvent += () => { if (OnPurchase != null) OnPurchase(); };
		dialog.OnInventoryDialogHideEvent += () => StartCoroutine(Hide());
		dialog.OnInventoryDialogHideAnGoToStoreEvent += () =>
		{
			StartCoroutine(Hide());
			GetComponentInParent<MenuHandler>().TransitionToNextScreen(Utils.Menus.IAPShop);
		};
	}

	public bool CanHideDialog()
	{
		return !dialog.IsAnimating;
	}

	public void ShowContentItemInfoDialog(ContentInfoScriptable info, bool animated)
	{
		dialog.IsActive = true;
		dialog.ContentInfo = info;
		if (animated)
		{
			StartCoroutine(dialog.GetScaleInAnimation());
		}
	}

	IEnumerator Hide()
	{
		yield return StartCoroutine(dialog.GetScaleOutAnimation());
		dialog.IsActive = false;
	}
}
