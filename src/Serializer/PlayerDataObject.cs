/*
 * Holds the player's whole saved state as one serializable object, and routes every currency
 * change through methods that follow one path. Each method adjusts the field and saves at once
 * through PlayerDataManager.Instance.SaveGame. It then raises the matching static change event on
 * PlayerDataManager if anyone subscribed, and reports to AnalyticsController. Spending (a negative
 * delta, or any call to SubstractHotBolts) is logged as a "virtual_payment" event and gains as a
 * "reward" event; a zero delta logs nothing except for hot bolts. Coins, event currency and hot
 * tickets skip analytics when the reason is None, and only the hot bolt methods also call
 * GameManager.Instance.NotifyPlayerDataChange.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Utils;
using Serializer;
using System.Runtime.Serialization;

namespace Serializer
{
    /// <summary>
    /// Marked [Serializable] so a formatter can write it whole. Members tagged [OptionalField] may
    /// be absent from older saves, and formatter loading runs neither constructors nor field
    /// initializers, so such members come back as 0, false, null or DateTime.MinValue instead of
    /// the values written here.
    /// </summary>
    [Serializable]
	public class PlayerDataObject
	{
        public double nextMissionSummonTime;

        [OptionalField]
        public DateTime nextMissionSkipTime;

        public double nextFreeGiftSummonTime;
		public int coins;
		public int keys;
        /// <summary>
        /// New profiles start with 50, but a save written before this field existed loads it as 0,
        /// because the initializer does not run on deserialization.
        /// </summary>
        [OptionalField]
		public int bolts = 50;
		public int missionsCompleted;
		public int currentHelmetP1;
		public int currentHelmetP2;

		/// <summary>
		/// Unlock sets for cars, levels and helmets, queried by HasItem.
		/// </summary>
		public SerializableSet<int> openCarIds = new SerializableSet<int>();
		public SerializableSet<int> openLevelIds = new SerializableSet<int>();
		public SerializableSet<int> openHelmetIds = new SerializableSet<int>();
		public SerializableDictionary<int, int> kothHighScores = new SerializableDictionary<int, int>();

        /// <summary>
        /// An untyped ArrayList, so nothing here limits what kind of entries it holds.
        /// </summary>
        [OptionalField]
        public ArrayList pendingAchievementPopups = new ArrayList();

        [OptionalField]
        public List<string> previousDailyChallenges = new List<string>();

        [OptionalField]
        public List<string> completedDailyChallenges = new List<string>();

        [OptionalField]
        public string gameTheme = string.Empty;

		public Statistics statistics;
		/// <summary>
		/// Unlike statistics, saleIAP, settings and dailyReward, this is not created in the
		/// constructor and stays null until something assigns it.
		/// </summary>
		public Mission currentMission;
		public SaleIAP saleIAP;
        public bool fbLikeRewardReclaimed;
        public int missionSkipTime;

        [OptionalField]
        public SerializableSet<string> seenGuideItems = new SerializableSet<string>();

        [OptionalField]
        public SerializableSet<int> completedDailyMissions = new SerializableSet<int>();

        [OptionalField]
        public SerializableDictionary<int, PromotionSeenData> seenPromotionItems = new SerializableDictionary<int, PromotionSeenData>();


        public string playerIdString;

        [OptionalField]
        public SerializableSet<int> unlockedDailyMissions = new SerializableSet<int>();

        [OptionalField]
        public SerializableSet<int> unlockedEventMissions = new SerializableSet<int>();

        /// <summary>
        /// Has no initializer, so it is null on a fresh object until assigned.
        /// </summary>
        public ArrayList missionPools;

        [OptionalField]
		public SerializableDictionary<int, MissionDataObject> MissionSaves = new SerializableDictionary<int, MissionDataObject>();

        [OptionalField]
        public SerializableSet<int> CompletedChestMissions = new SerializableSet<int>();

        public DateTime lastVungleShowDate;
        public DateTime networkDateTimeReference;
		public long processorTimeReference;
        public int actualSpaceBikeLimit;
        public int bossMissionLimit;
        public bool alienBossDefeated;
        public int gameDifficulty;
        public PlayerProfile playerProfile;
        public DailyReward dailyReward;
        public Settings settings;

        [OptionalField]
        public string saveVersion;

        [OptionalField]
        public DailyChallenge dailyChallenge;

        [OptionalField]
        public DateTime superstarStadiumLastVisitDate;

        [OptionalField]
        public int seenPromotionItemsCount;

        [OptionalField]
        public int contentState;

        [OptionalField]
        public string countryCode;

        [OptionalField]
        public string playfabID;

        [OptionalField]
        public string deviceID;

        [OptionalField]
        public bool rateUsPopupShown;

        /// <summary>
        /// Fixed-length arrays, one slot here and four for selectedBossCars; an older save without
        /// them loads null rather than these arrays.
        /// </summary>
        [OptionalField]
        public int[] selectedTimeAttackCars = new int[1];

        [OptionalField]
        public int[] selectedBossCars = new int[4];

        [OptionalField]
        public int prizeMachineRolls;

        [OptionalField]
        public bool StarterPackPurchased;

        [OptionalField]
        public DateTime StarterPackStartTime;

        [OptionalField]
        public bool ObdeLiaPackPurchased;

        /// <summary>
        /// Private so purchases are read through GetBoughtIaps and added through SaveBoughtIap;
        /// [UnityEngine.SerializeField] lets Unity's own serializer include it despite the private
        /// access.
        /// </summary>
        [OptionalField]
        [UnityEngine.SerializeField]
        private List<string> boughtIaps = new List<string>();

        [OptionalField]
        public string nickname = string.Empty;

        [OptionalField]
        public DateTime iapStoreLastVisitDate;

        [OptionalField]
        public int eventCurrency;

        /// <summary>
        /// hotTickets and hotBolts are private, so every change goes through the Add and Substract
        /// methods below, which save and raise change events.
        /// </summary>
        [UnityEngine.SerializeField]
        [OptionalField]
        private int hotTickets;

        [OptionalField]
        [UnityEngine.SerializeField]
        private int hotBolts;

        /// <summary>
        /// These info objects are not created by the constructor and are null until assigned;
        /// GetTimeAttackInfo chooses between the two TimeAttackInfo fields.
        /// </summary>
        [OptionalField]
        public RaidBossInfo RaidBossInfo;

        [OptionalField]
        public TimeAttackInfo TimeAttackInfo;

        [OptionalField]
        public TimeAttackInfo SpecialTimeAttackInfo;

        /// <summary>
        /// Also not created by the constructor; it is null until a PopupShowSequence is assigned.
        /// </summary>
        [OptionalField]
        public PopupShowSequence coinpackPopupSequence;

        [OptionalField]
        public int consentAsked;

        [OptionalField]
        public DateTime eventTicketAdAvailableTime;

        [OptionalField]
        public DateTime eventInitialTicketsAvailableTime;

        [OptionalField]
        public DateTime startedPlayingTime;

        [OptionalField]
        public int interstitialCounter;

        [OptionalField]
        public int battleBadges;

        /// <summary>
        /// Creates the four sub-objects a new profile needs. Formatter loading does not call this
        /// constructor, so on a loaded save these objects come from the saved data.
        /// </summary>
        public PlayerDataObject()
        {
            statistics = new Statistics();
            dailyReward = new DailyReward();
            saleIAP = new SaleIAP();
            settings = new Settings();
        }

        public IList<string> GetBoughtIaps()
        {
            // Rebuilds the list when a save from before the field existed left it null.
            if (boughtIaps == null)
            {
                boughtIaps = new List<string>();
            }

            // Returns a read-only wrapper over the live list, so callers cannot add to it directly
            // and will see later SaveBoughtIap additions.
            return boughtIaps.AsReadOnly();
        }

        /// <summary>
        /// Appends the SKU without checking for duplicates, and does not itself call SaveGame.
        /// </summary>
        public void SaveBoughtIap(string sku)
        {
            if (boughtIaps == null)
            {
                boughtIaps = new List<string>();
            }
            boughtIaps.Add(sku);
        }

        public bool HasItem(ItemType itemType, int id)
        {
            // Looks up the id in the unlock set for the given type; any other ItemType answers
            // false.
            switch (itemType)
            {
                case ItemType.Car:
                    return openCarIds.Contains(id);
                case ItemType.Level:
                    return openLevelIds.Contains(id);
                case ItemType.Helmet:
                    return openHelmetIds.Contains(id);
                default:
                    return false;
            }
        }

        public int GetHotBolts()
        {
            return hotBolts;
        }

        /// <summary>
        /// Adds amount as given, so a negative value lowers the balance.
        /// </summary>
        public void AddHotBolts(int amount, string source = "", string productId = "")
        {
            hotBolts = hotBolts + amount;
            // SaveGame runs before the change event, so listeners fire only after the save call
            // has been made.
            PlayerDataManager.Instance.SaveGame();

            // The delegate is null when nobody subscribed, and invoking it unchecked would throw
            // NullReferenceException.
            if (PlayerDataManager.HotBoltsChanged != null)
            {
                PlayerDataManager.HotBoltsChanged(amount);
            }

            GameManager.Instance.NotifyPlayerDataChange();

            // Logs a "reward" event on every call, zero included, passing source and productId
            // through as given.
            List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                    {
                        { new KeyValuePair<string, object>("type", "HotBolts") },
                        { new KeyValuePair<string, object>("name", "HotBolts") },
                        { new KeyValuePair<string, object>("amount", amount) },
                        { new KeyValuePair<string, object>("reward_source", source) },
                        { new KeyValuePair<string, object>("reward_source_product_id", productId) },
                        { new KeyValuePair<string, object>("was_duplicate", "false") },
                        { new KeyValuePair<string, object>("rarity", string.Empty) },
                        { new KeyValuePair<string, object>("unlock_percentage", string.Empty) }
                    };

            AnalyticsController.GenericAnalyticsEvent("reward", eventParameters);
        }

        /// <summary>
        /// Lowers hot bolts by amount and raises HotBoltsChanged with the negated value, e.g.
        /// spending 30 fires -30.
        /// </summary>
        public void SubstractHotBolts(int amount, string itemName = "", Rarity itemRarity = Rarity.None, string itemType = "")
        {
            hotBolts = hotBolts - amount;
            PlayerDataManager.Instance.SaveGame();

            if (PlayerDataManager.HotBoltsChanged != null)
            {
                PlayerDataManager.HotBoltsChanged(-amount);
            }

            GameManager.Instance.NotifyPlayerDataChange();

            //with this we can know what item was bought and with wich currency type
            int xpGained = 0;
            // Maps the item's rarity to xp: Common and CommonObdelia 2, Rare and RareObdelia
            // 3, Legendary, Achievement and EpicObdelia 4, LegendaryObdelia 5; None, Boss, IAP
            // and any rarity not listed keep 0.
            if (itemRarity == Rarity.Common)
            {
                xpGained = 2;
            }
            else if (itemRarity == Rarity.Rare)
            {
                xpGained = 3;
            }
            else if (itemRarity == Rarity.Legendary)
            {
                xpGained = 4;
            }
            else if (itemRarity == Rarity.Achievement)
            {
                xpGained = 4;
            }
            else if (itemRarity == Rarity.None)
            {
                xpGained = 0;
            }
            else if (itemRarity == Rarity.Boss)
            {
                xpGained = 0;
            }
            else if (itemRarity == Rarity.IAP)
            {
                xpGained = 0;
            }
            else if (itemRarity == Rarity.CommonObdelia)
            {
                xpGained = 2;
            }
            else if (itemRarity == Rarity.RareObdelia)
            {
                xpGained = 3;
            }
            else if (itemRarity == Rarity.EpicObdelia)
            {
                xpGained = 4;
            }
            else if (itemRarity == Rarity.LegendaryObdelia)
            {
                xpGained = 5;
            }

            // xp is sent as a string, and itemRarity is sent by its enum name.
            List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                    {
                        { new KeyValuePair<string, object>("xp_gained", xpGained.ToString()) },
                        { new KeyValuePair<string, object>("special_event_item", string.Empty) },
                        { new KeyValuePair<string, object>("amount_spent", amount) },
                        { new KeyValuePair<string, object>("type_currency", "HotBolts") },
                        { new KeyValuePair<string, object>("item_name", itemName) },
                        { new KeyValuePair<string, object>("item_rarity", itemRarity.ToString()) },
                        { new KeyValuePair<string, object>("item_type", itemType) }
                    };

            AnalyticsController.GenericAnalyticsEvent("virtual_payment", eventParameters);
        }

        /// <summary>
        /// Regular returns TimeAttackInfo; every other TimeAttackEvent value returns
        /// SpecialTimeAttackInfo, and either may be null.
        /// </summary>
        public TimeAttackInfo GetTimeAttackInfo(TimeAttackEvent type)
        {
            if (type == TimeAttackEvent.Regular)
            {
                return TimeAttackInfo;
            }
            else
            {
                return SpecialTimeAttackInfo;
            }
        }

        /// <summary>
        /// Takes a signed amount, negative to spend and positive to grant. Unlike the hot bolt
        /// methods it does not call NotifyPlayerDataChange.
        /// </summary>
        public void AddKeys(int amount, string reason = "")
        {
            keys = keys + amount;
            PlayerDataManager.Instance.SaveGame();

            if (PlayerDataManager.KeysChanged != null)
            {
                PlayerDataManager.KeysChanged(amount);
            }

            // A zero amount still saves and raises KeysChanged(0) but logs nothing. For spending,
            // amount_spent is made positive, e.g. -5 keys logs 5, and reason becomes item_name;
            // for gains, reason becomes reward_source.
            if (amount < 0)
            {
                List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                    {
                        { new KeyValuePair<string, object>("xp_gained", "0") },
                        { new KeyValuePair<string, object>("special_event_item", string.Empty) },
                        { new KeyValuePair<string, object>("amount_spent", amount * -1) },
                        { new KeyValuePair<string, object>("type_currency", "Keys") },
                        { new KeyValuePair<string, object>("item_name", ((string)reason).ToString()) },
                        { new KeyValuePair<string, object>("item_rarity", string.Empty) },
                        { new KeyValuePair<string, object>("item_type", string.Empty) }
                    };

                AnalyticsController.GenericAnalyticsEvent("virtual_payment", eventParameters);
            }
            else if (amount > 0)
            {
                List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                    {
                        { new KeyValuePair<string, object>("type", "Keys") },
                        { new KeyValuePair<string, object>("name", "Keys") },
                        { new KeyValuePair<string, object>("amount", amount) },
                        { new KeyValuePair<string, object>("reward_source", ((string)reason).ToString()) },
                        { new KeyValuePair<string, object>("reward_source_product_id", string.Empty) },
                        { new KeyValuePair<string, object>("was_duplicate", "false") },
                        { new KeyValuePair<string, object>("rarity", string.Empty) },
                        { new KeyValuePair<string, object>("unlock_percentage", string.Empty) }
                    };

                AnalyticsController.GenericAnalyticsEvent("reward", eventParameters);
            }
        }

        /// <summary>
        /// Signed like AddKeys; IAPId reaches only the reward event, as reward_source_product_id.
        /// </summary>
        public void AddCoins(int amount, CoinSinkOrSource reason, string IAPId = "")
        {
            coins = coins + amount;

            PlayerDataManager.Instance.SaveGame();

            if (PlayerDataManager.CoinsChanged != null)
            {
                PlayerDataManager.CoinsChanged(amount);
            }

            // CoinSinkOrSource.None suppresses analytics only; the balance change, the save and
            // the CoinsChanged event have already happened.
            if (reason != CoinSinkOrSource.None)
            {
                if (amount < 0)
                {
                    // Spending -200 coins, for example, logs amount_spent 200 with the reason's
                    // enum name as item_name.
                    List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                    {
                        { new KeyValuePair<string, object>("xp_gained", "0") },
                        { new KeyValuePair<string, object>("special_event_item", string.Empty) },
                        { new KeyValuePair<string, object>("amount_spent", amount * -1) },
                        { new KeyValuePair<string, object>("type_currency", "Coins") },
                        { new KeyValuePair<string, object>("item_name", reason.ToString()) },
                        { new KeyValuePair<string, object>("item_rarity", string.Empty) },
                        { new KeyValuePair<string, object>("item_type", string.Empty) }
                    };

                    AnalyticsController.GenericAnalyticsEvent("virtual_payment", eventParameters);
                }
                else if (amount > 0)
                {
                    List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                    {
                        { new KeyValuePair<string, object>("type", "Coins") },
                        { new KeyValuePair<string, object>("name", "Coins") },
                        { new KeyValuePair<string, object>("amount", amount) },
                        { new KeyValuePair<string, object>("reward_source", reason.ToString()) },
                        { new KeyValuePair<string, object>("reward_source_product_id", IAPId) },
                        { new KeyValuePair<string, object>("was_duplicate", "false") },
                        { new KeyValuePair<string, object>("rarity", string.Empty) },
                        { new KeyValuePair<string, object>("unlock_percentage", string.Empty) }
                    };

                    AnalyticsController.GenericAnalyticsEvent("reward", eventParameters);
                }
            }
        }

        /// <summary>
        /// Same flow as AddCoins for the event currency, but the change event raised is
        /// TicketsChanged and analytics label it "Tickets".
        /// </summary>
        public void AddEventCurrency(int amount, EventCurrencySinkOrSource reason, string IAPId = "")
        {
            eventCurrency = eventCurrency + amount;
            PlayerDataManager.Instance.SaveGame();

            if (PlayerDataManager.TicketsChanged != null)
            {
                PlayerDataManager.TicketsChanged(amount);
            }

            if (reason != EventCurrencySinkOrSource.None)
            {
                if (amount < 0)
                {
                    List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                    {
                        { new KeyValuePair<string, object>("xp_gained", "0") },
                        { new KeyValuePair<string, object>("special_event_item", string.Empty) },
                        { new KeyValuePair<string, object>("amount_spent", amount * -1) },
                        { new KeyValuePair<string, object>("type_currency", "Tickets") },
                        { new KeyValuePair<string, object>("item_name", reason.ToString()) },
                        { new KeyValuePair<string, object>("item_rarity", string.Empty) },
                        { new KeyValuePair<string, object>("item_type", string.Empty) }
                    };

                    AnalyticsController.GenericAnalyticsEvent("virtual_payment", eventParameters);
                }
                else if (amount > 0)
                {
                    List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                    {
                        { new KeyValuePair<string, object>("type", "Tickets") },
                        { new KeyValuePair<string, object>("name", "Tickets") },
                        { new KeyValuePair<string, object>("amount", amount) },
                        { new KeyValuePair<string, object>("reward_source", reason.ToString()) },
                        { new KeyValuePair<string, object>("reward_source_product_id", IAPId) },
                        { new KeyValuePair<string, object>("was_duplicate", "false") },
                        { new KeyValuePair<string, object>("rarity", string.Empty) },
                        { new KeyValuePair<string, object>("unlock_percentage", string.Empty) }
                    };

                    AnalyticsController.GenericAnalyticsEvent("reward", eventParameters);
                }
            }
        }

        public int GetHotTickets()
        {
            return hotTickets;
        }

        /// <summary>
        /// Same flow as AddEventCurrency, reusing EventCurrencySinkOrSource for reasons, but
        /// updates the private hotTickets, raises HotTicketsChanged and labels analytics
        /// "HotTickets".
        /// </summary>
        public void AddHotTickets(int amount, EventCurrencySinkOrSource reason, string IAPId = "")
        {
            hotTickets = hotTickets + amount;
            PlayerDataManager.Instance.SaveGame();

            if (PlayerDataManager.HotTicketsChanged != null)
            {
                PlayerDataManager.HotTicketsChanged(amount);
            }

            if (reason != EventCurrencySinkOrSource.None)
            {
                if (amount < 0)
                {
                    List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                    {
                        { new KeyValuePair<string, object>("xp_gained", "0") },
                        { new KeyValuePair<string, object>("special_event_item", string.Empty) },
                        { new KeyValuePair<string, object>("amount_spent", amount * -1) },
                        { new KeyValuePair<string, object>("type_currency", "HotTickets") },
                        { new KeyValuePair<string, object>("item_name", reason.ToString()) },
                        { new KeyValuePair<string, object>("item_rarity", string.Empty) },
                        { new KeyValuePair<string, object>("item_type", string.Empty) }
                    };

                    AnalyticsController.GenericAnalyticsEvent("virtual_payment", eventParameters);
                }
                else if (amount > 0)
                {
                    List<KeyValuePair<string, object>> eventParameters = new List<KeyValuePair<string, object>>
                    {
                        { new KeyValuePair<string, object>("type", "HotTickets") },
                        { new KeyValuePair<string, object>("name", "HotTickets") },
                        { new KeyValuePair<string, object>("amount", amount) },
                        { new KeyValuePair<string, object>("reward_source", reason.ToString()) },
                        { new KeyValuePair<string, object>("reward_source_product_id", IAPId) },
                        { new KeyValuePair<string, object>("was_duplicate", "false") },
                        { new KeyValuePair<string, object>("rarity", string.Empty) },
                        { new KeyValuePair<string, object>("unlock_percentage", string.Empty) }
                    };

                    AnalyticsController.GenericAnalyticsEvent("reward", eventParameters);
                }
            }
        }
    }
}
