/*
 * Wraps the Mc.Ads mediation SDK. Initialize registers this object as listener for rewarded
 * videos, interstitials and configuration, then sets up MoPub and Tapjoy. Ads are preloaded once
 * both setup callbacks have arrived, again after each dismissal, and after each failed load up to
 * a limit of three failures in a row. Show methods store the caller's success, failure and closed
 * callbacks and a placement id in shared fields. The SDK listener methods later invoke these and
 * clear them on dismissal. Rewarded videos come from one of two MoPub placements chosen by the
 * active ad unit type; interstitials come from a third.
 */
using Mc.Ads;
using System.Collections.Generic;
using UnityEngine;

public class NorronorAdNetwork : IAdNetwork, RewardedVideosListener, ConfiguratorListener, InterstitialsListener {
	private const string mopubId = "YOUR_MOPUB_REWARDED_AD_UNIT_ID";
	private const string tapjoyId = "YOUR_TAPJOY_SDK_KEY";
	private const string interstitialId = "YOUR_MOPUB_INTERSTITIAL_AD_UNIT_ID";
	private const string obdeliaId = "YOUR_MOPUB_EVENT_REWARDED_AD_UNIT_ID";

	private RewardedVideosPlacement _videoPlacement;
	private RewardedVideosPlacement _obdeLiaVideoPlacement;
	private InterstitialsPlacement _interstitialPlacement;
	/// <summary>
	/// Chooses which rewarded placement Show and IsAdReady use; Initialize sets it to Mopub.
	/// </summary>
	private AdUnitIdType _activeAdUnitID;

	/// <summary>
	/// Callback state of the current show, shared by rewarded and interstitial shows; each new show
	/// replaces it.
	/// </summary>
	private string _placementId = string.Empty;
	private System.Action _successCallback;
	private System.Action _failureCallback;
	private System.Action<string> _adClosedCallback;
	private int reward;
	/// <summary>
	/// True from Show until dismissal, so IsAdReady does not start a preload while a video is on
	/// screen.
	/// </summary>
	private bool _showingAd;
	/// <summary>
	/// After the third consecutive failed load, the load callback stops retrying; a success resets
	/// the count, and IsAdReady can still start a preload.
	/// </summary>
	private int _failedAdLoadsLimit = 3;
	private int _failedAdLoadsInRow = 0;

	// Interstitial:
	private bool _preLoadingInterstitial;
	private bool _showingInterstitial;
	private int _failedIntersitialLoadsLimit = 3;
	private int _failedIntersitialLoadsInRow = 0;

	// Mopub:
	private bool _mopubInitialized;
	private bool _tapjoyInitialized;

	/// <summary>
	/// Listeners are registered before the MoPub and Tapjoy setup, whose completion arrives through
	/// OnMoPubInitialized and OnTapJoyInitialized.
	/// </summary>
	public void Initialize() {
		_activeAdUnitID = AdUnitIdType.Mopub;
		RewardedVideos.SetListener(this);
		Interstitials.SetListener(this);
		Configurator.SetListener(this);
		// Starts from the stored data-collection consent; SetGdprConsent can change it later.
		Configurator.SetUserConsentGDPR(DataCollectionSettings.IsConsentGivenForDataCollection);
		Configurator.SetLoggingEnabled(true);
		Configurator.SetUserId(GetUserId());

		List<KeyValuePair<string, object>> eventParams = new List<KeyValuePair<string, object>> {
			new KeyValuePair<string, object> ("mediation_service", "mopub"),
		};
		AnalyticsController.GenericAnalyticsEvent("norronor_sdk_loading_started", eventParams);
		Configurator.SetupMoPub(mopubId);
		Configurator.SetupTapjoy(tapjoyId);
	}

	/// <summary>
	/// The readiness check also triggers preloads: a missing or idle placement starts a load and
	/// reports false this time. Any placement still loading, interstitials included, also makes it
	/// report false.
	/// </summary>
	public bool IsAdReady () {
		if (IsAnyAdLoading ())
			return false;

		if (_activeAdUnitID.Equals (AdUnitIdType.Mopub)) {
			if (_videoPlacement == null) {
				PreloadAd ();
				return false;
			}
			if (_videoPlacement.IsReady()) {
				return true;
			}
			else if (!_videoPlacement.IsLoading() && !_showingAd) {
				PreloadAd ();
				return false;
			}

			return false;
		} else if (_activeAdUnitID.Equals(AdUnitIdType.Obdelia)) {
			if (_obdeLiaVideoPlacement == null) {
				PreloadAd();
				return false;
			}
			if (_obdeLiaVideoPlacement.IsReady()) {
				return true;
			} else if (!_obdeLiaVideoPlacement.IsLoading() && !_showingAd) {
				PreloadAd();
				return false;
			}

			return false;
		} else
			return false;
	}

	/// <summary>
	/// Covers all three placements, so a loading interstitial makes rewarded videos report not
	/// ready, and the other way round.
	/// </summary>
	private bool IsAnyAdLoading() {
		if (_videoPlacement != null && _videoPlacement.IsLoading())
			return true;
		if (_obdeLiaVideoPlacement != null && _obdeLiaVideoPlacement.IsLoading())
			return true;
		if (_interstitialPlacement != null && _interstitialPlacement.IsLoading())
			return true;
		return false;
	}

	/// <summary>
	/// Does no readiness check; AdsHelper calls IsAdReady first, and that call creates the
	/// placement.
	/// </summary>
	public void Show (string placementId, System.Action successCallback, System.Action failureCallback, System.Action<string> adClosedCallback) {
		_successCallback = successCallback;
		_failureCallback = failureCallback;
		_adClosedCallback = adClosedCallback;
		_placementId = placementId;
		_showingAd = true;
		if (_activeAdUnitID == AdUnitIdType.Mopub) {
			_videoPlacement.Show ();
		} else if (_activeAdUnitID == AdUnitIdType.Obdelia) {
			_obdeLiaVideoPlacement.Show();
		}
	}

	public void SetGdprConsent (bool value) {
		Configurator.SetUserConsentGDPR(value);
	}

	/// <summary>
	/// A switch made before both SDKs have initialized only records the choice; the preload then
	/// happens in the init callbacks.
	/// </summary>
	public void ChangeAdUnitId (AdUnitIdType adUnitIdType) {
		_activeAdUnitID = adUnitIdType;
		if (!_mopubInitialized || !_tapjoyInitialized)
			return;
		PreloadAd ();
	}

	/// <summary>
	/// Creates the placement for the active unit on first use and starts a load unless it is
	/// already ready or loading.
	/// </summary>
	void PreloadAd () {
		RewardedVideosPlacement activePlacement = null;
		if (_activeAdUnitID == AdUnitIdType.Obdelia) {
			if (_obdeLiaVideoPlacement == null)
				_obdeLiaVideoPlacement = RewardedVideos.CreteMoPubPlacement(obdeliaId);
			activePlacement = _obdeLiaVideoPlacement;
		} else {
			if (_videoPlacement == null)
				_videoPlacement = RewardedVideos.CreteMoPubPlacement (mopubId);
			activePlacement = _videoPlacement;
		}

		if (activePlacement.IsReady()) {
			return;
		}

		if (activePlacement.IsLoading()) {
			return;
		}
		activePlacement.Preload ();
	}

	/// <summary>
	/// Stores a random GUID in PlayerPrefs on first run, so the SDK sees the same user id across
	/// sessions.
	/// </summary>
	string GetUserId () {
		string userId;
		userId = PlayerPrefs.GetString("DriveAheadNorronorUserID", System.String.Empty);

		if (string.IsNullOrEmpty(userId)) {
			userId = System.Guid.NewGuid().ToString();
			PlayerPrefs.SetString("DriveAheadNorronorUserID", userId);
		}

		return userId;
	}

	#region MOPUB callbacks
	/// <summary>
	/// Whichever init callback arrives second starts the first rewarded and interstitial preloads.
	/// </summary>
	public void OnMoPubInitialized() {
		_mopubInitialized = true;
		if (_tapjoyInitialized) {
			PreloadAd ();
			PreloadInsterstitial ();
		}
		List<KeyValuePair<string, object>> eventParams = new List<KeyValuePair<string, object>> {
			new KeyValuePair<string, object> ("mediation_service", "mopub"),
		};
		AnalyticsController.GenericAnalyticsEvent("norronor_sdk_loaded", eventParams);
	}

	public void OnTapJoyInitialized(bool success) {
		// Marks Tapjoy as initialized whatever the success value is.
		_tapjoyInitialized = true;
		if (_mopubInitialized) {
			PreloadAd ();
			PreloadInsterstitial ();
		}
	}

	/// <summary>
	/// Example: three failures in a row give two automatic retries, then none until a success or an
	/// IsAdReady call.
	/// </summary>
	public void OnRewardedVideoLoaded(RewardedVideosPlacement placement, string providerName, bool success) {
		if (!success) {
			_failedAdLoadsInRow++;
			if (_failedAdLoadsInRow < _failedAdLoadsLimit)
				PreloadAd ();
		} else {
			_failedAdLoadsInRow = 0;
		}
	}

	/// <summary>
	/// The closed callback runs as the video is shown, before dismissal; on a failed show the
	/// failure callback follows it.
	/// </summary>
	public void OnRewardedVideoShown(RewardedVideosPlacement placement, string providerName, bool success) {
		_adClosedCallback(_placementId);
		if (!success)
			_failureCallback ();
	}

	/// <summary>
	/// Clears the callbacks after the shown and rewarded events have used them, then preloads the
	/// next video.
	/// </summary>
	public void OnRewardedVideoDismissed(RewardedVideosPlacement placement, string providerName) {
		_showingAd = false;
		ClearCallbacks ();
		PreloadAd ();
	}

	/// <summary>
	/// Invokes the stored success callback, which grants the reward chosen in AdsHelper.
	/// </summary>
	public void OnRewardedVideoRewarded(RewardedVideosPlacement placement, string providerName, string currency, int amount) {
		_successCallback ();
	}

	void ClearCallbacks() {
		_successCallback = null;
		_failureCallback = null;
		_adClosedCallback = null;
	}
	#endregion

	#region Interstitials
	/// <summary>
	/// As with IsAdReady, a negative answer can start a preload, but not while one is pending or an
	/// interstitial is on screen.
	/// </summary>
	public bool IsInterstitialReady () {
		if (IsAnyAdLoading ())
			return false;

		if (_interstitialPlacement != null && _interstitialPlacement.IsReady ()) {
			return true;
		} else if (!_preLoadingInterstitial && !_showingInterstitial) {
			PreloadInsterstitial ();
		}
		return false;
	}

	/// <summary>
	/// The preloading flag is set here and cleared only in OnInterstitialLoaded, which prevents
	/// duplicate loads.
	/// </summary>
	void PreloadInsterstitial () {
		if (_interstitialPlacement == null) { _interstitialPlacement = Interstitials.CreateMoPubPlacement(interstitialId); }

		if (_interstitialPlacement.IsReady() || _preLoadingInterstitial)
			return;
		_interstitialPlacement.Preload();
		_preLoadingInterstitial = true;
	}

	/// <summary>
	/// Assumes the placement exists; IsInterstitialReady returns true only for a created, loaded
	/// placement.
	/// </summary>
	public void ShowInterstitial (string placementId, System.Action successCallback, System.Action failureCallback, System.Action<string> adClosedCallback) {
		_successCallback = successCallback;
		_failureCallback = failureCallback;
		_adClosedCallback = adClosedCallback;
		_placementId = placementId;
		_showingInterstitial = true;

		_interstitialPlacement.Show();
	}

	#region Callbacks
	public void OnInterstitialClicked(InterstitialsPlacement placement, string providerName) {
	}

	/// <summary>
	/// Interstitials call the closed callback on dismissal, then reset state, clear the callbacks
	/// and preload the next one.
	/// </summary>
	public void OnInterstitialDismissed(InterstitialsPlacement placement, string providerName) {
		_adClosedCallback(_placementId);
		_showingInterstitial = false;
		ClearCallbacks ();
		PreloadInsterstitial ();
	}

	/// <summary>
	/// The same retry rule as rewarded videos: at most two automatic retries after consecutive
	/// failures.
	/// </summary>
	public void OnInterstitialLoaded(InterstitialsPlacement placement, string providerName, bool success) {
		_preLoadingInterstitial = false;
		if (!success) {
			_failedIntersitialLoadsInRow++;
			if (_failedIntersitialLoadsInRow < _failedIntersitialLoadsLimit)
				PreloadInsterstitial ();
		} else {
			_failedIntersitialLoadsInRow = 0;
		}
	}

	/// <summary>
	/// On success, the stored callback grants AdsHelper's interstitial coin reward.
	/// </summary>
	public void OnInterstitialShown(InterstitialsPlacement placement, string providerName, bool success) {
		if (!success)
			_failureCallback();
		else
			_successCallback ();
	}
	#endregion
	#endregion

	/// <summary>
	/// Calls to this method are dropped unless the DEBUG symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	private void DebugLog(string msg) {
		Debug.Log(msg);
	}

}
