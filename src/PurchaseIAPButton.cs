/*
 * Asks the game manager's IAP manager to buy the configured product's SKU whenever Purchase is
 * invoked.
 */
using IapControllers;
using UnityEngine;

public class PurchaseIAPButton : MonoBehaviour {

    [SerializeField]
    private IAPContentInfo iapContentInfo;
    
	public void Purchase()
	{
		SingletonBase<GameManager>.Instance.IAPManager.BuyItem(iapContentInfo.IAPSKUString);
	}
}
