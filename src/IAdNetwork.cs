/*
 * An ad network as AdsHelper drives it: initialize, pass the GDPR consent, choose the ad units,
 * and show rewarded or interstitial ads with success, failure and closed callbacks.
 */
using System;

public interface IAdNetwork
{
	void Initialize();
	void SetGdprConsent(bool value);
	void ChangeAdUnitId(AdUnitIdType adUnitIdType);
	bool IsAdReady();
	bool IsInterstitialReady();
	void Show(string placementId, Action successCallback, Action failureCallback, Action<string> adClosedCallback);
	void ShowInterstitial(string placementId, Action successCallback, Action failureCallback, Action<string> adClosedCallback);
}
