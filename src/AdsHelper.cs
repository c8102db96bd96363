/*
 * Runs the game's ad flow. Callers check whether a rewarded video or interstitial is ready, then
 * call a Show method. That method stores the reward to grant, mutes enabled audio, logs an
 * analytics start event and passes three callbacks to the first network in the list. The network
 * later calls back to grant the reward, report a failure or report the ad closing, which restores
 * audio and logs a viewed event. Reward amounts and type sit in fields between the Show call and
 * those callbacks, so a second Show before the first ad ends overwrites them. A countdown in
 * Update spaces interstitials; each shown ad resets it, and remote settings seed its first value.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdsHelper : SingletonBase<AdsHelper> {
	public delegate void RewardedAdClosedDelegate ();

	/// <summary>
	/// Raised at the end of the rewarded-video closed handling, after the ad_viewed analytics event
	/// has been sent.
	/// </summary>
	public event RewardedAdClosedDelegate RewardedAdClosed;

	public delegate void InterstitialClosedDelegate ();

	/// <summary>
	/// Static, so listeners can subscribe without the instance; raised from the interstitial closed
	/// handler before the flying coins play.
	/// </summary>
	public static event InterstitialClosedDelegate InterstitialClosed;

	/// <summary>
	/// Counts rewarded-video starts (ticket, hot-ticket and general rewarded ads), not
	/// interstitials and not completed views.
	/// </summary>
	public int AdsWatchedThisSession { get; set; }

	/// <summary>
	/// Reward type set by the most recent Show call; the reward callbacks and the closed-event
	/// analytics read it later.
	/// </summary>
	private Utils.AdRewardType _currentAdRewardType;
	private int _ticketReward = 0;
	private int _coinReward = 0;
	private int _hotTicketReward = 0;
	/// <summary>
	/// Amount animated as flying coins; it falls back to the coin reward when the caller passes no
	/// separate display amount.
	/// </summary>
	private int _showedCoins = 0;

	private bool isInitialized;
	private List<IAdNetwork> _allNetworks;

	/// <summary>
	/// Seconds left before an interstitial may show; it counts down every frame and may go
	/// negative, which IsTimeToShowInterstitial treats as ready.
	/// </summary>
	private float _interstitialCooldownTimer = 0;

	/// <summary>
	/// Judged only by internet connectivity, not by whether an ad has loaded.
	/// </summary>
	public bool CanShowAds { get { return GameManager.Instance.TimeManager.HasInternetConnectivity (); } }

	/// <summary>
	/// Only the first network in the list is ever used; it is null until Start builds the list.
	/// </summary>
	IAdNetwork ActiveNetwork {
		get {
			if (_allNetworks != null && _allNetworks.Count > 0)
				return _allNetworks[0];
			else
				return null;
		}

	}

	/// <summary>
	/// Builds the network list, then subscribes to the remote-settings update that seeds the first
	/// interstitial cooldown.
	/// </summary>
	void Start () {
		_allNetworks = new List<IAdNetwork> ();
		_allNetworks.Add (new NorronorAdNetwork ());

		RemoteSettingsManager.Instance.OnRemoteSettingsUpdatedEvent += SetInitialCooldownTimerValue;

		if (!isInitialized) {
			Initialize ();

		}
	}

	/// <summary>
	/// Runs once: it unsubscribes itself, so later remote-settings updates do not reset the
	/// cooldown during the session.
	/// </summary>
	private void SetInitialCooldownTimerValue() {
		_interstitialCooldownTimer = RemoteSettingsManager.Instance.InterstitialCooldownBeforeFirstOne;
		RemoteSettingsManager.Instance.OnRemoteSettingsUpdatedEvent -= SetInitialCooldownTimerValue;
	}

	void Update() {
		// Unscaled time keeps the cooldown running while the game is paused or time-scaled.
		_interstitialCooldownTimer -= Time.unscaledDeltaTime;
	}

	/// <summary>
	/// Initializes every network in the list, not only the active one; the flag keeps Start from
	/// doing this twice.
	/// </summary>
	private void Initialize () {

		foreach (var network in _allNetworks) {
			network.Initialize ();
		}

		isInitialized = true;
	}

	/// <summary>
	/// Returns false before Start has built the list; asking the network can also start a preload
	/// as a side effect.
	/// </summary>
	public bool IsAdReady () {
		if (ActiveNetwork == null)
			return false;
		return ActiveNetwork.IsAdReady ();
	}

	/// <summary>
	/// Requires Start to have run, since ActiveNetwork is null before then.
	/// </summary>
	public void ChangeAdUnitId (AdUnitIdType adUnitIdType) {
		ActiveNetwork.ChangeAdUnitId (adUnitIdType);
	}

	public bool IsInterstitialReady () {
		return ActiveNetwork.IsInterstitialReady ();
	}

	public void SetGdprConsentForAdNetworks (bool value) {
		for (int i = 0; i < _allNetworks.Count; i++) {
			_allNetworks[i].SetGdprConsent (value);
		}
	}

	public void ShowInterstitial (Utils.AdRewardType adRewardType, string from, int coinAmount, int showedCoins = 0, string placementId = null) {
		if (!IsInterstitialReady ())
			return;
		// With no explicit placement id, one is derived from the source by removing spaces and
		// lower-casing the first letter, e.g. "Main Menu" becomes "mainMenu"; a source of one
		// character or none leaves it null.
		if (placementId == null)
			if (from != null && from.Length > 1) {
				placementId = from.Replace (" ", string.Empty);
				placementId = placementId.Substring (0, 1).ToLower () + placementId.Substring (1);
			}
		_coinReward = coinAmount;
		// Display amount, e.g. ShowInterstitial(type, src, 50) with showedCoins left at 0 displays
		// 50 coins.
		if (showedCoins > 0)
			_showedCoins = showedCoins;
		else
			_showedCoins = coinAmount;
		MyInterstitialOpenedEvent (from);
		ToggleSounds (false);
		_currentAdRewardType = adRewardType;
		// The post-interstitial cooldown starts before the show call, so a failed show still
		// delays the next attempt.
		_interstitialCooldownTimer = RemoteSettingsManager.Instance.InterstitialCooldownAfterInterstitial;
		// The closed callback receives this derived id, so the viewed event's source reads e.g.
		// mainMenu while the started event logged Main Menu.
		ActiveNetwork.ShowInterstitial (placementId, GiveInterstitialReward, InterstitialFailure, IntersitialClosed);
		// Resets the persisted interstitial counter and saves at once, as soon as the show is
		// requested.
		PlayerDataManager.Instance.PlayerData.interstitialCounter = 0;
        PlayerDataManager.Instance.SaveGame();
	}

	public void ShowTicketAd (int rewardAmount, string from) {
		if (!IsAdReady ()) {
            return;
        }

		_currentAdRewardType = Utils.AdRewardType.Tickets;
		_ticketReward = rewardAmount;
		ToggleSounds (false);
		MyRewardedVideoAdOpenedEvent (from);
		// The raw source string, not a derived placement id, goes to the network and comes back as
		// the source in the viewed event.
		ActiveNetwork.Show (from, GiveTicketAdReward, TicketAdFailure, AdClosed);
	}

	public void ShowHotTicketAd (int rewardAmount, string from) {
        UnityEngine.Debug.Log("#Ads ShowHotTicketAd called");
		if (!IsAdReady ()) {
            UnityEngine.Debug.Log("#Ads ShowHotTicketAd called, but Ad was not ready");
            return;
        }

		_currentAdRewardType = Utils.AdRewardType.HotTickets;
		_hotTicketReward = rewardAmount;
		ToggleSounds (false);
		MyRewardedVideoAdOpenedEvent (from);
		ActiveNetwork.Show (from, GiveHotTicketAdReward, HotTicketAdFailure, AdClosed);
	}

	public void ShowRewardedAd (Utils.AdRewardType adRewardType, string from, int coinAmount = 0, int showedCoins = 0, string placementId = null) {
        if (!IsAdReady()) {
            return;
        }

		if (placementId == null)
			if (from != null && from.Length > 1) {
				placementId = from.Replace (" ", string.Empty);
				placementId = placementId.Substring (0, 1).ToLower () + placementId.Substring (1);
			}
		_coinReward = coinAmount;
		if (showedCoins > 0)
			_showedCoins = showedCoins;
		else
			_showedCoins = coinAmount;
		MyRewardedVideoAdOpenedEvent (from);
		ToggleSounds (false);
		_currentAdRewardType = adRewardType;
		ActiveNetwork.Show (placementId, GiveRewardedAdReward, RewardedAdFailure, AdClosed);
		// A rewarded video sets its own cooldown, so interstitials wait the remotely configured
		// delay after it.
		_interstitialCooldownTimer = RemoteSettingsManager.Instance.InterstitialCooldownAfterRewardedVideo;
	}

	/// <summary>
	/// All four conditions must hold. The remote InterstitialShowDuringTutorial flag lifts only the
	/// tutorial condition, and any bought IAP blocks interstitials.
	/// </summary>
	public bool IsTimeToShowInterstitial() {
		// Asking the network may start an interstitial preload even when the answer is false.
		var isReady = IsInterstitialReady();
		var tutorialCompleted = PlayerDataManager.instance.IsTutorialCompleted();
		var showDuringTutorial = RemoteSettingsManager.Instance.InterstitialShowDuringTutorial;
		var boughtIAP = PlayerDataManager.Instance.PlayerData.GetBoughtIaps().Count > 0;
		var timerIsZero = _interstitialCooldownTimer <= 0;

		if (showDuringTutorial)
			tutorialCompleted = true;

		Debug.Log("###AdsHelper IsTimeToShowInterstitial: " + " isReady: " + isReady + " isTutorialCompleted: " + tutorialCompleted
			+ " hasBoughtIAP: " + boughtIAP + " timerIsZero: " + timerIsZero + " timeLeftUntilNextInterstitial: " + _interstitialCooldownTimer);

		return isReady && tutorialCompleted && !boughtIAP && timerIsZero;
    }

	void MyInterstitialOpenedEvent (string from) {
		List<KeyValuePair<string, object>> eventParams = new List<KeyValuePair<string, object>> {
			new KeyValuePair<string, object> ("From", from),
		};
		AnalyticsController.GenericAnalyticsEvent ("interstitial_started", eventParams);
		UnityEngine.Debug.Log ("###AdHelper: Interstitial opened");
	}

	void MyRewardedVideoAdOpenedEvent (string from) {
		AdsWatchedThisSession += 1;
		List<KeyValuePair<string, object>> eventParams = new List<KeyValuePair<string, object>> {
			new KeyValuePair<string, object> ("From", from),
		};
		AnalyticsController.GenericAnalyticsEvent ("ad_started", eventParams);
		UnityEngine.Debug.Log ("###AdHelper: Ad opened");
	}

	/// <summary>
	/// The argument is whatever id the network was given: the derived placement id for
	/// ShowRewardedAd and the raw source for ticket ads.
	/// </summary>
	void MyRewardedVideoAdClosedEvent (string from) {
		string missionNumber = string.Empty;
		string missionName = string.Empty;
		string stadiumName = string.Empty;
		string stadiumDifficulty = string.Empty;
		// Mission details come from the mission current at close time and are filled only for
		// mission skips; other reward types log empty strings.
		if (_currentAdRewardType == Utils.AdRewardType.SkipMission) {
			missionNumber = MissionManager.Instance.GetSequentialMissionNumber (MissionManager.Instance.Mission).ToString ();
			missionName = MissionManager.Instance.Mission.MissionName;
			stadiumName = GameManager.Instance.CurrentMissionPool.id.ToString ();
			stadiumDifficulty = MissionManager.Instance.Mission.IsHardCoreVersion ? "hardcore" : "normal";
		}
		List<KeyValuePair<string, object>> eventParams = new List<KeyValuePair<string, object>> {
			new KeyValuePair<string, object> ("ad_type", "rewarded video"),
			new KeyValuePair<string, object> ("source", from),
			new KeyValuePair<string, object> ("reward", _currentAdRewardType),
			new KeyValuePair<string, object> ("mission_number", missionNumber),
			new KeyValuePair<string, object> ("mission_name", missionName),
			new KeyValuePair<string, object> ("stadium_name", stadiumName),
			new KeyValuePair<string, object> ("stadium_difficulty", stadiumDifficulty),
			new KeyValuePair<string, object> ("ad_network_source", string.Empty),
		};
		AnalyticsController.GenericAnalyticsEvent ("ad_viewed", eventParams);
		UnityEngine.Debug.Log ("###AdHelper: Ad closed!");
		if (RewardedAdClosed != null)
			RewardedAdClosed ();
	}

	void MyInterstitialClosedEvent (string from) {
		List<KeyValuePair<string, object>> eventParams = new List<KeyValuePair<string, object>> {
			new KeyValuePair<string, object> ("ad_type", "interstitial"),
			new KeyValuePair<string, object> ("source", from),
			new KeyValuePair<string, object> ("reward", _currentAdRewardType),
			new KeyValuePair<string, object> ("mission_number", string.Empty),
			new KeyValuePair<string, object> ("mission_name", string.Empty),
			new KeyValuePair<string, object> ("stadium_name", string.Empty),
			new KeyValuePair<string, object> ("stadium_difficulty", string.Empty),
			new KeyValuePair<string, object> ("ad_network_source", string.Empty),
		};
		AnalyticsController.GenericAnalyticsEvent ("interstitial_viewed", eventParams);
		UnityEngine.Debug.Log ("###AdHelper: Interstitial closed!");

	}

	/// <summary>
	/// Multiplies the display amount, e.g. 50 shown coins with multiplier 2 animate 100; the same
	/// product is stored as coinsAwardedFromMission.
	/// </summary>
	void ShowFlyingCoins() {
		GameManager gameManager = GameManager.Instance;
		PlayerDataManager.Instance.coinsAwardedFromMission = _showedCoins * gameManager.GetRewardMultiplier ();
		gameManager.PlayFlyingCoins (_showedCoins * gameManager.GetRewardMultiplier (), true);

		UnityEngine.Debug.Log ("###AdHelper: Show flying coins!");
	}

	/// <summary>
	/// Only channels enabled in PlayerPrefs are touched, so an ad never unmutes music the player
	/// turned off; a missing key reads as 0 and counts as disabled.
	/// </summary>
	void ToggleSounds(bool toggleOn) {
		if (PlayerPrefs.GetInt ("MusicEnabled") == 1) {
			if (toggleOn)
				AudioManager.Instance.UnMuteMusic ();
			else
				AudioManager.Instance.MuteMusic ();
		}
		
		if (PlayerPrefs.GetInt ("SoundFXEnabled") == 1) {
			if (toggleOn)
				AudioManager.Instance.UnMuteFX ();
			else
				AudioManager.Instance.MuteFX ();
		}
	}

	/// <summary>
	/// The network calls this when the video rewards. The type saved by ShowRewardedAd picks the
	/// grant, and several types grant nothing here.
	/// </summary>
	public void GiveRewardedAdReward() {
		GameManager gameManager = GameManager.Instance;
		switch (_currentAdRewardType) {
			case Utils.AdRewardType.None:
				break;
			case Utils.AdRewardType.Coins:
				// Multiplies the stored field in place, e.g. 50 with multiplier 2 adds 100 coins;
				// the animation uses _showedCoins instead.
				_coinReward *= gameManager.GetRewardMultiplier ();
				PlayerDataManager.Instance.PlayerData.AddCoins (_coinReward, Utils.CoinSinkOrSource.AdReward);
				ShowFlyingCoins ();
                PlayerDataManager.Instance.SaveGame();
				break;
			case Utils.AdRewardType.SkipMission:
                
				// Unlocks one more mission in the normal or hardcore track, capped at the pool's
				// mission count, e.g. 10 unlocked out of 10 stays 10.
				if (!MissionManager.Instance.Mission.IsHardCoreVersion)
					gameManager.CurrentMissionPool.missionsUnlocked = Mathf.Min(gameManager.CurrentMissionPool.missionsUnlocked + 1, gameManager.CurrentMissionPool.missions.Count);
				else
					gameManager.CurrentMissionPool.hardcoreMissionsUnlocked = Mathf.Min(gameManager.CurrentMissionPool.hardcoreMissionsUnlocked + 1, gameManager.CurrentMissionPool.missions.Count);

				// The next free skip opens at the start of tomorrow's local date, not 24 hours
				// from now.
				PlayerDataManager.Instance.PlayerData.nextMissionSkipTime = System.DateTime.Today.AddDays (1);
				PlayerDataManager.Instance.SaveGame ();
				// Finds the ring view in the scene to re-enable touch, refresh the cards and
				// scroll to the newly unlocked mission.
				MissionRingView ringView = GameObject.FindObjectOfType<MissionRingView> ();
				ringView.touchEnabled = true;
				ringView.RefreshCards ();
				ringView.MoveToLastOpenMission ();
				break;
			case Utils.AdRewardType.SkipMissionWaitTime:
				break;
			case Utils.AdRewardType.UnlockDailyMission:
				GameObject.FindObjectOfType<CalendarController> ().ResolvePendingDailyMission ();
				break;
			case Utils.AdRewardType.DoubleMissionRewardCoins:
				break;
		}
	}

	void GiveTicketAdReward() {
		PlayerDataManager.Instance.PlayerData.AddEventCurrency (_ticketReward, Utils.EventCurrencySinkOrSource.Ad);
	}

	void GiveHotTicketAdReward() {
		PlayerDataManager.Instance.PlayerData.AddHotTickets (_hotTicketReward, Utils.EventCurrencySinkOrSource.Ad);
	}

	/// <summary>
	/// Interstitials grant coins too, on the network's shown-success callback; the multiplied total
	/// is saved at once.
	/// </summary>
	void GiveInterstitialReward() {
		GameManager gameManager = GameManager.Instance;
		_coinReward *= gameManager.GetRewardMultiplier ();
		PlayerDataManager.Instance.PlayerData.AddCoins (_coinReward, Utils.CoinSinkOrSource.AdReward);
        PlayerDataManager.Instance.SaveGame();
		UnityEngine.Debug.Log ("###AdHelper: Give Interstitial reward!");
	}

	/// <summary>
	/// Restores audio before the analytics and the RewardedAdClosed event, so listeners run with
	/// sound back on.
	/// </summary>
	void AdClosed(string placementId) {
		ToggleSounds (true);
		MyRewardedVideoAdClosedEvent (placementId);
	}

	/// <summary>
	/// After the InterstitialClosed listeners run, plays flying coins for the stored display
	/// amount.
	/// </summary>
	void IntersitialClosed(string placementId) {
		ToggleSounds (true);
		MyInterstitialClosedEvent (placementId);
		if (InterstitialClosed != null)
			InterstitialClosed ();
        ShowFlyingCoins ();
		UnityEngine.Debug.Log ("###AdHelper: Interstitial closed!");
	}

	void TicketAdFailure() {
	}

	void HotTicketAdFailure() {
	}

	void RewardedAdFailure () {
	}

	void InterstitialFailure () {
		UnityEngine.Debug.Log ("###AdHelper: Interstitial failure!");
	}
}
