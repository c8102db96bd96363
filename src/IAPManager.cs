/*
 * Sells and delivers in-app products through Unity IAP, checking Google Play receipts with PlayFab
 * before any content is granted. Initialize builds the store catalog from IAPContentInfo assets
 * and starts Unity Purchasing, which answers through OnInitialized or OnInitializeFailed. A
 * purchase runs from BuyItem through the store to ProcessPurchase, which pulls the receipt and
 * signature out of Unity's receipt JSON and sends them to PlayFab; its callbacks lead to
 * ReceiptValidated and ProvideContent, or to ValidationFailed. The _processingPayment flag allows
 * one purchase at a time. The static PurchaseEventActive flag decides whether currencies,
 * duplicate items and analytics are handed out. Owned non-consumables found before PlayFab login
 * are queued and replayed by CheckReceipts.
 */
using PlayFab.ClientModels;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using PlayFab;
using IapControllers;

public class IAPManager : IStoreListener
{
    /// <summary>
    /// Fallback text that GetPriceAndCurrency returns when no localized price is cached for an
    /// item.
    /// </summary>
    public static string priceError = "--";

    /// <summary>
    /// Both store references are assigned only in OnInitialized, and IsInitialized needs both to be
    /// set. GetMarketItemInfo and GetProductName use the controller without checking it, so they
    /// need initialization to have finished first.
    /// </summary>
    private IStoreController _StoreController;        
    private IExtensionProvider _StoreExtensionProvider;
    /// <summary>
    /// Maps each product id to the store's localized price string. It is filled in OnInitialized
    /// and read by GetPriceAndCurrency.
    /// </summary>
    private Dictionary<string, string> _priceDictionary = new Dictionary<string, string>();
    /// <summary>
    /// Products holding a receipt that were seen before PlayFab was ready. CheckReceipts sends them
    /// through ProcessPurchase after login.
    /// </summary>
    private List<Product> _ownedReceipts = new List<Product>();
    /// <summary>
    /// Stays null until LoadContentInfos runs, and the null value is what marks the list as not yet
    /// loaded.
    /// </summary>
    List<IAPContentInfo> iapContentInfos;

    private bool _delegatesActive;
    /// <summary>
    /// Set once a purchase has been handed to the store. It is cleared by ReceiptValidated,
    /// ValidationFailed or OnPurchaseFailed, and while it is set BuyItem refuses new purchases.
    /// </summary>
    private bool _processingPayment;
    private static Action<bool> _checkCallback;

    /// <summary>
    /// Server time at which the current purchase began. Each path that ends a purchase resets it to
    /// default(DateTime), which means no purchase is pending.
    /// </summary>
    private DateTime _pendingPurchaseInitTime = new DateTime();

    /// <summary>
    /// When false, ProvideContent skips the bought-IAP record and analytics. The Give methods then
    /// grant only cars, helmets and arenas the player does not own yet, and no currencies.
    /// RestoreTransactions and the already-used-receipt path set it to false.
    /// </summary>
    public static bool PurchaseEventActive;

    /// <summary>
    /// Must run before any other store call. Every content info becomes a product whose id is its
    /// SKU. The store's answer arrives asynchronously, so IsInitialized stays false until
    /// OnInitialized runs.
    /// </summary>
    public void Initialize()
    {
        // Subscribed here so that receipts deferred in OnInitialized because PlayFab was not ready
        // are checked once the player is logged in.
        PlayfabManager.PlayfabInitialized += CheckReceipts;
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        LoadContentInfos();
        Debug.Log("IAPManager: Initialize, after LoadContentInfos");

        for(int i = 0; i < iapContentInfos.Count; i++)
        {
            // Products count as non-consumable unless their content info marks them consumable,
            // and OnInitialized uses the same rule when it skips owned consumables.
            ProductType productType = ProductType.NonConsumable;
            if (iapContentInfos[i].IsConsumable)
            {
                productType = ProductType.Consumable;
            }
            
            // The Unity product id is the SKU, and the IDs table maps it to the separate product
            // names used by the Apple and Google stores.
            builder.AddProduct(iapContentInfos[i].IAPSKUString, productType, new IDs {
                {iapContentInfos[i].AppleAppStoreName, AppleAppStore.Name},
                {iapContentInfos[i].GooglePlayName, GooglePlay.Name}
            });
            Debug.Log("IAPManager: Initialize, builder Addproduct: " + iapContentInfos[i].IAPSKUString);
        }

        Debug.Log("IAPManager: Initialize, builder ready");
        // Asynchronous; this object receives the OnInitialized or OnInitializeFailed callback.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Loads only once, because a non-null list returns early. Initialize, GetIAPContentInfo and
    /// OnInitialized all rely on the list being filled before they loop over it.
    /// </summary>
    public void LoadContentInfos()
    {
        if (iapContentInfos != null)
        {
            Debug.Log("IAPManager: contentInfos already loaded");
            return;
        }

        iapContentInfos = new List<IAPContentInfo>();
        // Loads every asset under this Resources path. The cast below throws InvalidCastException
        // for any asset that is not an IAPContentInfo.
        UnityEngine.Object[] loadedInfos = Resources.LoadAll("IAPContentInfos/ContentInfos");
        for(int i = 0; i < loadedInfos.Length; i++)
        {
            iapContentInfos.Add((IAPContentInfo)(object)loadedInfos[i]);
        }
    }

    /// <summary>
    /// Loads the content infos on first use, then searches them in order and returns the first info
    /// whose SKU matches exactly, or null when none does.
    /// </summary>
    public IAPContentInfo GetIAPContentInfo(string sku)
    {
        if (iapContentInfos == null)
        {
            LoadContentInfos();
        }

        for(int i = 0; i < iapContentInfos.Count; i++)
        {
            // string.Equals is ordinal and case-sensitive, so "Pack" and "pack" do not match.
            if (iapContentInfos[i].IAPSKUString.Equals(sku))
            {
                return iapContentInfos[i];
            }
        }
        Debug.Log("IAPManager: No matching IAPContentInfoFound!");
        return null;
    }

    /// <summary>
    /// Only records the requested state in _delegatesActive, and returns early when the state is
    /// unchanged.
    /// </summary>
    private void SetupDelegates(bool activate)
    {
        if (activate == _delegatesActive)
            return;

        _delegatesActive = activate;
    }

    public bool IsInitialized()
    {
        return _StoreController != null && _StoreExtensionProvider != null;
    }

    /// <summary>
    /// Returns a struct. For an unknown SKU it keeps its defaults: null id, price 0 and null
    /// currency code.
    /// </summary>
    public MarketItemInfo GetMarketItemInfo(string sku)
    {                
        Debug.Log("GetMarketItemInfo with sku "+sku);
        var product = _StoreController.products.WithID(sku);
        Debug.Log("Found product "+sku+" from _StoreController.products: " + (product != null));
        
        MarketItemInfo marketItem = new MarketItemInfo();
        if (product != null)
        {
            marketItem.itemID = sku;
            // The store reports the price as a decimal; it is converted to double here for the
            // struct.
            marketItem.localizedPrice = (double)product.metadata.localizedPrice;
            marketItem.currencyCode = product.metadata.isoCurrencyCode;
        }        
        return marketItem;
    }

    /// <summary>
    /// Returns false only when PlayFab is not initialized or a payment is already running. Store
    /// problems, unknown or unavailable products and exceptions are only logged, and the method
    /// still returns true.
    /// </summary>
    public bool BuyItem(string sku)
    {
        // Purchases are refused before PlayFab is ready because every receipt is validated through
        // PlayFab.
        if (!GameManager.Instance.PlayfabManager.Initialized)
            return false;

        if (_processingPayment)
        {
            Debug.Log("#IAP Processing payment. Allow only one at a time");
            return false;
        }

        try
        {
            if (IsInitialized())
            {
                var product = _StoreController.products.WithID(sku);
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("#IAP Purchasing product asychronously: '{0}'", product.definition.id));
                    _StoreController.InitiatePurchase(product);
                    // Set after InitiatePurchase returns, so if that call throws, the catch leaves
                    // the flag false and later purchases are not blocked.
                    _processingPayment = true;
                    _pendingPurchaseInitTime = GameManager.Instance.GetRawServerTime();
                }
                else
                {
                    Debug.Log("#IAP BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("#IAP BuyProductID FAIL. Not initialized.");
            }
        }
        catch(Exception e)
        {
            Debug.Log("#IAP BuyProductID: FAIL. Exception during purchase. " + e);
        }

        return true;
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP.
    public void RestoreTransactions()
    {
        // Restored purchases come back through ProcessPurchase. With the flag false they grant
        // only items the player lacks, and they add no currency or analytics.
        PurchaseEventActive = false;
        Debug.Log("#IAP Restore transaction method start");
        if (!IsInitialized())
        {
            Debug.Log("#IAP RestorePurchases FAIL. Not initialized.");
            return;
        }

        // the call to restore purchases is only implemented on Apple devices
        if (UnityEngine.Application.platform == RuntimePlatform.OSXPlayer ||
            UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("#IAP RestorePurchases started ...");

            // fetch the Apple store-specific subsystem
            var apple = _StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // begin the asynchronous process of restoring purchases
            apple.RestoreTransactions((bool result) =>
            {
                // the first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("#IAP RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");            
            });           
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("#IAP RestorePurchases FAIL. Not supported on this platform. Current = " + UnityEngine.Application.platform);
        }
    }

    public bool ProcessingPayment()
    {
        return _processingPayment;
    }

    private bool VerifyDeveloperPayload(string developerPayload)
    {
        return true;
    }
    

    /// <summary>
    /// Grants every content kind listed for the SKU, in this order: cars, helmets, arenas, event
    /// currency, hot tickets, hot bolts, coins. It then plays the coin effect, records analytics
    /// for live purchases, saves, refreshes the open shop and clears the pending time. For example,
    /// an info with CarContent [3] and CoinAmount 500 calls GiveCar(3, sku) and then GiveCoins(500,
    /// ...).
    /// </summary>
    public void ProvideContent(string sku, string purchaseReceipt, string purchaseSignature)
    {      
        var gameManager = GameManager.Instance;
        int coinAmount = 0;
        int helmetId = 0;
        string iapType = "CoinPack";
        bool isConsumable = true;
        Debug.Log("PurchaseEventActiveProvideContent: " + PurchaseEventActive);
        Debug.Log("PurchaseSku: " + sku);

        // The loop does not stop at the first match, so every content info sharing this SKU is
        // granted.
        for(int i = 0; i < iapContentInfos.Count; i++)
        {
            if (sku.Equals(iapContentInfos[i].IAPSKUString))
            {
                for (int k = 0; k < iapContentInfos[i].CarContent.Length; k++)
                {
                    GiveCar((int)iapContentInfos[i].CarContent[k], sku);
                }
                for(int k = 0; k < iapContentInfos[i].HelmetContent.Length; k++)
                {
                    GiveHelmet((int)iapContentInfos[i].HelmetContent[k], sku);
                }
                for (int k = 0; k < iapContentInfos[i].ArenaContent.Length; k++)
                {
                    GiveArena((int)iapContentInfos[i].ArenaContent[k], sku);
                }
                if (iapContentInfos[i].EventCurrencyAmount > 0)
                {
                    GiveEventCurrency(iapContentInfos[i].EventCurrencyAmount, sku, iapContentInfos[i].IAPProductNameLocalizationKey);
                }
                if (iapContentInfos[i].HotTicketAmount > 0)
                {
                    GiveHotTickets(iapContentInfos[i].HotTicketAmount, sku, iapContentInfos[i].IapPicture, iapContentInfos[i].IAPProductNameLocalizationKey);
                }
                if (iapContentInfos[i].HotBoltAmount > 0)
                {
                    GiveHotBolts(iapContentInfos[i].HotBoltAmount, sku, iapContentInfos[i].IapPicture, iapContentInfos[i].IAPProductNameLocalizationKey);
                }
                if (iapContentInfos[i].CoinAmount > 0)
                {
                    GiveCoins(iapContentInfos[i].CoinAmount, sku, iapContentInfos[i].IapPicture, iapContentInfos[i].IAPProductNameLocalizationKey, iapContentInfos[i].CoinPicture);
                }
                // The SKU becomes the type reported to analytics; "CoinPack" stays only when no
                // content info matches.
                iapType = iapContentInfos[i].IAPSKUString;
            }
        }


        if (isConsumable)
        {
            gameManager.PlayFlyingCoins(coinAmount, true);
        }
        else
        {
            gameManager.PlayFlyingCoins(coinAmount, false);
        }

        // Only live purchases are stored as bought and sent to analytics. Restores and
        // already-used receipts skip this block.
        if (PurchaseEventActive)
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.SaveBoughtIap(sku);
            SingletonBase<AnalyticsController>.Instance.IapItemBought(sku, iapType, coinAmount, purchaseReceipt, purchaseSignature);
            var gameEvent = new List<KeyValuePair<string, object>>
                                    {
            new KeyValuePair<string, object>("type", string.Empty),
            new KeyValuePair<string, object>("productId", sku),
            new KeyValuePair<string, object>("value_in_usd", string.Empty),
            new KeyValuePair<string, object>("gross_amount", GetMarketItemInfo(sku).localizedPrice.ToString()),
            new KeyValuePair<string, object>("currency", GetMarketItemInfo(sku).currencyCode),
                                    };
            AnalyticsController.GenericAnalyticsEvent("payment", gameEvent, 0f, true);
        }

        // The game is saved on every path, including restores, so granted items persist either
        // way.
        SingletonBase<PlayerDataManager>.Instance.SaveGame();

        // The shop is refreshed only when a GameObject named "Canvas" carrying a MenuHandler is in
        // the scene; otherwise no refresh happens.
        if (GameObject.Find("Canvas") != null)
        {
            GameObject go = GameObject.Find("Canvas");
            if (go.GetComponent<MenuHandler>() != null)
            {
                MenuHandler mh = go.GetComponent<MenuHandler>();
                mh.iapShopMenuObj.GetComponent<IAPShopMenu>().Refresh();
            }
        }
        // Default DateTime marks that no purchase is pending any more.
        _pendingPurchaseInitTime = new DateTime();
    }

    /// <summary>
    /// Grants an unowned car as new, with a "new_x" dialog. An owned car is granted as a duplicate,
    /// with a dust amount in its dialog, only during a live purchase event; otherwise nothing
    /// happens. The dialog is shown only when both the dialog and localization managers exist.
    /// </summary>
    void GiveCar(int carId, string sku)
    {
        var carInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carId);
        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(carId))
        {
            SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, carId, true, true, true, "IAP", sku);

            if (SingletonBase<DADialogManager>.Instance != null && SingletonBase<LocalizationManager>.Instance != null)
            {
                BoughtItemDialog boughtItemDialog = (BoughtItemDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                string newVehicleString = SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_x", "vehicle");
                boughtItemDialog.SetUp(newVehicleString, carInfo, carInfo.Thumb, 0, true, false);
                SingletonBase<DADialogManager>.Instance.QueueDialogue(boughtItemDialog);
            }
        }
        else if (PurchaseEventActive)
        {
            //currently rarity doesn't matter for car duplicates
            SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, carId, false, true, true, "IAP", sku);

            if (SingletonBase<DADialogManager>.Instance != null && SingletonBase<LocalizationManager>.Instance != null)
            {
                BoughtItemDialog boughtItemDialog = (BoughtItemDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                string newVehicleString = SingletonBase<LocalizationManager>.Instance.GetFormattedString("duplicate_x", "vehicle");
                boughtItemDialog.SetUp(newVehicleString, carInfo, carInfo.Thumb, Utils.GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST, true, false);
                SingletonBase<DADialogManager>.Instance.QueueDialogue(boughtItemDialog);
            }
        }
    }

    /// <summary>
    /// Same rules as GiveCar, applied to helmet ids and openHelmetIds.
    /// </summary>
    void GiveHelmet(int helmetId, string sku)
    {
        var helmetInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetId);
        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(helmetId))
        {
            SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Helmet, helmetId, true, true, true, "IAP", sku);

            if (SingletonBase<DADialogManager>.Instance != null && SingletonBase<LocalizationManager>.Instance != null)
            {
                BoughtItemDialog boughtItemDialog = (BoughtItemDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                string newVehiclestring = SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_x", "helmet");
                boughtItemDialog.SetUp(newVehiclestring, helmetInfo, helmetInfo.Thumb, 0, true, false);
                SingletonBase<DADialogManager>.Instance.QueueDialogue(boughtItemDialog);
            }
        }
        else if (PurchaseEventActive)
        {
            SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Helmet, helmetId, false, true, true, "IAP", sku);

            if (SingletonBase<DADialogManager>.Instance != null && SingletonBase<LocalizationManager>.Instance != null)
            {
                BoughtItemDialog boughtItemDialog = (BoughtItemDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                string newVehicleString = SingletonBase<LocalizationManager>.Instance.GetFormattedString("duplicate_x", "helmet");
                boughtItemDialog.SetUp(newVehicleString, helmetInfo, helmetInfo.Thumb, Utils.GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST, true, false);
                SingletonBase<DADialogManager>.Instance.QueueDialogue(boughtItemDialog);
            }
        }
    }

    /// <summary>
    /// Same rules as GiveCar, for arenas: ownership is checked against openLevelIds and the item
    /// type is Level.
    /// </summary>
    void GiveArena(int arenaId, string sku)
    {
        var arenaInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaId);
        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(arenaId))
        {
            SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Level, arenaId, true, true, true, "IAP", sku);

            if (SingletonBase<DADialogManager>.Instance != null && SingletonBase<LocalizationManager>.Instance != null)
            {
                BoughtItemDialog boughtItemDialog = (BoughtItemDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                string newVehiclestring = SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_x", "arena");
                boughtItemDialog.SetUp(newVehiclestring, arenaInfo, arenaInfo.Thumb, 0, true, false);
                SingletonBase<DADialogManager>.Instance.QueueDialogue(boughtItemDialog);
            }
        }
        else if (PurchaseEventActive)
        {
            SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(Utils.ItemType.Level, arenaId, false, true, true, "IAP", sku);

            if (SingletonBase<DADialogManager>.Instance != null && SingletonBase<LocalizationManager>.Instance != null)
            {
                BoughtItemDialog boughtItemDialog = (BoughtItemDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                string newVehicleString = SingletonBase<LocalizationManager>.Instance.GetFormattedString("duplicate_x", "arena");
                boughtItemDialog.SetUp(newVehicleString, arenaInfo, arenaInfo.Thumb, Utils.GlobalConstants.DUPLICATE_LEGENDARY_RARITY_DUST, true, false);
                SingletonBase<DADialogManager>.Instance.QueueDialogue(boughtItemDialog);
            }
        }
    }

    /// <summary>
    /// Adds event currency only during a live purchase event, recorded as coming from IAP with the
    /// SKU. The dialog uses the "tickets" label and the "ticket_chest" sprite rather than the
    /// product picture.
    /// </summary>
    void GiveEventCurrency(int amount, string sku, string productNameKey)
    {
        if (PurchaseEventActive)
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.AddEventCurrency(amount, Utils.EventCurrencySinkOrSource.IAP, sku);

            if (SingletonBase<DADialogManager>.Instance != null && SingletonBase<LocalizationManager>.Instance != null)
            {
                BoughtItemDialog boughtItemDialog = (BoughtItemDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                boughtItemDialog.SetUp(productNameKey, amount.ToString(), SingletonBase<LocalizationManager>.Instance.GetString("tickets"), SingletonBase<AssetManager>.Instance.GetSprite("ticket_chest"), true, true, 0);
                SingletonBase<DADialogManager>.Instance.QueueDialogue(boughtItemDialog);
            }

            Debug.Log(amount + " Event currency added to account");
        }
    }

    /// <summary>
    /// Adds hot tickets only during a live purchase event, and shows the product picture in the
    /// dialog.
    /// </summary>
    void GiveHotTickets(int amount, string sku, Sprite sprite, string productNameKey)
    {
        if (PurchaseEventActive)
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.AddHotTickets(amount, Utils.EventCurrencySinkOrSource.IAP, sku);

            if (SingletonBase<DADialogManager>.Instance != null && SingletonBase<LocalizationManager>.Instance != null)
            {
                BoughtItemDialog boughtItemDialog = (BoughtItemDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                boughtItemDialog.SetUp(productNameKey, amount.ToString(), SingletonBase<LocalizationManager>.Instance.GetString("hot_tickets"), sprite, true, true, 0);
                SingletonBase<DADialogManager>.Instance.QueueDialogue(boughtItemDialog);
            }

            Debug.Log(amount + " Hot tickets added to account");
        }
    }

    void GiveHotBolts(int amount, string sku, Sprite sprite, string productNameKey)
    {
        if (PurchaseEventActive)
        {
            // Unlike the other currency grants, this one passes the source as a string made from
            // the enum value.
            SingletonBase<PlayerDataManager>.Instance.PlayerData.AddHotBolts(amount, Utils.EventCurrencySinkOrSource.IAP.ToString(), sku);

            if (SingletonBase<DADialogManager>.Instance != null && SingletonBase<LocalizationManager>.Instance != null)
            {
                BoughtItemDialog boughtItemDialog = (BoughtItemDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
                boughtItemDialog.SetUp(productNameKey, amount.ToString(), SingletonBase<LocalizationManager>.Instance.GetString("hot_bolts"), sprite, true, true, 0);
                SingletonBase<DADialogManager>.Instance.QueueDialogue(boughtItemDialog);
            }

            Debug.Log(amount + " Hot bolts added to account");
        }
    }

    /// <summary>
    /// Adds coins only during a live purchase event. The dialog shows the product picture, or falls
    /// back to coinSprite when the product has none.
    /// </summary>
    void GiveCoins(int amount, string sku, Sprite sprite, string productNameKey, Sprite coinSprite)
    {
        if (PurchaseEventActive)
        {
            SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(amount, Utils.CoinSinkOrSource.IAP, sku);

            if (SingletonBase<DADialogManager>.Instance != null && SingletonBase<LocalizationManager>.Instance != null)
            {
                BoughtItemDialog boughtItemDialog = (BoughtItemDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);

                if (sprite == null)
                {
                    boughtItemDialog.SetUp(productNameKey, amount.ToString(), SingletonBase<LocalizationManager>.Instance.GetString("coins"), coinSprite, true, true, 0);
                }
                else
                {
                    boughtItemDialog.SetUp(productNameKey, amount.ToString(), SingletonBase<LocalizationManager>.Instance.GetString("coins"), sprite, true, true, 0);
                }
                SingletonBase<DADialogManager>.Instance.QueueDialogue(boughtItemDialog);
            }

            Debug.Log(amount + " Coins added to account");
        }
    }   

    /// <summary>
    /// Releases the one-purchase lock and clears the pending time without granting anything.
    /// </summary>
    void ValidationFailed(string sku)
    {
        Debug.Log("#IAP receipt validation failed for item: " + sku);
        _processingPayment = false;

        _pendingPurchaseInitTime = new DateTime();
    }

    /// <summary>
    /// The lock is cleared before ProvideContent runs, so it is already released if granting
    /// throws.
    /// </summary>
    void ReceiptValidated(string sku, string purchaseReceipt, string purchaseSignature)
    {
        _processingPayment = false;

        Debug.Log("#IAP receipt validation succeeded for item: " + sku + " purchaseEvent: " + PurchaseEventActive);

        ProvideContent(sku, purchaseReceipt, purchaseSignature);
    }

    /// <summary>
    /// Returns the cached localized price string, or priceError when the item is unknown or its
    /// cached value is null.
    /// </summary>
    public string GetPriceAndCurrency(string itemId)
    {
        string price = null;
        if (_priceDictionary.ContainsKey(itemId))
        {
            price = _priceDictionary[itemId];
        }
        Debug.Log("#IAP get price for item " + itemId + ": " + (price ?? "(null)"));
        if (price == null)
            return priceError;
        return price;    
    }

    /// <summary>
    /// Falls back to the SKU when the store has no such product or its localized title is empty.
    /// </summary>
    public string GetProductName(string sku)
    {
        var product = _StoreController.products.WithID(sku);
        if(product == null || product.metadata.localizedTitle.Equals(string.Empty))
        {
            return sku;
        }
        return product.metadata.localizedTitle;
    }    

    // Called when Unity IAP encounters an unrecoverable initialization error.
    //
    // Note that this will not be called if Internet is unavailable; Unity IAP
    // will attempt initialization until it becomes available.
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("#IAP OnInitialized error: " + error);
    }

    /// <summary>
    /// Unity IAP calls this for live purchases and restores alike. It forwards the raw receipt JSON
    /// and the product id to the overload below.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        return ProcessPurchase(args.purchasedProduct.receipt, args.purchasedProduct.definition.id);
    }

    /// <summary>
    /// Price data for one product, as filled by GetMarketItemInfo.
    /// </summary>
    public struct MarketItemInfo
    {
        public string itemID;
        public double localizedPrice;
        public string currencyCode;
    }

    /// <summary>
    /// Always returns Complete, so Unity IAP finishes the transaction at once, and the PlayFab
    /// result arrives later in the callbacks. A receipt whose JSON does not yield both a Google
    /// Play receipt and a signature returns straight away without validation or content.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(string productReceipt, string productSku)
    {
        Debug.Log("PurchaseEventActive: " + PurchaseEventActive);

        Debug.Log("#IAP process purchase " + productSku + " receipt: " + productReceipt);

        // get the receipt from unity
        string receiptString = GetAndroidReceiptFromUnityJson(productReceipt);
        string signatureString = GetAndroidSignatureFromUnityJson(productReceipt);

        if (receiptString == null || signatureString == null)
        {
            return PurchaseProcessingResult.Complete;
        }
        // validate the purchase through playfab
        var request = new ValidateGooglePlayPurchaseRequest()
        { 
            ReceiptJson = receiptString,
            Signature = signatureString,
        };
        PlayFabClientAPI.ValidateGooglePlayPurchase(
            request,
            receipt => {
                ReceiptValidated(productSku, receiptString, signatureString);
            },
            receipt => {
                // an already used receipt for a non-consumable must not prevent the current player from continuing the game
                if (!GetIAPContentInfo(productSku).IsConsumable && receipt.Error == PlayFabErrorCode.ReceiptAlreadyUsed)
                {
                    PurchaseEventActive = false;
                    ReceiptValidated(productSku, null, null);
                    return;
                }

                Debug.Log("#IAP error: " + receipt.ErrorMessage);
                Debug.Log("#IAP error: " + receipt.Error);
                Debug.Log("#IAP error: " + receipt.ErrorDetails);
                Debug.Log("#IAP code: " + receipt.HttpCode);
                Debug.Log("#IAP status: " + receipt.HttpStatus);
                // Any other error leaves the player without content and releases the purchase
                // lock.
                ValidationFailed(productSku);
            },
            null
        );

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Returns the raw "Payload" field of Unity's receipt JSON, or null when the JSON does not
    /// parse.
    /// </summary>
    string GetIosReceiptFromUnityJson(string unityReceiptJson)
    {
        var unityReceipt = JSON.Parse(unityReceiptJson);
        if (unityReceipt == null)
            return null;
        return unityReceipt["Payload"];
    }

    /// <summary>
    /// Unity's receipt has a "Payload" string that is itself JSON. It is parsed a second time and
    /// its "json" field is returned. Each null check stops at a level that is missing or fails to
    /// parse, logs an error and returns null.
    /// </summary>
    string GetAndroidReceiptFromUnityJson(string unityReceiptJson)
    {
        var unityReceipt = JSON.Parse(unityReceiptJson);
        if (unityReceipt == null)
            return null;
        string payload = unityReceipt["Payload"];
        if (payload == null)
        {
            Debug.LogError("#IAP error: no payload for product response");
            return null;
        }
        var payloadJson = JSON.Parse(payload);
        if (payloadJson == null)
        {
            Debug.LogError("#IAP error: no proper payload for product response");
            return null;
        }
        string receipt = payloadJson["json"];
        if (receipt == null)
        {
            Debug.LogError("#IAP error: no receipt for product response");
            return null;
        }
        return receipt;
    }

    /// <summary>
    /// Same two-level parse as GetAndroidReceiptFromUnityJson, but it returns the "signature" field
    /// from the inner payload.
    /// </summary>
    string GetAndroidSignatureFromUnityJson(string unityReceiptJson)
    {
        var unityReceipt = JSON.Parse(unityReceiptJson);
        if (unityReceipt == null)
            return null;
        string payload = unityReceipt["Payload"];
        if (payload == null)
        {
            Debug.LogError("#IAP error: no payload for product response");
            return null;
        }
        var payloadJson = JSON.Parse(payload);
        if (payloadJson == null)
        {
            Debug.LogError("#IAP error: no proper payload for product response");
            return null;
        }
        string signature = payloadJson["signature"];
        if (signature == null)
        {
            Debug.LogError("#IAP error: no signature for product response");
            return null;
        }
        return signature;
    }

    /// <summary>
    /// The store reports a cancelled or failed purchase. The lock and pending time are cleared and
    /// no content is granted.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            i.definition.storeSpecificId, p));
        _processingPayment = false;

        _pendingPurchaseInitTime = new DateTime();
    }

    /// <summary>
    /// Stores the controller and extensions, then goes through every product. For each it caches
    /// the localized price, and for products that already hold a receipt it revalidates
    /// non-consumables, either now or after PlayFab login.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("#IAP OnInitialized: PASS");
        _StoreController = controller;
        _StoreExtensionProvider = extensions;

        foreach (var item in controller.products.all)
        {
            Debug.Log("#IAP Item: " + item.definition.id + " price: " + item.metadata.localizedPriceString);

            // Index assignment overwrites any earlier entry for the id instead of throwing on a
            // duplicate key.
            _priceDictionary[item.definition.id] = item.metadata.localizedPriceString;

            if (item.hasReceipt)
            {
                // only validate non-consumables thru server
                string itemSku = item.definition.id;
                Debug.Log(string.Format("#IAP transactionID: " + item.definition.id, item.transactionID));
                bool isConsumable = false;
                // A SKU with no matching content info counts as non-consumable and is revalidated.
                for(int i = 0; i < iapContentInfos.Count; i++)
                {
                    if (itemSku.Equals(iapContentInfos[i].IAPSKUString) && iapContentInfos[i].IsConsumable)
                    {
                        isConsumable = true;
                    }
                }
                if (isConsumable)
                    continue;

                // This call does not touch _processingPayment or PurchaseEventActive, so the grant
                // follows the flag's current value.
                if (GameManager.Instance.PlayfabManager.Initialized)
                {
                    ProcessPurchase(item.receipt, item.definition.id);
                }
                else
                {
                    // Cannot validate purchases while playfab is not initialized (since no one has logged in)
                    // Save the receipt and do it after player gets logged in
                    _ownedReceipts.Add(item);
                }
            }
        }

        Debug.Log("#IAP Done listing items");
    }

    /// <summary>
    /// Sends every queued product through ProcessPurchase. It runs on the PlayfabInitialized event
    /// that Initialize subscribed to.
    /// </summary>
    void CheckReceipts()
    {
        foreach (var item in _ownedReceipts)
        {
            ProcessPurchase(item.receipt, item.definition.id);
        }
    }
}
