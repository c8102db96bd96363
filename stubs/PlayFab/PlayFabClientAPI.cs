// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels): no PlayFab server is reached, so every call
// (login, characters, title data, cloud script, receipt validation) ends on a later frame in its error callback, as
// the SDK's calls do when the service cannot be reached.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	/// <summary>
	/// These members are numbered 0 to 2, while the SDK's enum has many more members with other
	/// numbers, so casts to or from int differ.
	/// </summary>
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
		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Unreachable(errorCallback);
		}

		/// <summary>
		/// The calls after login fail here through errorCallback even when no login happened,
		/// whereas the SDK's methods throw at once for a client that is not logged in.
		/// </summary>
		public static void GetAllUsersCharacters(ListUsersCharactersRequest request, Action<ListUsersCharactersResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Unreachable(errorCallback);
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Unreachable(errorCallback);
		}

		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Unreachable(errorCallback);
		}

		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Unreachable(errorCallback);
		}

		static void Unreachable(Action<PlayFabError> errorCallback)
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
	public class LoginWithCustomIDRequest
	{
		public string CustomId;
		public bool? CreateAccount;
	}

	public class LoginResult
	{
	}

	public class ListUsersCharactersRequest
	{
	}

	public class CharacterResult
	{
		public string CharacterId;
		public string CharacterName;
	}

	public class ListUsersCharactersResult
	{
		public List<CharacterResult> Characters;
	}

	public class GetTitleDataRequest
	{
		public List<string> Keys;
	}

	public class GetTitleDataResult
	{
		public Dictionary<string, string> Data;
	}

	public class ExecuteCloudScriptRequest
	{
		public string FunctionName;
		public object FunctionParameter;
	}

	public class ExecuteCloudScriptResult
	{
	}

	public class ValidateGooglePlayPurchaseRequest
	{
		public string ReceiptJson;
		public string Signature;
	}

	public class ValidateGooglePlayPurchaseResult
	{
	}
}
