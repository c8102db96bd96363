/*
 * The game's link to the PlayFab backend, owned by GameManager. Initialize logs the device in
 * (creating its account on first use); after a successful login it finds the player's car, helmet
 * and level characters, which hold the items the player owns, reads the title data of YouTube
 * videos and raises PlayfabInitialized. Without a login nothing is synced and purchases cannot
 * be validated. Items won are given to a character by the backend's giveItemsToCharacter script,
 * and the theme query applies the game theme the title data names.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class PlayfabManager
{
	public static event Action PlayfabInitialized;

	public bool Initialized { get; private set; }
	public bool LoginSuccesful { get; private set; }
	public string CarCharacterID { get; private set; }
	public string HelmetCharacterID { get; private set; }
	public string LevelCharacterID { get; private set; }
	public Dictionary<string, string> youtubeContent = new Dictionary<string, string>();

	public void Initialize()
	{
		PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true }, login =>
		{
			LoginSuccesful = true;
			PlayFabClientAPI.GetAllUsersCharacters(new ListUsersCharactersRequest(), characters =>
			{
				foreach (CharacterResult character in characters.Characters)
				{
					if (character.CharacterName == "Cars") CarCharacterID = character.CharacterId;
					else if (character.CharacterName == "Helmets") HelmetCharacterID = character.CharacterId;
					else if (character.CharacterName == "Levels") LevelCharacterID = character.CharacterId;
				}
				PlayFabClientAPI.GetTitleData(new GetTitleDataRequest { Keys = new List<string> { "YoutubeVideos" } }, titleData =>
				{
					string videos;
					if (titleData.Data != null && titleData.Data.TryGetValue("YoutubeVideos", out videos))
					{
						foreach (string entry in videos.Split(';'))
						{
							string[] pair = entry.Split('=');
							if (pair.Length == 2) youtubeContent[pair[0]] = pair[1];
						}
					}
					Initialized = true;
					if (PlayfabInitialized != null) PlayfabInitialized();
				}, OnError);
			}, OnError);
		}, OnError);
	}

	public void TryGiveItemsToCharacter(string catalogName, string characterID, int[] itemIDs, string itemTagPrefix)
	{
		if (!LoginSuccesful || string.IsNullOrEmpty(characterID))
		{
			return;
		}
		string[] items = Array.ConvertAll(itemIDs, id => itemTagPrefix + id);
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
		{
			FunctionName = "giveItemsToCharacter",
			FunctionParameter = new Dictionary<string, object> { { "catalog", catalogName }, { "characterId", characterID }, { "items", items } }
		}, result => { }, OnError);
	}

	public void StartGameThemeQuery()
	{
		PlayFabClientAPI.GetTitleData(new GetTitleDataRequest { Keys = new List<string> { "GameTheme" } }, titleData =>
		{
			string theme;
			if (titleData.Data != null && titleData.Data.TryGetValue("GameTheme", out theme))
			{
				SingletonBase<GameManager>.Instance.ThemeManager.SetTheme(theme);
			}
		}, OnError);
	}

	void OnError(PlayFabError error)
	{
		Debug.Log("PlayFab: " + error.ErrorMessage);
	}
}
