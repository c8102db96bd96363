/*
 * Defines the store's virtual currencies and the ownership and timing checks that decide whether
 * the starter pack can be offered. IsStarterPackActive rejects the pack once it is purchased or
 * when the player already owns its content. Otherwise it keeps the pack available for
 * STARTER_PACK_DURATION, measured from a start time it stamps into player data on its first call.
 * OwnsAllContent and OwnsSomeContent test an IAP's car, arena and helmet IDs against the player's
 * open ID lists.
 */
using UnityEngine;

public class DriveAheadStoreAssets
{
    public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency("Coin","Coin currency","coin_currency_id");
    public static VirtualCurrency EVENT_CURRENCY = new VirtualCurrency("Event currency","Event currency","event_currency_id");

    public int GetVersion()
    {
        return 19;
    }

    /// <summary>
    /// Only the coin currency is returned; EVENT_CURRENCY is defined but not part of this array.
    /// </summary>
    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[1] { COIN_CURRENCY };
    }

    // Public methods to get whether the item packs should be available.
    public static bool IsStarterPackActive()
    {
        // Checks run in a fixed order: purchase flag, content ownership, the explicit ID check,
        // then the time window. Only the last of these can write to player data.
        var startTime = SingletonBase<PlayerDataManager>.Instance.PlayerData.StarterPackStartTime;


        // starter pack already purchased
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.StarterPackPurchased)
        {
            Debug.Log("Already Purchased");
            return false;
        }

        // The player isn't supposed to be able to buy the Starter pack if they already own all of the content that it contains.
        if (OwnsAllContent(SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo("sku_starter_pack")))
        {
            Debug.Log("Owns already all starter pack content");
            return false;
        }

        // hacky condition because some android builds don't reward the content if no internet is available             
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains(1) && 
            SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains(105) && 
            SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(116))
        {
            Debug.Log("Already owns all the content! Offer not shown");
            return false;
        }

        // Server time is converted with TimeManager.networkTimeToPst, and the stored start time is
        // compared in that same time base.
        var networkTime = SingletonBase<GameManager>.Instance.GetRawServerTime();
        var pstNetworkTime = TimeManager.networkTimeToPst(networkTime);
        var timespan = pstNetworkTime.Subtract(startTime);

        // start time instance is DateTime's default constructor
        if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.StarterPackPurchased && 
             startTime.Equals(new System.DateTime()))
        {
            // set startTime to now
            SingletonBase<PlayerDataManager>.Instance.PlayerData.StarterPackStartTime = pstNetworkTime;

            Debug.Log("No StarterPack StartTime Set.");
            return true;
        }
        
        // The comparison is strict: with a 3-day duration, 1 day elapsed leaves 2 days and returns
        // true, while exactly 3 days elapsed returns false.
        if (timespan < Utils.GlobalConstants.STARTER_PACK_DURATION)
        {
            var timeLeft = Utils.GlobalConstants.STARTER_PACK_DURATION - timespan;
            Debug.Log("The time the offer is valid has not yet ended. Time left " + timeLeft.ToString());
            return true;
        }

        Debug.Log("Starter pack no longer active");
        return false;
    }

    /// <summary>
    /// Returns false at the first content ID the player lacks; an IAP whose three arrays are all
    /// empty counts as fully owned.
    /// </summary>
    public static bool OwnsAllContent(IapControllers.IAPContentInfo iapContentInfo)
    {
        for (int i = 0; i < iapContentInfo.CarContent.Length; i++)
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains((int)iapContentInfo.CarContent[i]))
            {
                return false;
            }
        }
        for (int i = 0; i < iapContentInfo.ArenaContent.Length; i++)
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains((int)iapContentInfo.ArenaContent[i]))
            {
                return false;
            }
        }
        for (int i = 0; i < iapContentInfo.HelmetContent.Length; i++)
        {
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains((int)iapContentInfo.HelmetContent[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true at the first owned ID across cars, arenas and helmets; with all arrays empty it
    /// returns false.
    /// </summary>
    public static bool OwnsSomeContent(IapControllers.IAPContentInfo iapContentInfo)
    {
        for (int i = 0; i < iapContentInfo.CarContent.Length; i++)
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains((int)iapContentInfo.CarContent[i]))
            {
                return true;
            }
        }
        for (int i = 0; i < iapContentInfo.ArenaContent.Length; i++)
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains((int)iapContentInfo.ArenaContent[i]))
            {
                return true;;
            }
        }
        for (int i = 0; i < iapContentInfo.HelmetContent.Length; i++)
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains((int)iapContentInfo.HelmetContent[i]))
            {
                return true;
            }
        }
        return false;
    }
}
