/*
 * Records the player's answer to the data-collection consent popup. Either answer writes
 * consentAsked = 2 and saves, sets the global data-collection flag and sends a ConsentGiven
 * analytics event. It then passes the answer to the ad networks and hides the popup. The two paths
 * differ only in the true or false values and the number they send.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsentPopup : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}

	/// <summary>
	/// Opens the fixed privacy policy document through Application.OpenURL.
	/// </summary>
	public void OpenPrivacyPolicy()
	{
		Application.OpenURL("http://studio.example/pdf/privacy_policy.pdf");
	}

	public void IConsent()
	{
		SingletonBase<PlayerDataManager>.Instance.PlayerData.consentAsked = 2;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();

        DataCollectionSettings.IsConsentGivenForDataCollection = true;

        List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("consent_given", "true")
        };

        AnalyticsController.GenericAnalyticsEvent("ConsentGiven", parameters, 1, true);

        SingletonBase<AdsHelper>.Instance.SetGdprConsentForAdNetworks(true);

        GetComponent<Popup>().Hide();
	}

	public void IDoNotConsent()
	{
		SingletonBase<PlayerDataManager>.Instance.PlayerData.consentAsked = 2;
		SingletonBase<PlayerDataManager>.Instance.SaveGame();

	    DataCollectionSettings.IsConsentGivenForDataCollection = false;

        List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("consent_given", "false")
        };

	    AnalyticsController.GenericAnalyticsEvent("ConsentGiven", parameters, 0, true);

        SingletonBase<AdsHelper>.Instance.SetGdprConsentForAdNetworks(false);

        GetComponent<Popup>().Hide();
	}
}
