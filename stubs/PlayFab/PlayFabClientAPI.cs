// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels): no PlayFab server is reached, so every call
// ends in its error callback, as the SDK's calls do when the service cannot be reached.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public enum PlayFabErrorCode
	{
		Unknown,
		ServiceUnavailable,
		ReceiptAlreadyUsed
	}

	public class PlayFabError
	{
		public int HttpCode;
		public string HttpStatus;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails;
	}

	public static class PlayFabClientAPI
	{
		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Engine.Later(() => errorCallback?.Invoke(new PlayFabError
			{
				HttpCode = 503,
				HttpStatus = "ServiceUnavailable",
				Error = PlayFabErrorCode.ServiceUnavailable,
				ErrorMessage = "Cannot reach the PlayFab service"
			}));
		}
	}
}

namespace PlayFab.ClientModels
{
	public class ValidateGooglePlayPurchaseRequest
	{
		public string ReceiptJson;
		public string Signature;
	}

	public class ValidateGooglePlayPurchaseResult
	{
	}
}
