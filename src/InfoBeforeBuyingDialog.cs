/*
 * Shows a pack's localized description, a button caption and a copy of an image prefab, and
 * remembers a SKU. SetUp must run before Buy, which passes the stored SKU to the IAP manager and
 * closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoBeforeBuyingDialog : DADialog
{
	public void SetUp(string description, string buttonText, GameObject imagePrefab, string sku)
	{
		if (this.DescriptionText != null)
		{
			this.DescriptionText.text = SingletonBase<LocalizationManager>.Instance.GetString(description);
		}
		if (this.ButtonText != null)
		{
			this.ButtonText.text = buttonText;
		}
		if (imagePrefab != null && this.ImagePrefab != null)
		{
			GameObject gameObject = Object.Instantiate<GameObject>(imagePrefab);
			gameObject.transform.SetParent(this.ImagePrefab.transform);
			gameObject.transform.localPosition = Vector3.zero;
		}
		// Kept for Buy; until SetUp runs it is null.
		this._sku = sku;
	}

	public void Buy()
	{
		SingletonBase<GameManager>.Instance.IAPManager.BuyItem(this._sku);
		base.Close();
	}

	public new void Close()
	{
		base.Close();
	}

	public Text DescriptionText;

	public Text ButtonText;

	public GameObject ImagePrefab;

	private string _sku;
}
