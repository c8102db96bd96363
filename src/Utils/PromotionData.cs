/*
 * Defines every promotion bubble the game can show, as one static array of configured
 * PromotionItem entries. Each entry sets an id, text keys, a priority, view and timing limits, an
 * optional bubble prefab, and callbacks. Its canShow predicate decides eligibility from the player
 * region, saved player data, remote settings or the current date. Its button delegates move to a
 * menu, open a link, grant a reward, start a match or begin a purchase. Some entries share state
 * between their own closures: the video bubble stores the video that canShow picked for its button
 * to use, and the cloud message bubble stores a guide name in canShow for onShow to record.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;


namespace Utils
{
    public class PromotionData
    {
        /// <summary>
        /// Each entry is configured by a delegate handed to ItemWithAction; locals declared inside
        /// that delegate are captured by the entry's closures and shared between them for as long
        /// as the array exists.
        /// </summary>
        public static PromotionItem[] PromotionItems = new PromotionItem[]{
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
            {
                i.id = 15;
                i.textKeys = new string[] { "like_on_facebook" };
                i.priority = 10096;
                i.maxViewCount = 1;
                i.minIndex = 4;
                i.dismissable = true;
                // Hidden for the CN region, and permanently once the like reward has been claimed.
                i.canShow = delegate
                {
                    return ((SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN)
                            && !SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed);
                };
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (IMenuScreen a) =>
                        {
                            // The link opens on every tap, before the reward check. When the
                            // Facebook Android package is present the app's profile URI is used,
                            // otherwise the web page.
                            if (AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
                            {
                                Application.OpenURL("fb://profile/000000000000000");
                            }
                            else
                            {
                                Application.OpenURL("http://www.facebook.com/ExampleGamePage");
                            }

                            GameManager gameManager = SingletonBase<GameManager>.Instance;
                            // When the reward was already claimed, only the link opens: no coins
                            // are granted and the item is not dismissed by this delegate.
                            if (SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed)
                                return;
                            
                            // The flag is set and the game saved before anything else can run, so
                            // the coin reward is granted at most once even across restarts.
                            SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed = true;
                            SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(GlobalConstants.FBLikeRewardAmount, CoinSinkOrSource.FacebookLike, string.Empty);
                            SingletonBase<PlayerDataManager>.Instance.SaveGame();
                            gameManager.PlayFlyingCoins(GlobalConstants.FBLikeRewardAmount, true);
                            SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                        };
            }),
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
            {
                i.id = 22;
                i.textKeys = new string[] { "boss_fight_available_now" };
                i.priority = 10097;
                i.maxViewCount = 1;
                i.minIndex = 1;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (IMenuScreen menu) =>
                   {
                       menu.TransitionToNextScreen (Menus.SuperstarStadium);
                   };
                // True only when GameManager.today equals one fixed calendar date. DateTime.Equals
                // compares the whole value, so a today that carries a time of day does not match.
                i.canShow = () =>
                   {
                       DateTime yesterday = SingletonBase<GameManager>.Instance.today;
                       DateTime promotionDay = new DateTime(2016, 10, 28);
                       return yesterday.Equals(promotionDay) ? true : false;
                   };
            }),
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
            {
                i.id = 20;
                i.dismissable = false;
                i.textKeys = new string[] { "checkout_this_cool_video" };
                string[] defaultReplaceStrings = i.promotionItemDescriptionReplaceStrings;
                // 15*60 evaluates to 900.
                i.minTimeBetweenShows = 15*60;
                i.priority = 10094; 
                i.minIndex = 0;  
                i.bubblePrefabName = "Menus/BobbleheadYoutubeBubble";
                // Holds the video picked by canShow, as id and name. It starts as an empty pair,
                // so the button relies on canShow having chosen a video before it is tapped.
                KeyValuePair<string, string> entry = new KeyValuePair<string, string>();
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (a) =>
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(entry.Value);
                            sb.Append("_");
                            sb.Append(entry.Key);

                            // The click is reported with the player's country code and this bubble
                            // as its source.
                            var analyticsList = new List<KeyValuePair<string, object>>()
                                                {
                                                    new KeyValuePair<string, object>("Country_code", SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode),
                                                    new KeyValuePair<string, object>("From", "YoutubeBobbleHead")
                                                };
                            AnalyticsController.GenericAnalyticsEvent(
                                "CrossPromoClickedSports",
                                analyticsList
                            );

                            // The video id is marked seen and saved before the link opens, so
                            // canShow skips it from now on.
                            SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(entry.Key);
                            SingletonBase<PlayerDataManager>.Instance.SaveGame();
                            // The dictionary key is used directly as the YouTube video id.
                            Application.OpenURL("https://www.youtube.com/watch?v=" + entry.Key);

                            SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
                        };
                i.canShow = () =>
                    {
                        if (SingletonBase<GameManager>.Instance.PlayerRegion == CountryCodes.CN)
                            return false;

                        // Maps video id to a display name. A null result makes the item
                        // ineligible.
                        Dictionary<string, string> guideItems =
                                        SingletonBase<GameManager>.Instance.GetYoutubeContent();
                        if (guideItems != null)
                        {
                            bool canShowItem = false;
                            // Picks the first video, in dictionary enumeration order, that the
                            // player has not seen and whose campaign is active. For example, with
                            // keys A and B where A is already seen, B is chosen.
                            foreach (string videoId in guideItems.Keys)
                            {
                                if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.
                                        seenGuideItems.Contains(videoId) &&
                                    SingletonBase<GameManager>.Instance.ShouldShowCampaign(videoId))
                                {
                                    entry = new KeyValuePair<string, string>(videoId,
                                                                             guideItems[videoId]);
                                    // With a non-empty name, the text switches to the template
                                    // that names the video and passes the name as its replacement
                                    // string. An empty name keeps the generic text.
                                    if (!entry.Value.Equals(string.Empty))
                                    {
                                        i.textKeys = new string[] { "check_out_cool_video_by_x" };
                                        i.promotionItemDescriptionReplaceStrings = new string[] { entry.Value };
                                    }
                                    else
                                    {
                                        i.textKeys = new string[] { "checkout_this_cool_video" };
                                        i.promotionItemDescriptionReplaceStrings = defaultReplaceStrings;
                                    }
                                    canShowItem = true;
                                    break;
                                }
                            }
                            return canShowItem;
                        }
                        return false;
                    };
                i.onShow = () =>
                {

                };
            }),
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
                {
                    i.id = 28;
                    // This string is both the text key and the marker stored in the seen list
                    // after a tap.
                    string guideClickName = "subscribe_to_youtube";
                    i.textKeys = new string[] { "subscribe_to_youtube" };
                    i.priority = 10095;
                    // 24*60*60 evaluates to 86400.
                    i.minTimeBetweenShows = 24*60*60;
                    i.minIndex = 1;
                    i.maxViewCount = 3;
                    i.dismissable = true;
                    i.bubblePrefabName = "Menus/BobbleheadSubscribeYoutubeBubble";
                    i.btn1TextKey = string.Empty;
                    i.btn1Delegate = (menu) =>
                        {
                            SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                            Application.OpenURL("https://www.youtube.com/user/ExampleStudioChannel");
                        };
                    i.canShow = () =>
                        {
                            // Eligible outside CN, until tapped, and only while
                            // ShouldShowCampaign("SubscribeToYoutube") returns false.
                            return ((SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN)
                                      && (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName))
                                      && !SingletonBase<GameManager>.Instance.ShouldShowCampaign("SubscribeToYoutube"));
                        };
                }),
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
                {
                    i.id = 33;
                    // The text key also serves as the seen-list marker, so one tap hides this
                    // bubble for good.
                    string guideClickName = "check_out_limited_time_offer";
                    i.textKeys = new string[] { guideClickName };
                    i.priority = 10150;
                    i.dismissable = true;
                    i.bubblePrefabName = "Menus/BubbleStarterPack";
                    i.minTimeBetweenShows = 5*60;
                    i.btn1TextKey = string.Empty;
                    i.btn1Delegate = (menu) =>
                        {
                            SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                            // The IAP target is set before the transition so it is already in
                            // place when the shop screen opens.
                            SingletonBase<GameManager>.Instance.CurrentIapTarget = "special";
                            menu.TransitionToNextScreen(Menus.IAPShop);
                        };
                    i.canShow = () =>
                        {
                           // Shown only while the starter pack is active and the player has never
                           // tapped this bubble.
                           return (!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName) &&
                                DriveAheadStoreAssets.IsStarterPackActive());
                        };
                })
            , PromotionItem.ItemWithAction(delegate(PromotionItem i)
            {
                i.id = 40;
                string guideClickName = "get_the_legendary_spectacle_arenas";
                i.textKeys = new string[] { "get_the_legendary_spectacle_arenas" };
                i.priority = 10095;
                i.minTimeBetweenShows = 24*60*60;
                i.minIndex = 1;
                i.maxViewCount = 5;
                i.dismissable = true;
                i.bubblePrefabName = "Menus/GoToStoreBubble";
                i.btn1TextKey = "check_out_the_store";
                i.btn1Delegate = (menu) =>
                {
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                    SingletonBase<GameManager>.Instance.CurrentIapTarget = "special";
                    menu.TransitionToNextScreen(Menus.IAPShop);
                };
                i.canShow = () =>
                {
                    // All three level ids must be open; if any one is missing the item is rejected
                    // before the seen-list and campaign checks run.
                    if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(152) ||
                        !SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(153) ||
                        !SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains(151))
                    {
                        return false;
                    }
                    return ((!SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName)) &&
                        SingletonBase<GameManager>.Instance.ShouldShowCampaign("SpectacleArenaPackCampaign"));
                };
            }),
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
            {
                i.id = 44;
                i.textKeys = new string[] { "boss_is_ready_to_fight" };
                i.priority = 11000;
                i.maxViewCount = 0;
                i.minTimeBetweenShows = 24*60*60;
                i.minIndex = 3;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (menu) =>
                    {
                        menu.TransitionToNextScreen (Menus.RaidBoss);
                    };
                i.canShow = () =>
                    {
                        // Debug builds take GameManager.today, which can be set for testing; other
                        // builds use server or device time.
                        DateTime today = Debug.isDebugBuild ? SingletonBase<GameManager>.Instance.today : SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
                        // The window is half-open: it includes the start instant and excludes the
                        // end instant, so at exactly the end date the bubble is already hidden.
                        if(today >= SingletonBase<RemoteSettingsManager>.Instance.RaidBossStartDate &&
                           today < SingletonBase<RemoteSettingsManager>.Instance.RaidBossEndDate)
                        {
                            return true;
                        }
                        return false;
                    };
            }),
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
            {
                i.id = 45;
                // With int.MaxValue as the view cap, only the 3600 gap between shows and the
                // seen-list check limit repeats.
                i.maxViewCount = int.MaxValue;
                i.minTimeBetweenShows = 3600;
                i.minShowDelay = 0;
                // Starts empty; canShow fills it from remote settings and onShow records it, so
                // both closures share this one variable.
                string guideClickName = string.Empty;
                i.textKeys = new string[] { "bobblehead_cloud_message" };
                i.priority = 50;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.canShow = () =>
                {
                    // Until remote settings are loaded the item is never eligible, and its
                    // priority stays at the 50 set above.
                    if (SingletonBase<RemoteSettingsManager>.Instance.RemoteSettingsLoaded)
                    {
                        guideClickName = SingletonBase<RemoteSettingsManager>.Instance.BobbleheadCloudMessageGuideName;
                        // The priority is overwritten from remote settings on every eligibility
                        // check, so a changed remote value takes effect at the next check.
                        i.priority = SingletonBase<RemoteSettingsManager>.Instance.BobbleheadCloudMessagePriority;
                        if (!SingletonBase<RemoteSettingsManager>.Instance.BobbleheadCloudMessageActive ||
                            SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Contains(guideClickName))
                        {
                            return false;
                        }
                        string cloudmessage = string.Empty;
                        // Looks up the message for the current language first, then falls back to
                        // English. For example, a German player with no German entry gets the
                        // English text; with neither entry the item is not shown.
                        if (SingletonBase<RemoteSettingsManager>.Instance.BobbleheadCloudMessage.TryGetValue(SingletonBase<LocalizationManager>.Instance.language.ToString(), out cloudmessage) ||
                            SingletonBase<RemoteSettingsManager>.Instance.BobbleheadCloudMessage.TryGetValue(LocalizationManager.Languages.English.ToString(), out cloudmessage))
                        {
                            // The remote text is registered under the item's own text key, so the
                            // bubble displays it through the normal localization lookup.
                            SingletonBase<LocalizationManager>.Instance.AddStringForCurrentLanguage(i.textKeys[0], cloudmessage);
                            return true;
                        }
                    }
                    return false;
                };
                i.onShow = () =>
                {
                    // Recording the guide name on show makes the next canShow fail for that name,
                    // so each remote message appears once until a new guide name arrives.
                    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(guideClickName);
                };
            }),
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
                {
                    // Items 46 to 50 are text-only tutorial tips with no button delegate; each
                    // stays eligible only until the tutorial is completed.
                    i.id = 46;
                    i.textKeys = new string[] { "use_your_coins_in_prize_machine" };
                    i.priority = 0;
                    i.dismissable = true;
                    i.btn1TextKey = string.Empty;
                    i.maxViewCount = 0;
                    i.canShow = () =>
                        {
                            return !SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted();
                        };

                }),
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
                {
                    i.id = 47;
                    i.textKeys = new string[] { "lets_test_your_new_vehicles" };
                    i.priority = 0;
                    i.dismissable = true;
                    i.btn1TextKey = string.Empty;
                    i.maxViewCount = 0;
                    i.canShow = () =>
                        {
                            return !SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted();
                        };


                }),
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
                {
                    i.id = 48;
                    i.textKeys = new string[] { "duplicate_items_are_converted_to_bolts" };
                    i.priority = 0;
                    i.dismissable = true;
                    i.btn1TextKey = string.Empty;
                    i.maxViewCount = 0;
                    i.canShow = () =>
                        {
                            return !SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted();
                        };


                }),
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
                {
                    i.id = 49;
                    i.textKeys = new string[] { "spin_prizemachine_popup_text_1" };
                    i.priority = 0;
                    i.dismissable = true;
                    i.btn1TextKey = string.Empty;
                    i.maxViewCount = 0;
                    i.canShow = () =>
                        {
                            return !SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted();
                        };

                }),
            PromotionItem.ItemWithAction(delegate(PromotionItem i)
                {
                    i.id = 50;
                    i.textKeys = new string[] { "complete_challenges_to_earn_more_coins" };
                    i.priority = 0;
                    i.dismissable = true;
                    i.btn1TextKey = string.Empty;
                    i.maxViewCount = 0;
                    i.canShow = () =>
                        {
                            return !SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted();
                        };

                })
            , PromotionItem.ItemWithAction(delegate(PromotionItem i)
            {
                i.id = 51;
                // 12000 is the largest priority value set in this list.
                i.priority = 12000;
                i.dismissable = true;
                i.minShowDelay = 0;
                i.bubblePrefabName = "Menus/BobbleheadSoccerOffer";
                i.textKeys = new string[] { "last_chance_soccer_mode" };
                i.btn1TextKey = "try_out";
                i.btn1Delegate = (menu) =>
                {
                    // The rewarded ad is requested and the match settings below are applied within
                    // the same call.
                    SingletonBase<AdsHelper>.Instance.ShowRewardedAd(AdRewardType.LastChanceFootball, "LastChanceFootball", 0, 0);
                    SingletonBase<MatchSettings>.Instance.gameMode = GameMode.Classic;

                    //set things up as per offer
                    SingletonBase<MatchSettings>.Instance.useMultipleCars = false;
                    SingletonBase<MatchSettings>.Instance.soccerPreview = true;
                    // The pack's content asset is loaded from Resources by path, and its car,
                    // arena and helmet lists supply the random choices below.
                    IapControllers.IAPContentInfo contentItems = (IapControllers.IAPContentInfo)Resources.Load("IAPContentInfos/ContentInfos/SummerSoccer2018Pack");
                    // The enum values are copied into int arrays because the match settings take
                    // int ids.
                    int[] cars = new int[contentItems.CarContent.Length];
                    for (int j = 0; j < contentItems.CarContent.Length; j++)
                    {
                        cars[j] = (int)contentItems.CarContent[j];
                    }
                    // Random.Range with int arguments excludes the upper bound. With 3 cars each
                    // index is 0, 1 or 2. The two draws are independent, so both players can get
                    // the same car.
                    int car1Index = UnityEngine.Random.Range(0, cars.Length);
                    int car2Index = UnityEngine.Random.Range(0, cars.Length);
                    SingletonBase<MatchSettings>.Instance.SetP1Cars(new int[] { cars[car1Index] });
                    SingletonBase<MatchSettings>.Instance.SetP2Cars(new int[] { cars[car2Index] });
                    // Player two is driven by AI, so the trial match needs only one human player.
                    SingletonBase<MatchSettings>.Instance.p2AIOn = true; 

                    int[] arenas = new int[contentItems.ArenaContent.Length];
                    for (int j = 0; j < contentItems.ArenaContent.Length; j++)
                    {
                        arenas[j] = (int)contentItems.ArenaContent[j];
                    }
                    int randomarena = UnityEngine.Random.Range(0, arenas.Length);
                    // Each arena in the pack is equally likely; the same rule is applied to the
                    // helmets below.
                    SingletonBase<MatchSettings>.Instance.level = arenas[randomarena];
                    int[] helmets = new int[contentItems.HelmetContent.Length];
                    for (int j = 0; j < contentItems.HelmetContent.Length; j++)
                    {
                        helmets[j] = (int)contentItems.HelmetContent[j];
                    }
                    int randomHelmet1 = UnityEngine.Random.Range(0, helmets.Length);
                    int randomHelmet2 = UnityEngine.Random.Range(0, helmets.Length);
                    SingletonBase<MatchSettings>.Instance.p1Helmet = helmets[randomHelmet1];
                    SingletonBase<MatchSettings>.Instance.p2Helmet = helmets[randomHelmet2];

                    //start
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
                    SingletonBase<GameManager>.Instance.activeScene = Scenes.Main;
                };
                string soccerPackSKU ="sku_summer_soccer_2018_pack";
                // The price label is fetched once, when the promotion array is built, not each
                // time the bubble appears.
                i.btn2TextKey = SingletonBase<GameManager>.Instance.IAPManager.GetPriceAndCurrency(soccerPackSKU);
                i.btn2Delegate = (menu) =>
                {
                    SingletonBase<GameManager>.Instance.IAPManager.BuyItem(soccerPackSKU);
                };
                i.canShow = () =>
                {
                    DateTime today = SingletonBase<GameManager>.Instance.today;
                    DateTime offerexpire = SingletonBase<RemoteSettingsManager>.Instance.SoccerOfferExpires;
                    // True when the player already owns every item in the soccer pack, which hides
                    // the offer.
                    bool iAPOnsale = DriveAheadStoreAssets.OwnsAllContent(SingletonBase<GameManager>.Instance.IAPManager.GetIAPContentInfo(soccerPackSKU));
                    bool isAdReady = SingletonBase<AdsHelper>.Instance.IsAdReady();

                    // The expiry comparison is inclusive, so the offer still shows at the exact
                    // expiry instant.
                    bool inTime = today <= offerexpire;
                    // All three conditions must hold: the offer is unexpired, an ad is ready, and
                    // the pack is not fully owned.
                    if (inTime && isAdReady && !iAPOnsale)
                        return true;
                    return false;
                };
            })
            ,PromotionItem.ItemWithAction(delegate(PromotionItem i)
            {
                i.id = 52;
                i.textKeys = new string[] { "play_obdelia_wednesday_event" };
                i.priority = 11000;
                i.maxViewCount = 0;
                i.bubblePrefabName = "Menus/BubblePlayObdeLia";
                // 2*60 evaluates to 120.
                i.minTimeBetweenShows = 2*60;
                i.minIndex = 3;
                i.dismissable = true;
                i.btn1TextKey = string.Empty;
                i.btn1Delegate = (menu) =>
                    {
                        // Looks up the scene's MenuHandler; when none is found the tap does
                        // nothing.
                        var menuHandler = UnityEngine.Object.FindObjectOfType<MenuHandler>();
                        if (menuHandler != null)
                        {
                            // The time-attack menu is set to the Special event before the
                            // transition, so the screen opens on that event.
                            menuHandler.timeAttackMenuObj.GetComponent<TimeAttackMenu>().SetTimeAttackType(
                                                                 TimeAttackEvent.Special);
                            menu.TransitionToNextScreen (Menus.WheelsOnWednesday);
                        }
                    };
                i.canShow = () =>
                    {
                        // The time source follows the same rule as the boss bubble:
                        // GameManager.today in debug builds, server or device time otherwise.
                        DateTime today = Debug.isDebugBuild ? SingletonBase<GameManager>.Instance.today : SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
                        // Eligible during the Special time-attack event's half-open window, from
                        // its start time up to but not including its end time.
                        if(today >= SingletonBase<PlayerDataManager>.Instance.GetUpdatedTimeAttackInfo(TimeAttackEvent.Special).startTime &&
                           today < SingletonBase<PlayerDataManager>.Instance.GetUpdatedTimeAttackInfo(TimeAttackEvent.Special).endTime)
                        {
                            return true;
                        }
                        return false;
                    };
            })
        };
    }
}
