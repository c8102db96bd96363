/*
 * Hands the game's analytics events to Firebase Analytics. Event parameters become Firebase
 * parameters (whole numbers, decimals or text) and a non-zero value is sent as "value". A player
 * in the EU must have consented to data collection, except for events the caller marks to go
 * regardless (the consent answer itself, age, payments, failures). Errors are logged as well.
 * A bought IAP is reported and announced to the IapBought listeners.
 */
using System;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using Utils;

public class AnalyticsController : SingletonBase<AnalyticsController>
{
	public delegate void IapBoughtEventHandler(string sku, string name, int coinAmount);

	public static event IapBoughtEventHandler IapBought;

	public static void GenericAnalyticsEvent(string EventName, List<KeyValuePair<string, object>> parameters = null, float value = 0f, bool sendWithoutConsent = false)
	{
		if (!sendWithoutConsent && !DataCollectionSettings.IsConsentGivenForDataCollection && DataCollectionSettings.IsUserEUCitizen())
		{
			return;
		}
		List<Parameter> firebaseParameters = new List<Parameter>();
		foreach (KeyValuePair<string, object> parameter in parameters ?? new List<KeyValuePair<string, object>>())
		{
			object v = parameter.Value;
			if (v is int || v is long) firebaseParameters.Add(new Parameter(parameter.Key, Convert.ToInt64(v)));
			else if (v is float || v is double) firebaseParameters.Add(new Parameter(parameter.Key, Convert.ToDouble(v)));
			else firebaseParameters.Add(new Parameter(parameter.Key, v == null ? string.Empty : v.ToString()));
		}
		if (value != 0f)
		{
			firebaseParameters.Add(new Parameter("value", value));
		}
		FirebaseAnalytics.LogEvent(EventName, firebaseParameters.ToArray());
	}

	public static void AnalyticsErrorEvent(ErrorSeverity severity, string message)
	{
		Debug.LogError(message);
		GenericAnalyticsEvent("Error", new List<KeyValuePair<string, object>>
		{
			new KeyValuePair<string, object>("severity", severity.ToString()),
			new KeyValuePair<string, object>("message", message)
		}, 0f, true);
	}

	public static void PlayerChoseMissionRewardEvent(bool doubleReward, int normalReward, int doubledReward)
	{
		GenericAnalyticsEvent("MissionRewardChosen", new List<KeyValuePair<string, object>>
		{
			new KeyValuePair<string, object>("double_reward", doubleReward ? "true" : "false"),
			new KeyValuePair<string, object>("normal_reward", normalReward),
			new KeyValuePair<string, object>("double_reward_amount", doubledReward)
		});
	}

	public void IapItemBought(string sku, string iapType, int coinAmount, string receipt, string signature)
	{
		GenericAnalyticsEvent("IapBought", new List<KeyValuePair<string, object>>
		{
			new KeyValuePair<string, object>("sku", sku),
			new KeyValuePair<string, object>("type", iapType),
			new KeyValuePair<string, object>("coins", coinAmount),
			new KeyValuePair<string, object>("receipt", receipt ?? string.Empty)
		}, 0f, true);
		if (IapBought != null)
		{
			IapBought(sku, iapType, coinAmount);
		}
	}
}
