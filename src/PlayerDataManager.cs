/*
 * Keeps the player's progress in one PlayerDataObject and is the one place that loads, repairs,
 * saves and edits it. OnAwake loads a new-format binary file and, if an old-format file exists,
 * either adopts it or merges it in. Start then either builds fresh data, or lays out mission pools
 * and runs the save-version repairs, in that order because the repairs read the missions that pool
 * setup attaches. SaveGame writes the whole object back, but refuses before or during loading and
 * when completed-mission records drop below the count seen at load. The other methods change
 * currencies, owned cars, helmets and arenas, and raid boss and time attack state, reporting most
 * changes to analytics and to static change delegates.
 */
using UnityEngine;
using Utils;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Linq;
using System.Globalization;
using Utils;

/// <summary>
/// Singleton through SingletonBase. PlayerData is null until LoadGame reads or adopts a file, or
/// until Start creates empty data, so members that read it need a successful load or Start first.
/// </summary>
public class PlayerDataManager : SingletonBase<PlayerDataManager>
{
	/// <summary>
	/// Number of MissionSaves entries when LoadGame finished. SaveGame treats a lower live count as
	/// lost progress and skips writing. It is set only in LoadGame, so records added during a
	/// session never raise it.
	/// </summary>
	private int _completedMissionsInLastSaveFile;

    public readonly int starterCarCount = 5;
    public readonly int starterHelmetCount = 5;
    public readonly int starterLevelCount = 5;

    /// <summary>
    /// Set at the end of LoadGame even when no file existed. SaveGame does nothing until it is
    /// true, so any save attempted before LoadGame is dropped.
    /// </summary>
    bool _saveFileIsLoaded = false;
    /// <summary>
    /// True only while LoadGame runs; SaveGame refuses to write while it is set.
    /// </summary>
    bool _loadingSaveFileIsInProgress = false;
    /// <summary>
    /// Set when the old-format file was adopted as the whole player data; SetupMissionPools then
    /// clears finished missions in the first four stadium pools.
    /// </summary>
    bool _loadedOldSaveFile = false;
    /// <summary>
    /// Set by LoadGame when the old-format file exists; ApplySaveDataVersionFixes grants starter
    /// coins only when it is false.
    /// </summary>
    bool oldSaveFileAvailable = false;
    bool newSaveFileAvailable = false;

    /// <summary>
    /// The live save object. Every getter and setter here reads or mutates it in place, and only
    /// SaveGame persists it.
    /// </summary>
    public Serializer.PlayerDataObject PlayerData { get; private set; }

    /// <summary>
    /// True when Start found no loaded data and built a fresh object.
    /// </summary>
    public bool FirstRun { get; private set; }

    public int coinsAwardedFromMission = 0;

    public int lastClassicReward;

	/// <summary>
	/// Time attack types already refreshed from remote settings this session. Release builds
	/// refresh each type once; debug builds ignore this list.
	/// </summary>
	List<Utils.TimeAttackEvent> _loadedTimeAttackEvents = new List<Utils.TimeAttackEvent>();

    public bool wonClassic = false;

	/// <summary>
	/// Getter with side effects. Once remote settings are loaded, each read calls
	/// FetchRaidBossInfo, and the stored info is replaced when the remote event id differs. A
	/// method that reads this property twice therefore fetches twice.
	/// </summary>
	public RaidBossInfo RaidBossInfo
	{
		get
		{
			// Defaults if we don't have remote settings
			if (SingletonBase<RemoteSettingsManager>.instance == null || !SingletonBase<RemoteSettingsManager>.Instance.RemoteSettingsLoaded)
			{
				// Without remote settings the stored info is returned as is. It is created empty
				// only if missing, so callers never get null.
				if (PlayerData.RaidBossInfo == null)
				{
					// Should never really happen, should only get here in an unexpected situation
					PlayerData.RaidBossInfo = new RaidBossInfo();
				}

				return PlayerData.RaidBossInfo;
			}

			// No stored info, or a new remote event id, starts a fresh record. It is filled from
			// remote settings, stored, made available from the current server or device time, and
			// given the first stage's health when stage healths exist.
			if (PlayerData.RaidBossInfo == null || SingletonBase<RemoteSettingsManager>.Instance.RaidBossEventID != PlayerData.RaidBossInfo.eventID)
			{
				// Remote settings are ready, fetch boss info data
				RaidBossInfo raidBossInfo = new RaidBossInfo();
				SingletonBase<RemoteSettingsManager>.Instance.FetchRaidBossInfo(raidBossInfo);
				PlayerData.RaidBossInfo = raidBossInfo;

				raidBossInfo.bossAvailableTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();

				// With an empty stage health array, health keeps whatever value the new
				// RaidBossInfo was constructed with.
				if (raidBossInfo.RaidBossStageHealths.Length > 0)
				{
					raidBossInfo.health = raidBossInfo.RaidBossStageHealths[0];
				}
			}
			else
			{
				// Update to current remote settings
				SingletonBase<RemoteSettingsManager>.Instance.FetchRaidBossInfo(PlayerData.RaidBossInfo);
				return PlayerData.RaidBossInfo;
			}

			return PlayerData.RaidBossInfo;
		}
	}

	/// <summary>
	/// Loads in Awake so PlayerData is ready before this object's Start. The tutorialPhase
	/// preference is reset to 0 on every launch.
	/// </summary>
	protected override void OnAwake()
    {
        LoadGame();

        PlayerPrefs.SetInt("tutorialPhase", 0);
        PlayerPrefs.Save();

    }

    /// <summary>
    /// Fresh data gets pool setup only. Loaded data gets pool setup and then version fixes, because
    /// the fixes walk pool.missions, which SetupMissionPools fills. The raid boss analytics
    /// coroutine starts in both cases.
    /// </summary>
    private void Start()
    {

        if (PlayerData == null)
        {
            CreateEmptyPlayerData();
            FirstRun = true;
            SetupMissionPools();
        }
        else
        {
            FirstRun = false;
            SetupMissionPools();
            ApplySaveDataVersionFixes();

            // consentAsked moves from 0 to 1 once and is saved immediately.
            if (PlayerData.consentAsked == 0)
            {
                PlayerData.consentAsked = 1;
                SaveGame();
            }
        }

        StartCoroutine(HandleRaidBossAnalytics());
    }

    /// <summary>
    /// Replaces PlayerData with a new object. In a debug build with GameManager.debugVersion set,
    /// every car, helmet and arena unlockable by slot machine, achievement or IAP is opened;
    /// otherwise only the start sets from GlobalConstants are. The save version is stamped with the
    /// current bundle version, and the object is written at once. That write only goes through
    /// after LoadGame has set the loaded flag.
    /// </summary>
    public void CreateEmptyPlayerData()
    {
        PlayerData = new Serializer.PlayerDataObject();

        if (GameManager.Instance.debugVersion && Debug.isDebugBuild)
        {

            CarContentInfoScriptable[] carContentInfos = ResourceManagerMono.Instance.GetCarContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.Achievement, Utils.UnlockedBy.IAP });
            HelmetContentInfoScriptable[] helmetContentInfos = ResourceManagerMono.Instance.GetHelmetContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.Achievement, Utils.UnlockedBy.IAP });
            ArenaContentInfoScriptable[] arenaContentInfos = ResourceManagerMono.Instance.GetArenaContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.Achievement, Utils.UnlockedBy.IAP });

            for (int i = 0; i < carContentInfos.Length; i++)
            {
                PlayerData.openCarIds.Add(carContentInfos[i].ID);
            }

            for (int i = 0; i < helmetContentInfos.Length; i++)
            {
                PlayerData.openHelmetIds.Add(helmetContentInfos[i].ID);
            }

            for (int i = 0; i < arenaContentInfos.Length; i++)
            {
                PlayerData.openLevelIds.Add(arenaContentInfos[i].ID);
            }
        }
        else
        {
            PlayerData.openCarIds.UnionWith(Utils.GlobalConstants.startCars);
            PlayerData.openLevelIds.UnionWith(Utils.GlobalConstants.startArenas);
            PlayerData.openHelmetIds.UnionWith(Utils.GlobalConstants.startHelmets);
        }

        PlayerData.saveVersion = GameManager.CurrentBundleVersionWithoutBuildNumber();
        PlayerData.gameTheme = string.Empty;

        // Filled only while the start time is still DateTime.MinValue, so an existing value is
        // kept.
        if (PlayerData.startedPlayingTime == DateTime.MinValue)
        {
            PlayerData.startedPlayingTime = DateTime.Now;
        }

        SaveGame();
    }

    /// <summary>
    /// Repairs loaded data in place. It applies version-gated coin, key and reward corrections,
    /// rebuilds completed-mission records from each pool's finished ids, fills collections that
    /// older saves lack, and stamps the current version. It has no SaveGame call of its own.
    /// </summary>
    public void ApplySaveDataVersionFixes()
    {
        // if savefile version 0, give player 1000 coins
        if (SaveFileVersionIsOlderThan("1.18.3") && oldSaveFileAvailable == false)
        {
            // Coins are granted only when the save predates 1.18.3 by the full three-part compare
            // and no old-format file was found. A null saveVersion also counts as older here.
            PlayerData.AddCoins(1000, Utils.CoinSinkOrSource.InitialCoins);
            GameManager.Instance.PlayFlyingCoins(1000, false);
            Debug.Log("Only old unity save file, give 1000 coins");
        }

        // if legacy save version, clear packs
        if (VersionIsOlderThan(PlayerData.saveVersion, "1.19"))
        {
            // This is a major.minor check only: a 1.18.x save qualifies, 1.19.x does not. Every
            // pool loses its finished missions and keeps only its first mission unlocked.
            foreach (Serializer.MissionPool pool in PlayerData.missionPools)
            {
                pool.finishedMissionIds.Clear();
                pool.missionsUnlocked = 1;
            }
        }

        // used to give the player bikes and keys based on completed missions
        if (VersionIsOlderThan(PlayerData.saveVersion, "1.24"))
        {
            // Recomputes keys as the sum of Keys rewards over finished missions, minus the unlock
            // prices of opened pools. Example: finished missions worth 3 and 4 keys and one opened
            // pool costing 5 give 2, so a balance below 2 is raised to 2 and a higher one is kept.
            // Helmet, car and level rewards of finished missions are granted again through
            // GameManager.
            int lostKeys = 0;
            int totalKeys = 0;

            foreach (Serializer.MissionPool pool in PlayerData.missionPools)
            {
                if (pool.lockOpened)
                {
                    lostKeys += pool.unlockPrice;
                }

                // The nested scan matches each finished id against the pool's missions, so
                // SetupMissionPools must already have filled them.
                foreach (int missionId in pool.finishedMissionIds)
                {
                    foreach (RuntimeMission mission in pool.missions)
                    {
                        if (mission.Id == missionId)
                        {
                            foreach (Reward reward in mission.Rewards)
                            {
                                if (reward.type == Utils.RewardType.Keys)
                                {
                                    totalKeys += reward.value;
                                }
                                else if (reward.type == Utils.RewardType.Helmet)
                                {
                                    GameManager.Instance.AddItemToPlayersCollection(Utils.ItemType.Helmet, reward.value, true, true, true, "SaveVersionFix", string.Empty);
                                }
                                else if (reward.type == Utils.RewardType.Car)
                                {
                                    GameManager.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, reward.value, true, true, true, "SaveVersionFix", string.Empty);
                                }
                                else if (reward.type == Utils.RewardType.Level)
                                {
                                    GameManager.Instance.AddItemToPlayersCollection(Utils.ItemType.Level, reward.value, true, true, true, "SaveVersionFix", string.Empty);
                                }
                            }
                        }
                    }
                }
            }

            Debug.Log("Player has gained " + totalKeys + " keys, used " + lostKeys + " -> should have " + (totalKeys - lostKeys) + " keys. Has " + PlayerData.keys + " keys");
            if (PlayerData.keys < (totalKeys - lostKeys))
            {
                Debug.Log("Player does not have enough keys! Give 'em!");
                PlayerData.keys = totalKeys - lostKeys;
            }
        }

        // Older saves may lack MissionSaves; both the loop below and SaveGame need it to be
        // non-null.
        if (PlayerData.MissionSaves == null)
        {
            PlayerData.MissionSaves = new Utils.SerializableDictionary<int, Serializer.MissionDataObject>();
        }

        // Needed for challenges to work
        if (PlayerData.missionPools != null)
        {
            // For each finished mission id, a Completed record is added under the mission's
            // MissionID if none exists. Finished ids are compared by Id, while the dictionary is
            // keyed by MissionID.
            foreach (Serializer.MissionPool pool in PlayerData.missionPools)
            {
                foreach (int missionId in pool.finishedMissionIds)
                {
                    foreach (RuntimeMission mission in pool.missions)
                    {
                        RuntimeMission toCheck = mission;
                        bool needsAdd = false;
                        // When the normal mission doesn't qualify, including when its record
                        // already exists, the else branch applies the same test to its
                        // HardcoreVersion.
                        if (toCheck.Id == missionId && PlayerData.MissionSaves.ContainsKey(toCheck.MissionID) == false)
                        {
                            needsAdd = true;
                        }
                        else
                        {
                            if (toCheck.HardcoreVersion != null)
                            {
                                toCheck = toCheck.HardcoreVersion;

                                if (toCheck.Id == missionId && PlayerData.MissionSaves.ContainsKey(toCheck.MissionID) == false)
                                {
                                    needsAdd = true;
                                }
                            }
                        }

                        if (needsAdd)
                        {
                            Serializer.MissionDataObject missionData = new Serializer.MissionDataObject(toCheck.MissionID);
                            missionData.MissionCompletionState = Utils.MissionCompletionType.Completed;
                            PlayerData.MissionSaves.Add(toCheck.MissionID, missionData);
                        }
                    }
                }
            }
        }

        if (PlayerData.openLevelIds.Contains(999))
        {
            Debug.Log("Player has incorrect value in openLevelId. Removing it.");
            PlayerData.openLevelIds.Remove(999);
        }

        // update the save version if its old
        if (SaveFileVersionIsOlderThan(GameManager.CurrentBundleVersionWithoutBuildNumber()))
        {
        }

        // Stamped unconditionally, so the version-gated fixes above apply once to an old save,
        // provided the data is saved afterwards.
        PlayerData.saveVersion = GameManager.CurrentBundleVersionWithoutBuildNumber();

        // The remaining checks give older saves empty defaults for missing fields and clamp a
        // negative promotion count to 0. Each check changes nothing on data that already has the
        // field.
        if (PlayerData.pendingAchievementPopups == null)
        {
            PlayerData.pendingAchievementPopups = new System.Collections.ArrayList();
        }

        if (PlayerData.previousDailyChallenges == null)
        {
            PlayerData.previousDailyChallenges = new List<string>();
        }

        if (PlayerData.completedDailyChallenges == null)
        {
            PlayerData.completedDailyChallenges = new List<string>();
        }

        if (PlayerData.seenGuideItems == null)
        {
            PlayerData.seenGuideItems = new Utils.SerializableSet<string>();
        }

        if (PlayerData.completedDailyMissions == null)
        {
            PlayerData.completedDailyMissions = new Utils.SerializableSet<int>();
        }

        if (PlayerData.unlockedDailyMissions == null)
        {
            PlayerData.unlockedDailyMissions = new Utils.SerializableSet<int>();
        }

        if (PlayerData.seenPromotionItems == null)
        {
            PlayerData.seenPromotionItems = new Utils.SerializableDictionary<int, Utils.PromotionSeenData>();
        }

        if (PlayerData.gameTheme == null)
        {
            PlayerData.gameTheme = string.Empty;
        }

        if (PlayerData.seenPromotionItemsCount < 0)
        {
            PlayerData.seenPromotionItemsCount = 0;
        }

        if (PlayerData.CompletedChestMissions == null)
        {
            PlayerData.CompletedChestMissions = new Utils.SerializableSet<int>();
        }

        if (PlayerData.coinpackPopupSequence == null)
        {
            PlayerData.coinpackPopupSequence = new Serializer.PopupShowSequence();
        }

        if (PlayerData.unlockedEventMissions == null)
        {
            PlayerData.unlockedEventMissions = new Utils.SerializableSet<int>();
        }

        // Start cars are merged in on every run. Adding an id to GlobalConstants.startCars grants
        // it to existing players, while removing one takes nothing away.
        PlayerData.openCarIds.UnionWith(Utils.GlobalConstants.startCars);
    }

    /// <summary>
    /// Compares major and minor only and ignores any third part. A null test version counts as
    /// older; a null reference version counts as not older. Example: "1.18.3" against "1.19" gives
    /// 18 &lt; 19, so true; "1.19.5" against "1.19" is equal, so false. Each piece goes through
    /// int.Parse, so a non-numeric piece throws FormatException.
    /// </summary>
    public static bool VersionIsOlderThan(string testVersion, string olderThanVersion)
    {
        if (testVersion == null)
        {
            return true;
        }

        if (olderThanVersion == null)
        {
            return false;
        }

        string[] testPieces = testVersion.Split(new char[] { '.' });
        int testMajor = testPieces.Length > 0 ? int.Parse(testPieces[0]) : 0;
        int testMinor = testPieces.Length > 1 ? int.Parse(testPieces[1]) : 0;

        string[] olderPieces = olderThanVersion.Split(new char[] { '.' });
        int olderMajor = olderPieces.Length > 0 ? int.Parse(olderPieces[0]) : 0;
        int olderMinor = olderPieces.Length > 1 ? int.Parse(olderPieces[1]) : 0;

        if (testMajor < olderMajor)
        {
            return true;
        }
        if (testMajor == olderMajor && testMinor < olderMinor)
        {
            return true;
        }
        if (testMajor == olderMajor && testMinor == olderMinor)
        {
            return false;
        }


        return false;
    }

    /// <summary>
    /// Full three-part compare of the stored save version against the given one; a null stored
    /// version counts as older.
    /// </summary>
    public bool SaveFileVersionIsOlderThan(string testVersion)
    {
        if (PlayerData.saveVersion == null)
        {
            return true;
        }
        Debug.Log("PlayerData saveVersion " + PlayerData.saveVersion);
        int value = CompareVersion(PlayerData.saveVersion, testVersion);
        return (value < 0);
    }

    /// <summary>
    /// Returns -1, 0 or 1 by comparing major, minor and build in turn. Missing pieces count as 0, a
    /// fourth piece is ignored, and any piece starting with b becomes 0. Example: "1.24.b3" against
    /// "1.24.1" compares 1.24.0 with 1.24.1 and gives -1; "1.24" against "1.24.0" gives 0. Other
    /// non-numeric pieces make int.Parse throw.
    /// </summary>
    public int CompareVersion(string myVersion, string versionToCompare)
    {
        string[] myPieces = myVersion.Split(new char[] { '.' });

        for (int i = 0; i < myPieces.Length; i++)
        {
            if (myPieces[i].StartsWith("b"))
            {
                myPieces[i] = "0";
            }
        }

        int myMajor = myPieces.Length > 0 ? int.Parse(myPieces[0]) : 0;
        int myMinor = myPieces.Length > 1 ? int.Parse(myPieces[1]) : 0;
        int myBuild = myPieces.Length > 2 ? int.Parse(myPieces[2]) : 0;

        string[] testPieces = versionToCompare.Split(new char[] { '.' });

        for (int i = 0; i < testPieces.Length; i++)
        {
            if (testPieces[i].StartsWith("b"))
            {
                testPieces[i] = "0";
            }
        }

        int testMajor = testPieces.Length > 0 ? int.Parse(testPieces[0]) : 0;
        int testMinor = testPieces.Length > 1 ? int.Parse(testPieces[1]) : 0;
        int testBuild = testPieces.Length > 2 ? int.Parse(testPieces[2]) : 0;

        if (myMajor < testMajor)
        {
            return -1;
        }
        if (myMajor == testMajor && myMinor < testMinor)
        {
            return -1;
        }
        if (myMajor == testMajor && myMinor == testMinor && myBuild < testBuild)
        {
            return -1;
        }
        if (myMajor == testMajor && myMinor == testMinor && myBuild == testBuild)
        {
            return 0;
        }

        // Reached when this version is newer in the first part that differs.
        return 1;
    }

    /// <summary>
    /// Accepts one to three dot-separated integer pieces. Unlike CompareVersion it does not map
    /// b-prefixed pieces to 0, so such strings fail here, and so does an empty piece as in "1..2".
    /// </summary>
    public static bool IsVersionStringValid(string version)
    {
        string[] pieces = version.Split(new char[] { '.' });
        if (pieces.Length < 1 || pieces.Length > 3)
        {
            return false;
        }

        for (int i = 0; i < pieces.Length; i++)
        {
            try
            {
                int.Parse(pieces[i]);
            }
            catch (Exception)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Each check below, in this order, logs an analytics error and returns without writing:
    /// missing data, LoadGame not finished, load in progress, MissionSaves shrunk below the
    /// load-time count, MissionSaves null. Before writing, it adds the time since
    /// lastPlaySessionTimeUpdate to total play hours and resets that stamp; it then serializes the
    /// whole object over the file.
    /// </summary>
    public void SaveGame()
    {
		if(PlayerData == null)
		{
			AnalyticsController.AnalyticsErrorEvent(Utils.ErrorSeverity.Error, "Playerdata was null when trying to save");
			return;
		}

		if(_saveFileIsLoaded == false)
		{
			AnalyticsController.AnalyticsErrorEvent(Utils.ErrorSeverity.Error, "Game tried to save before old file was loaded");
			return;
		}

		if(_loadingSaveFileIsInProgress == true)
		{
			AnalyticsController.AnalyticsErrorEvent(Utils.ErrorSeverity.Error, "Game tried to save while loading savefile");
			return;
		}

		if(PlayerData.MissionSaves != null)
		{
			int currentCompleted = PlayerData.MissionSaves.Count;
			
			if(currentCompleted < _completedMissionsInLastSaveFile)
			{
				AnalyticsController.AnalyticsErrorEvent(Utils.ErrorSeverity.Error, "Mission progression has disappeared during gameplay session, saving is stopped");
				return;
			}
		}
		else
		{
			AnalyticsController.AnalyticsErrorEvent(Utils.ErrorSeverity.Error, "PlayerData.MissionSaves was null when trying to save, saving is stopped");
			return;
		}

        // not direct player data but still saved in save file
        var deltaTime = Time.time - GameManager.Instance.lastPlaySessionTimeUpdate;
        // Example: 900 seconds since the last stamp adds 0.25 hours. The stamp is reset before the
        // write, so the added time stays in memory even if the write fails.
        PlayerData.statistics.TotalPlayTimeHours += deltaTime / 3600.0f;
        GameManager.Instance.lastPlaySessionTimeUpdate = Time.time;

        // Only access and I/O exceptions are caught and logged; any other exception from
        // serialization propagates to the caller. FileMode.Create replaces the existing file's
        // contents.
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = new FileStream(Application.persistentDataPath + "/" + saveFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, 4096, true))
            {
                bf.Serialize(file, PlayerData);
                file.Close();
            }

            Debug.Log("Data saved at: " + Application.persistentDataPath + "/" + saveFileName);
        }
        catch (UnauthorizedAccessException ex)
        {
            Debug.LogError("Save error: " + ex.Message);
        }
        catch (IOException ex)
        {
            Debug.LogError("Save I/O error: " + ex.Message);
        }
    }

    /// <summary>
    /// Fills PlayerData from disk and sets the loaded flags that SaveGame checks. The new-format
    /// file is read first. An old-format file at a fixed device path is then either adopted whole,
    /// when nothing else loaded, or merged into the open car, level and helmet sets, and the result
    /// is saved. With no files PlayerData stays null and Start creates it. Finally the MissionSaves
    /// count is recorded as the baseline for SaveGame's shrink check.
    /// </summary>
    public void LoadGame()
    {
        _loadingSaveFileIsInProgress = true;

        string oldPath = "/data/data/com.pribevik.driveahead/files/Documents/appData";

        // check if old save file exists
        if (File.Exists(oldPath))
        {
            Debug.Log("Old save file exists at: " + oldPath);
            oldSaveFileAvailable = true;
        }
        else
        {
            Debug.Log("Old save file does not exists at: " + oldPath);
        }

        // check if new save file exists
        if (File.Exists(Application.persistentDataPath + "/" + saveFileName))
        {
            Debug.Log("Unity-version save file exists at: " + Application.persistentDataPath + "/" + saveFileName);
            newSaveFileAvailable = true;

            // backup1 is written only when it is absent, so it keeps the first file seen and is
            // never refreshed. A failed copy is logged and loading continues.
            if (File.Exists(Application.persistentDataPath + "/backup1") == false)
            {
                try
                {
                    File.Copy(Application.persistentDataPath + "/" + saveFileName, Application.persistentDataPath + "/backup1");
                }
                catch (Exception)
                {
                    Debug.LogError("Save file backup failed");
                }

            }

            // Reads with AheadBinaryFormatter, while SaveGame writes with BinaryFormatter. A
            // failed read is logged and leaves PlayerData at its previous value, which is null at
            // launch. Start then builds fresh data, and its SaveGame writes over this file.
            Utils.Binary.AheadBinaryFormatter bf = new Utils.Binary.AheadBinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/" + saveFileName, FileMode.Open);

            // save file exists at new format, deserialize it to PlayerDataObject class
            try
            {
                PlayerData = (Serializer.PlayerDataObject)bf.Deserialize(file);
            }
            catch (Exception ex)
            {
                Debug.LogError("Save file load failed: " + ex.Message);
            }
            file.Close();
            _loadingSaveFileIsInProgress = false;
            _saveFileIsLoaded = true;
        }

        if (oldSaveFileAvailable == true)
        {
            Debug.Log("Load old save file at: " + oldPath);

            // Nothing here removes the old file, so this branch runs on every launch while the
            // file exists. Repeating the unions below adds nothing new.
            Serializer.PlayerDataObject oldPlayerData = new Serializer.PlayerDataDeserializer().DeserializeBytes(File.ReadAllBytes(oldPath));

            if (oldPlayerData.openCarIds.Contains(0))
            {
                oldPlayerData.openCarIds.Remove(0);
            }
            if (oldPlayerData.openLevelIds.Contains(0))
            {
                oldPlayerData.openLevelIds.Remove(0);
            }
            if (oldPlayerData.openHelmetIds.Contains(0))
            {
                oldPlayerData.openHelmetIds.Remove(0);
            }

            // Adopting the old data sets _loadedOldSaveFile, which later makes SetupMissionPools
            // clear finished missions. Merging keeps the new-format data and only adds owned items
            // to it.
            if (PlayerData == null)
            {
                PlayerData = oldPlayerData;
                _loadedOldSaveFile = true;
            }
            else
            {
                PlayerData.openCarIds.UnionWith(oldPlayerData.openCarIds);
                PlayerData.openLevelIds.UnionWith(oldPlayerData.openLevelIds);
                PlayerData.openHelmetIds.UnionWith(oldPlayerData.openHelmetIds);
            }

            _loadingSaveFileIsInProgress = false;
            _saveFileIsLoaded = true;

            // Writes the adopted or merged data in the new format.
            // _completedMissionsInLastSaveFile has not been updated yet, so the shrink check still
            // uses its earlier value.
            SaveGame();
        }

        if (oldSaveFileAvailable == false && newSaveFileAvailable == false)
        {
            Debug.Log("No save file found at: " + Application.persistentDataPath + "/");
        }

		// Baseline for SaveGame's shrink check. It is 0 when there is no data or no MissionSaves,
		// and since a count below 0 is impossible the check then never blocks a save this session.
		if (PlayerData != null && PlayerData.MissionSaves != null)
		{
			_completedMissionsInLastSaveFile = PlayerData.MissionSaves.Count;
		}
		else
		{
			_completedMissionsInLastSaveFile = 0;
		}
		_loadingSaveFileIsInProgress = false;
		
		_saveFileIsLoaded = true;
    }

    public int GetBoltsCount()
    {
        return PlayerData.bolts;
    }

    public int GetCoinsCount()
    {
        return PlayerData.coins;
    }

    public void ReportDuplicateItem()
    {
    }

    /// <summary>
    /// All change delegates are static, so they are shared by every instance. Here BoltsChanged
    /// receives the signed delta, while BattleBadgesChanged receives the new total.
    /// </summary>
    public delegate void CurrencyAmountChangedEvent(int amount);

    public static CurrencyAmountChangedEvent CoinsChanged;

    public static CurrencyAmountChangedEvent TicketsChanged;

    public static CurrencyAmountChangedEvent BattleBadgesChanged;

    public static CurrencyAmountChangedEvent HotTicketsChanged;

    public static CurrencyAmountChangedEvent HotBoltsChanged;

    public static CurrencyAmountChangedEvent BoltsChanged;

    public static CurrencyAmountChangedEvent KeysChanged;

    /// <summary>
    /// File name under Application.persistentDataPath, used by both SaveGame and LoadGame.
    /// </summary>
    public const string saveFileName = "gamedatau";



    #region bolts management

    /// <summary>
    /// Hot bolt changes are passed to PlayerDataObject, while regular bolts are changed and
    /// reported by this class.
    /// </summary>
    public void AddHotBolts(int amount, string source = "", string productId = "")
    {
        PlayerData.AddHotBolts(amount, source, productId);
    }

    public void SubstractHotBolts(int amount, string itemName = "", Rarity itemRarity = Rarity.None, string itemType = "")
    {
        PlayerData.SubstractHotBolts(amount, itemName, itemRarity, itemType);
    }

    /// <summary>
    /// Adds without a range check, raises BoltsChanged with the amount, notifies GameManager and
    /// logs a reward event; it does not save. Every call reports reward_source as duplicate_item,
    /// with the caller's text in reward_source_specification.
    /// </summary>
    public void AddBolts(int amount, string sourceSpecification = "", string productId ="")
    {
        PlayerData.bolts += amount;

        if (BoltsChanged != null)
        {
            BoltsChanged(amount);
        }
        GameManager.Instance.NotifyPlayerDataChange();

        var data = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("type", "Bolts"),
            new KeyValuePair<string, object>("name", "Bolts"),
            new KeyValuePair<string, object>("amount", amount),
            new KeyValuePair<string, object>("reward_source", "duplicate_item"),
            new KeyValuePair<string, object>("reward_source_specification", sourceSpecification),
            new KeyValuePair<string, object>("reward_source_product_id", productId),
            new KeyValuePair<string, object>("was_duplicate", "false"),
            new KeyValuePair<string, object>("rarity", string.Empty),
            new KeyValuePair<string, object>("unlock_percentage", string.Empty),
        };
        AnalyticsController.GenericAnalyticsEvent("reward", data);
    }

    /// <summary>
    /// Subtracts without checking the balance; the purchase methods call PlayerHasEnoughBolts
    /// first. BoltsChanged receives the negated amount. The virtual_payment event records xp by
    /// rarity: Common 2, Rare 3, Legendary and Achievement 4, anything else 0. It does not save.
    /// </summary>
    public void SubstractBolts(int amount, string itemName ="", Rarity itemRarity = Rarity.None, string itemType = "" )
    {
        PlayerData.bolts -= amount;

        if (BoltsChanged != null)
        {
            BoltsChanged(-amount);
        }
        GameManager.Instance.NotifyPlayerDataChange();

        int xp = 0;

        if (itemRarity == Rarity.Common)
        {
            xp = 2;
        }
        else if(itemRarity == Rarity.Rare)
        {
            xp = 3;
        }
        else if (itemRarity == Rarity.Legendary)
        {
            xp = 4;
        }
        else if (itemRarity == Rarity.Achievement)
        {
            xp = 4;
        }
        else if (itemRarity == Rarity.None)
        {
            xp = 0;
        }
        else if (itemRarity == Rarity.Boss)
        {
            xp = 0;
        }
        else if (itemRarity == Rarity.IAP)
        {
            xp = 0;
        }

        var data = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("xp_gained", xp.ToString()),
            new KeyValuePair<string, object>("special_event_item", string.Empty),
            new KeyValuePair<string, object>("amount_spent", amount),
            new KeyValuePair<string, object>("type_currency", "Bolts"),
            new KeyValuePair<string, object>("item_name", itemName),
            new KeyValuePair<string, object>("item_rarity", itemRarity.ToString()),
            new KeyValuePair<string, object>("item_type", itemType),
        };
        AnalyticsController.GenericAnalyticsEvent("virtual_payment", data);
    }

    /// <summary>
    /// Reads the balance through PlayerDataObject.GetHotBolts rather than a field; a price equal to
    /// the balance is affordable.
    /// </summary>
    public bool PlayerHasEnoughHotBolts(int price)
    {
        var hotbolts = PlayerData.GetHotBolts();
        return hotbolts >= price;
    }

    /// <summary>
    /// A price equal to the balance is affordable, and a zero or negative price always passes.
    /// </summary>
    public bool PlayerHasEnoughBolts(int price)
    {
        return PlayerData.bolts >= price;
    }

    public bool PlayerHasEnoughCoins(int price)
    {
        return PlayerData.coins >= price;
    }

    #endregion bolts management

    #region content items

    /// <summary>
    /// The three wrappers fix the item type and return whether the purchase went through.
    /// </summary>
    public bool PurchaseCarWithBolts(int id)
    {
        return PurchaseContentItemWithBolts(Utils.ItemType.Car, id);
    }

    public bool PurchaseArenaWithBolts(int id)
    {
        return PurchaseContentItemWithBolts(Utils.ItemType.Level, id);
    }

    public bool PurchaseHelmetWithBolts(int id)
    {
        return PurchaseContentItemWithBolts(Utils.ItemType.Helmet, id);
    }

    /// <summary>
    /// The price comes from the item's ContentInfoScriptable, the same source
    /// PurchaseContentItemWithBolts charges from.
    /// </summary>
    public bool PlayerHasEnoughBoltsForContentItem(Utils.ItemType itemType, int id)
    {
        ContentInfoScriptable contentInfo = ResourceManagerMono.Instance.GetContentInfoForItem(itemType, id);
        return PlayerHasEnoughBolts(contentInfo.GetBoltPrice());
    }

    public bool PlayerHasEnoughHotBoltsForContentItem(Utils.ItemType itemType, int id)
    {
        ContentInfoScriptable contentInfo = ResourceManagerMono.Instance.GetContentInfoForItem(itemType, id);
        return PlayerHasEnoughHotBolts(contentInfo.GetHotBoltPrice());
    }

    /// <summary>
    /// With enough bolts it subtracts the price, adds the item under the type stored in its content
    /// info (a step that also saves), notifies again and returns true; otherwise nothing changes
    /// and it returns false. An item the player already owns is still charged and then handled as a
    /// duplicate, which pays bolts back according to its rarity.
    /// </summary>
    public bool PurchaseContentItemWithBolts(Utils.ItemType itemType, int id)
    {
        ContentInfoScriptable contentInfo = ResourceManagerMono.Instance.GetContentInfoForItem(itemType, id);
        int price = contentInfo.GetBoltPrice();

        if (PlayerHasEnoughBolts(price))
        {
            SubstractBolts(price, contentInfo.NameKey, contentInfo.Rarity, contentInfo.ItemType.ToString());
            AddContentItemToPlayer(contentInfo.ItemType, id, "purchaseWithBolts");
            GameManager.Instance.NotifyPlayerDataChange();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same flow as PurchaseContentItemWithBolts, using the hot bolt price, check and subtraction.
    /// </summary>
    public bool PurchaseContentItemWithHotBolts(Utils.ItemType itemType, int id)
    {
        ContentInfoScriptable contentInfo = ResourceManagerMono.Instance.GetContentInfoForItem(itemType, id);
        int price = contentInfo.GetHotBoltPrice();

        if (PlayerHasEnoughHotBolts(price))
        {
            SubstractHotBolts(price, contentInfo.NameKey, contentInfo.Rarity, contentInfo.ItemType.ToString());
            AddContentItemToPlayer(contentInfo.ItemType, id, "purchaseWithHotBolts");
            GameManager.Instance.NotifyPlayerDataChange();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Routes to the car, helmet or arena adder with notification on, then saves. Other item types
    /// add nothing but still save. Arena adds save twice, because AddArenaToPlayer saves as well.
    /// </summary>
    private void AddContentItemToPlayer(Utils.ItemType contentItemType, int id, string source = "")
    {
        Debug.LogWarning("AddContentItemToPlayer");
        switch (contentItemType)
        {
            case Utils.ItemType.Car:
                AddCarToPlayer(id, source, string.Empty, true);
                break;
            case Utils.ItemType.Helmet:
                AddHelmetToPlayer(id, source, string.Empty, true);
                break;
            case Utils.ItemType.Level:
                AddArenaToPlayer(id, source, string.Empty, true);
                break;
        }

        SaveGame();
    }

    #endregion content items

    #region cars

    /// <summary>
    /// Item types other than car, helmet and level log an error and count as not owned.
    /// </summary>
    public bool PlayerHasContentItem(Utils.ItemType contentItemType, int id)
    {
        switch (contentItemType)
        {
            case Utils.ItemType.Car:
                return PlayerHasCar(id);

            case Utils.ItemType.Helmet:
                return PlayerHasHelmet(id);

            case Utils.ItemType.Level:
                return PlayerHasArena(id);

            default:
                Debug.LogError("ERROR! content item type " + contentItemType + " not defined, returning false");
                return false;
        }
    }

    public int GetPlayersCarCount()
    {
        return PlayerData.openCarIds.Count;
    }

    /// <summary>
    /// Returns player's content item count. Filters are applied for rarities and itemtypes.
    /// </summary>
    public int GetPlayersContentItemCount(Utils.ItemType itemType, params Rarity[] rarityFilters)
    {
        // Each owned id is looked up and counted once per matching filter. With no filters the
        // result is 0, and a rarity listed twice counts its items twice. Example: owned cars of
        // rarities Common, Rare and Rare, with filters Rare and Legendary, give 2.
        int[] itemIntList = null;
        int count = 0;

        // Get player's content item count of item type.
        switch (itemType)
        {
            case Utils.ItemType.Car:
                itemIntList = new int[PlayerData.openCarIds.Count];
                PlayerData.openCarIds.CopyTo(itemIntList);
                break;
            case Utils.ItemType.Helmet:
                itemIntList = new int[PlayerData.openHelmetIds.Count];
                PlayerData.openHelmetIds.CopyTo(itemIntList);
                break;
            case Utils.ItemType.Level:
                itemIntList = new int[PlayerData.openLevelIds.Count];
                PlayerData.openLevelIds.CopyTo(itemIntList);
                break;
            default:
                Debug.LogError("ERROR! Couldn't get player's content item count for content item type " + itemType.ToString());
                return 0;
        }

        for (int i = 0; i < itemIntList.Length; i++)
        {
            int itemId = itemIntList[i];
            ContentInfoScriptable contentInfo = ResourceManagerMono.Instance.GetContentInfoForItem(itemType, itemId);
            for (int rarityIndex = 0; rarityIndex < rarityFilters.Length; rarityIndex++)
            {
                if (contentInfo.Rarity == rarityFilters[rarityIndex])
                {
                    count++;
                }
            }
        }

        return count;
    }

    public int GetPlayersCarCount(params Rarity[] filters)
    {
        return GetPlayersContentItemCount(Utils.ItemType.Car, filters);
    }

    public int GetPlayersHelmetCount(params Rarity[] filters)
    {
        return GetPlayersContentItemCount(Utils.ItemType.Helmet, filters);
    }

    public int GetPlayersArenaCount(params Rarity[] filters)
    {
        return GetPlayersContentItemCount(Utils.ItemType.Level, filters);
    }

    /// <summary>
    /// Link this method to car unlocking, IAP, achievemnt etc that support different types of unlock
    /// </summary>
    public void AddCarToPlayer(int id, string source = "", string productId = "", bool notifuPlayerDataChange = true)
    {
        // An owned car isn't added again; instead the player gets the rarity's duplicate bolt
        // reward and a duplicate reward event is logged. A new car is added, reported, and may
        // unlock arenas whose required cars are now all owned. This method saves only through such
        // an arena unlock.
        if (PlayerData.openCarIds.Contains(id))
        {
            CarContentInfoScriptable carContentInfo = ResourceManagerMono.Instance.GetCarContentInfo(id);
            int duplicateReward = RewardValues.GetDuplicateBoltReward(carContentInfo.Rarity);
            PlayerReceivedCar(id, true, source, productId);
            AddBolts(duplicateReward, carContentInfo.NameKey);
        }
        else
        {
            PlayerData.openCarIds.Add(id);
            // Reported after adding, so the unlock percentage in the event already includes this
            // car.
            PlayerReceivedCar(id, false, source, productId);
            CheckIfArenasCanBeOpened();
        }

        if (notifuPlayerDataChange)
        {
            GameManager.Instance.NotifyPlayerDataChange();
        }
    }

    /// <summary>
    /// Unlocks every unowned arena that lists required cars and whose required cars are all owned,
    /// queueing a bought-item dialog for each. Null entries in the list are skipped, so a list
    /// holding only nulls unlocks its arena; a null or empty list never does.
    /// </summary>
    public void CheckIfArenasCanBeOpened()
    {
        // check if the user has all the cars for an arena
        var arenas = SingletonBase<ResourceManagerMono>.Instance.ArenaContentInfoArray;
        foreach (ArenaContentInfoScriptable arena in arenas)
        {
            if (arena.IsOwned)
            {
                continue;
            }

            if (arena._requiredOwnedItemsToUnlock == null || arena._requiredOwnedItemsToUnlock.Length == 0)
            {
                continue;
            }

            bool hasRequiredCars = true;
            foreach (CarContentInfoScriptable requiredCar in arena._requiredOwnedItemsToUnlock)
            {
                if (requiredCar != null && !requiredCar.IsOwned)
                {
                    hasRequiredCars = false;
                    break;
                }
            }

            if (hasRequiredCars)
            {
                // AddArenaToPlayer notifies and saves once for each arena unlocked here.
                AddArenaToPlayer(arena.ID);

                BoughtItemDialog window = DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog) as BoughtItemDialog;

                Debug.Log("Unlocking arena " + arena.name);

                // The dialog title is the localized new_x string formatted with arena.
                string dialogText = LocalizationManager.Instance.GetFormattedString("new_x", new string[] { "arena" });
                window.SetUp(dialogText, arena, arena.Thumb, 0, true, false);
                DADialogManager.Instance.QueueDialogue(window);
            }
        }
    }

    /// <summary>
    /// Reward event for a car. was_duplicate is the bool's ToString, True or False, whereas
    /// AddBolts sends the literal false.
    /// </summary>
    private void PlayerReceivedCar(int id, bool duplicate, string source = "", string productId = "")
    {
        string itemName = ResourceManagerMono.Instance.GetCarContentInfo(id).NameKey;

        var data = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("type", "Car"),
            new KeyValuePair<string, object>("name", itemName),
            new KeyValuePair<string, object>("amount", "1"),
            new KeyValuePair<string, object>("reward_source", source),
            new KeyValuePair<string, object>("reward_source_product_id", productId),
            new KeyValuePair<string, object>("was_duplicate", duplicate.ToString()),
            new KeyValuePair<string, object>("rarity", ResourceManagerMono.Instance.GetCarContentInfo(id).Rarity.ToString()),
            new KeyValuePair<string, object>("unlock_percentage", GetUnlockPercentageOfItemType(Utils.ItemType.Car).ToString()),
        };
        AnalyticsController.GenericAnalyticsEvent("reward", data);
    }

    public bool PlayerHasCar(int id)
    {
        return PlayerData.openCarIds.Contains(id);
    }

    /// <summary>
    /// Percentage of owned items out of the count of items unlockable by slot machine, IAP or
    /// achievement. Example: 3 of 12 cars gives 25. Owned ids outside those unlock types still
    /// count in the numerator. Types other than car, level and helmet give 0, because the count
    /// stays 0 over 1.
    /// </summary>
    public float GetUnlockPercentageOfItemType(Utils.ItemType itemType)
    {
        int openContent = 0;
        int maxContent = 1;
        float percentage = 0;

        if (itemType == Utils.ItemType.Car)
        {
            openContent = PlayerData.openCarIds.Count;
            maxContent = ResourceManagerMono.Instance.GetCarContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement }).Length;
        }
        else if (itemType == Utils.ItemType.Level)
        {
            openContent = PlayerData.openLevelIds.Count;
            maxContent = ResourceManagerMono.Instance.GetArenaContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement }).Length;
        }
        else if (itemType == Utils.ItemType.Helmet)
        {
            openContent = PlayerData.openHelmetIds.Count;
            maxContent = ResourceManagerMono.Instance.GetHelmetContentInfos(new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement }).Length;
        }

        percentage = ((float)openContent / (float)maxContent) * 100f;

        return percentage;
    }

    #endregion cars

    #region arenas

    /// <summary>
    /// Same duplicate handling as AddCarToPlayer, but using arena rarities and without an arena
    /// unlock check. It ends every call with SaveGame.
    /// </summary>
    public void AddArenaToPlayer(int id, string source = "", string productId = "", bool notifuPlayerDataChange = true)
    {
        if (PlayerData.openLevelIds.Contains(id))
        {
            ArenaContentInfoScriptable arenaContentInfo = ResourceManagerMono.Instance.GetArenaContentInfo(id);
            int duplicateReward = RewardValues.GetDuplicateBoltReward(arenaContentInfo.Rarity);
            PlayerReceivedArena(id, true, source, productId);
            AddBolts(duplicateReward, arenaContentInfo.NameKey);
        }
        else
        {
            PlayerData.openLevelIds.Add(id);
            PlayerReceivedArena(id, false, source, productId);
        }

        if (notifuPlayerDataChange)
        {
            GameManager.Instance.NotifyPlayerDataChange();
        }

        SaveGame();
    }

    private void PlayerReceivedArena(int id, bool duplicate, string source = "", string productId = "")
    {
        string itemName = ResourceManagerMono.Instance.GetArenaContentInfo(id).NameKey;

        var data = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("type", "Arena"),
            new KeyValuePair<string, object>("name", itemName),
            new KeyValuePair<string, object>("amount", "1"),
            new KeyValuePair<string, object>("reward_source", source),
            new KeyValuePair<string, object>("reward_source_product_id", productId),
            new KeyValuePair<string, object>("was_duplicate", duplicate.ToString()),
            new KeyValuePair<string, object>("rarity", ResourceManagerMono.Instance.GetArenaContentInfo(id).Rarity.ToString()),
            new KeyValuePair<string, object>("unlock_percentage", GetUnlockPercentageOfItemType(Utils.ItemType.Level).ToString()),
        };
        AnalyticsController.GenericAnalyticsEvent("reward", data);
    }

    public bool PlayerHasArena(int id)
    {
        return PlayerData.openLevelIds.Contains(id);
    }

    #endregion arenas

    #region helmets

    /// <summary>
    /// Same as AddCarToPlayer but for helmets, with no arena check and no save;
    /// AddContentItemToPlayer saves after calling it.
    /// </summary>
    public void AddHelmetToPlayer(int id, string source = "", string productId = "", bool notifuPlayerDataChange = true)
    {
        if (PlayerData.openHelmetIds.Contains(id))
        {
            HelmetContentInfoScriptable helmetContentInfo = ResourceManagerMono.Instance.GetHelmetContentInfo(id);
            int duplicateReward = RewardValues.GetDuplicateBoltReward(helmetContentInfo.Rarity);
            PlayerReceivedHelmet(id, true, source, productId);
            AddBolts(duplicateReward, helmetContentInfo.NameKey);
        }
        else
        {
            PlayerData.openHelmetIds.Add(id);
            PlayerReceivedHelmet(id, false, source, productId);
        }

        if (notifuPlayerDataChange)
        {
            GameManager.Instance.NotifyPlayerDataChange();
        }
    }

    private void PlayerReceivedHelmet(int id, bool duplicate, string source = "", string productId = "")
    {
        string itemName = ResourceManagerMono.Instance.GetHelmetContentInfo(id).NameKey;

        var data = new List<KeyValuePair<string, object>>()
        {
            new KeyValuePair<string, object>("type", "Helmet"),
            new KeyValuePair<string, object>("name", itemName),
            new KeyValuePair<string, object>("amount", "1"),
            new KeyValuePair<string, object>("reward_source", source),
            new KeyValuePair<string, object>("reward_source_product_id", productId),
            new KeyValuePair<string, object>("was_duplicate", duplicate.ToString()),
            new KeyValuePair<string, object>("rarity", ResourceManagerMono.Instance.GetHelmetContentInfo(id).Rarity.ToString()),
            new KeyValuePair<string, object>("unlock_percentage", GetUnlockPercentageOfItemType(Utils.ItemType.Helmet).ToString()),
        };
        AnalyticsController.GenericAnalyticsEvent("reward", data);
    }

    public bool PlayerHasHelmet(int id)
    {
        return PlayerData.openHelmetIds.Contains(id);
    }

    #endregion helmets

    #region levels

    public int GetPlayersArenaCount()
    {
        return PlayerData.openLevelIds.Count;
    }

    public int GetPlayersHelmetCount()
    {
        return PlayerData.openHelmetIds.Count;
    }

    /// <summary>
    /// Rebuilds the runtime side of the eight stadium pools on each launch. For each type it finds
    /// or creates the pool in PlayerData.missionPools, resets its missions list, clamps its unlock
    /// counters to at least 1 and overwrites its settings. It then attaches the stadium missions,
    /// drops pools left without a name key, and completes stadium achievements for opened pools.
    /// ApplySaveDataVersionFixes depends on the missions attached here.
    /// </summary>
    public void SetupMissionPools()
    {
        Debug.Log("Setup mission pools");

        Serializer.MissionPoolType[] poolTypes = new Serializer.MissionPoolType[]{
            Serializer.MissionPoolType.ClassicStadium,
            Serializer.MissionPoolType.AliensStadium,
            Serializer.MissionPoolType.MotordromeStadium,
            Serializer.MissionPoolType.HalloweenStadium,
            Serializer.MissionPoolType.ChristmasStadium,
            Serializer.MissionPoolType.DinosaursStadium,
            Serializer.MissionPoolType.RobotsStadium,
            Serializer.MissionPoolType.SummerStadium
        };

        Dictionary<Serializer.MissionPoolType, Serializer.MissionPool> models = new Dictionary<Serializer.MissionPoolType, Serializer.MissionPool>();

        // Older saves may lack the list; newly created pools are appended to it.
        if (PlayerData.missionPools == null)
        {
            PlayerData.missionPools = new System.Collections.ArrayList();
        }

        foreach (var type in poolTypes)
        {
            Serializer.MissionPool pool = null;

            foreach (Serializer.MissionPool item in PlayerData.missionPools)
            {
                if (item.id == type)
                {
                    pool = item;
                    break;
                }
            }

            if (pool == null)
            {
                // The lambda passed to PoolWithAction sets the pool id to the current type.
                pool = Serializer.MissionPool.PoolWithAction((Serializer.MissionPool p) =>
                {
                    p.id = type;
                });
                Debug.Log("Created mission pool");
                PlayerData.missionPools.Add(pool);
            }

            // Missions are not kept from the save: the list is recreated here and refilled below
            // from the stadium manager.
            pool.missions = new List<RuntimeMission>();

            if (pool.missionsUnlocked < 1)
            {
                pool.missionsUnlocked = 1;
            }

            if (pool.hardcoreMissionsUnlocked < 1)
            {
                pool.hardcoreMissionsUnlocked = 1;
            }

            // models maps each listed type to its pool for the mission fill further down.
            models[type] = pool;

            if (pool.finishedMissionIds == null)
            {
                pool.finishedMissionIds = new Utils.SerializableSet<int>();
            }

            // Names, prefabs, music, open limits and prices are reassigned on every run, so
            // changes here reach existing saves. Only the classic pool is forced open; the others
            // keep their stored or newly created lock state.
            if (pool.id == Serializer.MissionPoolType.ClassicStadium)
            {
                pool.nameKey = "the_originals";
                pool.cardName = "Classic";
                Debug.Log(pool.nameKey);
                pool.lockOpened = true;
                pool.locked = false;
                pool.limitToOpen = 0;
                pool.unlockPrice = 0;

                // When the old-format file was adopted, finished missions are cleared in this pool
                // and the next three; the later pools have no such step.
                if (_loadedOldSaveFile)
                {
                    pool.finishedMissionIds.Clear();
                }

                pool.scrollViewItemPrefabName = "Menus/PoolClassic";
                pool.menuBackgroundLevelID = 1;
            }
            else if (pool.id == Serializer.MissionPoolType.AliensStadium)
            {
                pool.nameKey = "aliens_vs_army";
                pool.cardName = "Aliens";
                Debug.Log(pool.nameKey);
                pool.limitToOpen = 5;
                pool.unlockPrice = 5;

                if (_loadedOldSaveFile)
                {
                    pool.finishedMissionIds.Clear();
                }

                pool.scrollViewItemPrefabName = "Menus/PoolAliens";
                pool.menuBackgroundLevelID = 41;
            }
            else if (pool.id == Serializer.MissionPoolType.MotordromeStadium)
            {
                pool.nameKey = "motordrome";
                pool.cardName = "Motordrome";
                Debug.Log(pool.nameKey);
                pool.limitToOpen = 30;
                pool.unlockPrice = 20;

                if (_loadedOldSaveFile)
                {
                    pool.finishedMissionIds.Clear();
                }

                pool.scrollViewItemPrefabName = "Menus/PoolMotordrome";
                pool.menuBackgroundLevelID = 52;
            }
            else if (pool.id == Serializer.MissionPoolType.HalloweenStadium)
            {
                pool.nameKey = "halloween";
                pool.cardName = "Halloween";
                pool.musicFile = "inordered";
                Debug.Log(pool.nameKey);
                pool.limitToOpen = 0;
                pool.unlockPrice = 10;

                if (_loadedOldSaveFile)
                {
                    pool.finishedMissionIds.Clear();
                }

                pool.scrollViewItemPrefabName = "Menus/PoolHalloween";
                pool.menuBackgroundLevelID = 54;
            }
            else if (pool.id == Serializer.MissionPoolType.ChristmasStadium)
            {
                pool.nameKey = "winter";
                pool.cardName = "Christmas";
                pool.musicFile = "spinich";
                Debug.Log(pool.nameKey);
                pool.limitToOpen = 30;
                pool.unlockPrice = 20;
                pool.scrollViewItemPrefabName = "Menus/PoolChristmas";
                pool.menuBackgroundLevelID = 61;
            }
            else if (pool.id == Serializer.MissionPoolType.DinosaursStadium)
            {
                pool.nameKey = "dinosaurs";
                pool.cardName = "Dinosaurs";
                pool.musicFile = "rage";
                Debug.Log(pool.nameKey);
                pool.limitToOpen = 30;
                pool.unlockPrice = 5;
                pool.scrollViewItemPrefabName = "Menus/PoolDinosaurs";
                pool.menuBackgroundLevelID = 77;
            }
            else if (pool.id == Serializer.MissionPoolType.RobotsStadium)
            {
                pool.nameKey = "robots";
                pool.cardName = "Robots";
                pool.musicFile = "robots_theme";
                pool.limitToOpen = 35;
                pool.unlockPrice = 20;
                pool.scrollViewItemPrefabName = "Menus/PoolRobots";
                pool.menuBackgroundLevelID = 98;
            }
            else if (pool.id == Serializer.MissionPoolType.SummerStadium)
            {
                pool.nameKey = "summer_islands";
                pool.cardName = "Summer";
                Debug.Log(pool.nameKey);
                pool.musicFile = "dubustar";
                pool.limitToOpen = 0;
                pool.unlockPrice = 5;
                pool.scrollViewItemPrefabName = "Menus/PoolSummer";
                pool.menuBackgroundLevelID = 137;
            }
        }

        foreach (Serializer.MissionPoolType type in models.Keys)
        {
            Serializer.MissionPool pool = models[type];
            RuntimeMission[] missions = MissionManager.Instance.StadiumManager.GetStadiumMissions(type);
            for (int i = 0; i < missions.Length; i++)
            {
                RuntimeMission mission = missions[i];
                pool.missions.Add(mission);
            }
        }

        // Loops backward so RemoveAt doesn't skip an element. Every listed type received a name
        // key above, so this only removes pools of other types whose stored name key is null.
        for (int i = PlayerData.missionPools.Count - 1; i >= 0; i--)
        {
            Serializer.MissionPool pool = (Serializer.MissionPool)PlayerData.missionPools[i];

            if (pool.nameKey == null)
            {
                PlayerData.missionPools.RemoveAt(i);
            }
        }

        // The achievement is completed for each opened pool, using its id as an int, on every
        // launch.
        foreach (Serializer.MissionPool pool in PlayerData.missionPools)
        {
            if (pool.lockOpened)
            {
                //order by id, bigger id in higher stadium 
                GameManager.Instance.AchievementManager.CompleteAchievementType(AchievementManager.AchievementType.UnlockStadium, (int)pool.id);
            }
        }
    }

    #endregion levels

    public Serializer.SaleIAP GetSaleIapObject()
    {
        return PlayerData.saleIAP;
    }

    public Serializer.DailyReward GetDailyRewardObject()
    {
        return PlayerData.dailyReward;
    }

	#region Tournament Boss related Methods

	/// <summary>
	/// Stores the array reference and saves; GetBossCars returns it only when it holds exactly four
	/// entries.
	/// </summary>
	public void SetBossCars(int[] cars)
    {
        PlayerData.selectedBossCars = cars;
        SaveGame();
    }

    public void SetTimeAttackCars(int[] cars)
    {
        PlayerData.selectedTimeAttackCars = cars;
        SaveGame();
    }

    /// <summary>
    /// Falls back to a fixed four-car set when nothing valid is stored.
    /// </summary>
    public int[] GetBossCars()
    {
        if( PlayerData.selectedBossCars != null && PlayerData.selectedBossCars.Length == 4)
        {
            return PlayerData.selectedBossCars;
        }
        return new int[] { 7,8,9,11 }; 
    }

    /// <summary>
    /// Only a single-car selection is accepted; otherwise it returns a one-element array holding 0.
    /// </summary>
    public int[] GetTimeAttackCars()
    {
        if (PlayerData.selectedTimeAttackCars != null && PlayerData.selectedTimeAttackCars.Length == 1)
        {
            return PlayerData.selectedTimeAttackCars;
        }
        return new int[] { 0 };
    }

	/// <summary>
	/// Reading RaidBossInfo may first refresh or replace it from remote settings before the reset
	/// is saved.
	/// </summary>
	public void RaidBossDefeated()
	{
		RaidBossInfo.ResetBossStatus();
		SaveGame();
	}

	/// <summary>
	/// Both lines go through the RaidBossInfo getter, so remote settings are fetched twice before
	/// saving.
	/// </summary>
	public void SetRaidBossUnavailable()
	{
		RaidBossInfo.available = false;
		RaidBossInfo.IncreaseBossAvailableTime();
		SaveGame();
	}

    /// <summary>
    /// Runs once per launch from Start. It polls every 2 real-time seconds until remote settings
    /// load and stops if this event's summary was already sent. It then polls every 2 seconds until
    /// server time is known, and sends RaidBossEventFinished only if that time is past the raid end
    /// date. analyticsSent is set but not saved here, so it persists with the next SaveGame.
    /// </summary>
    IEnumerator HandleRaidBossAnalytics()
    {
		while (!RemoteSettingsManager.Instance.RemoteSettingsLoaded)
		{
			// Wait until settings are loaded
			// Doesn't really work if new event is entered and game stays open through event change
			yield return new WaitForSecondsRealtime(2.0f);
		}

		RaidBossInfo bossInfo = RaidBossInfo;

		if (bossInfo.analyticsSent)
		{
			yield break;
		}

		DateTime timeNow = DateTime.MinValue;

        // MinValue means server time is still unknown; the first check comes after a wait.
        while (timeNow == DateTime.MinValue)
        {
            yield return new WaitForSecondsRealtime(2.0f);
            timeNow = GameManager.Instance.TimeManager.GetServerTime();
        }

		if (timeNow > RemoteSettingsManager.Instance.RaidBossEndDate)
		{
			// Any completion reports the full stage count instead of the current stage. Example:
			// completionCount 1 and StageCount 5 report 5, whatever the stage field holds.
			int stage = bossInfo.stage;
			if (bossInfo.completionCount > 0)
			{
				stage = bossInfo.StageCount;
			}

			var data = new List<KeyValuePair<string, object>>()
			{
				new KeyValuePair<string, object>("Event_id", bossInfo.eventID),
				new KeyValuePair<string, object>("Attained_stage", stage),
				new KeyValuePair<string, object>("Completion_count", bossInfo.completionCount),
				new KeyValuePair<string, object>("Tickets_left", PlayerData.eventCurrency),
				new KeyValuePair<string, object>("Tickets_used", bossInfo.ticketsUsed),
			};
			AnalyticsController.GenericAnalyticsEvent("RaidBossEventFinished", data);
			bossInfo.analyticsSent = true;
		}
    }

	#endregion

	#region Tutorial related Methods

	/// <summary>
	/// Tutorial state lives in PlayerPrefs, not in PlayerData, so it isn't part of the save file.
	/// </summary>
	public bool IsTutorialCompleted()
    {
        return PlayerPrefs.GetInt("tutorialCompleted", 0) == 1;
    }

    public TutorialSteps.Steps GetCurrentTutorialStep()
    {
        return (TutorialSteps.Steps)PlayerPrefs.GetInt("tutorialStep", 0);
    }

    #endregion

    /// <summary>
    /// True when the stored win date differs from today's server or device date; only calendar
    /// dates are compared. A missing or unparsable value becomes DateTime.MinValue, which never
    /// matches today. Example: a win stored at 23:50 and a check at 00:10 the next day have
    /// different dates, so the result is true.
    /// </summary>
    public bool CanBeFirstClassicWinOfDay()
    {
        DateTime currentDateTime = GameManager.Instance.GetServerOrDeviceTime();

        DateTime dateTimeOfLastWin;
        DateTime defaultDateTime = DateTime.MinValue;
        string key = "firstClassicWinOfDayDate";
        string storedDate = PlayerPrefs.GetString(key, string.Empty);
        // The value is written with DateTime.ToString and read with TryParse, and both use the
        // current culture.
        if (!DateTime.TryParse(storedDate, out dateTimeOfLastWin))
        {
            dateTimeOfLastWin = defaultDateTime;
        }

        if( currentDateTime.Date != dateTimeOfLastWin.Date)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Writes only when no win is recorded for today, so the first win's time is kept for the rest
    /// of the day.
    /// </summary>
    public void SetFirstClassicWinDate()
    {
        if( CanBeFirstClassicWinOfDay() == false)
        {
            return;
        }

        PlayerPrefs.SetString("firstClassicWinOfDayDate", GameManager.Instance.GetServerOrDeviceTime().ToString());
        PlayerPrefs.Save();
    }

    #region Event Related methods

    /// <summary>
    /// The next ad time is now plus one minute in debug builds, or plus the remote
    /// EventCalendarHoursBetweenAds otherwise, and it is saved at once.
    /// </summary>
    public void IncreaseEventAdAvailableTime()
    {
        DateTime time = GameManager.Instance.GetServerOrDeviceTime();

        if (Debug.isDebugBuild)
        {
            time = time.AddMinutes(1);
        }
        else
        {
            time = time.AddHours(RemoteSettingsManager.Instance.EventCalendarHoursBetweenAds);
        }

        PlayerData.eventTicketAdAvailableTime = time;
        PlayerDataManager.Instance.SaveGame();
    }

    public DateTime GetEventAdAvailableTime()
    {
        return PlayerData.eventTicketAdAvailableTime;
    }

    /// <summary>
    /// Midnight on day 1 of the month after the current server or device time; from the last month
    /// of the year, AddMonths carries into the next year.
    /// </summary>
    public void MoveInitialTicketAvailableTimeToNextMonth()
    {
        DateTime currentServerTime = GameManager.Instance.GetServerOrDeviceTime();
        DateTime nextMonth = currentServerTime.AddMonths(1);
        DateTime firstDayOfNextMonth = new DateTime(nextMonth.Year, nextMonth.Month, 1, 0, 0, 0);

        PlayerData.eventInitialTicketsAvailableTime = firstDayOfNextMonth;
        PlayerDataManager.Instance.SaveGame();
    }

    public DateTime GetEventInitialTicketsAvailableTime()
    {
        return PlayerData.eventInitialTicketsAvailableTime;
    }

    /// <summary>
    /// Clamped at 0 after adding, so a large negative amount empties the balance rather than going
    /// below zero. BattleBadgesChanged receives the new total, unlike BoltsChanged, which receives
    /// the delta.
    /// </summary>
    public void AddBattleBadges(int amount)
    {
        PlayerData.battleBadges += amount;
        PlayerData.battleBadges = Math.Max(0, PlayerData.battleBadges);
        SaveGame();

        if(BattleBadgesChanged != null)
        {
            BattleBadgesChanged(PlayerData.battleBadges);
        }
    }

    #endregion

    // TimeAttack

    public DateTime GetEventTimeAttackAdAvailableTime(Utils.TimeAttackEvent type)
    {
        // Refreshes the event info from remote settings before reading the ad time.
        return GetUpdatedTimeAttackInfo(type).AdAvailable;
    }

    /// <summary>
    /// Sets the next ad time from this type's remote minutes. Types other than Default and Special
    /// change nothing but still save.
    /// </summary>
    public void IncreaseTimeAttackAdAvailableTime(Utils.TimeAttackEvent type)
    {
        DateTime time = GameManager.Instance.GetServerOrDeviceTime();
        time = time.AddMinutes(RemoteSettingsManager.Instance.GetTimeAttack(type).TimeAttackMinutesBetweenAds);

        if (type == Utils.TimeAttackEvent.Default)
        {
            PlayerData.TimeAttackInfo.AdAvailable = time;
        }
        else if (type == Utils.TimeAttackEvent.Special)
        {
            PlayerData.SpecialTimeAttackInfo.AdAvailable = time;
        }
        PlayerDataManager.Instance.SaveGame();
    }

    public Utils.TimeAttackTheme GetTimeAttackTheme(Utils.TimeAttackEvent type)
    {
        // Should never be null, at least set default values if remote server not responding
        string themeName = RemoteSettingsManager.instance.GetTimeAttack(type).TimeAttackTheme;

        // Matched case-insensitively; unknown names fall back to Default.
        switch (themeName.ToLower())
        {
            case "default":
                return Utils.TimeAttackTheme.Default;
            case "obdelia":
                return Utils.TimeAttackTheme.ObdeLia;
            default:
                return Utils.TimeAttackTheme.Default;
        }
    }

    public TimeAttackReward[] GetTimeAttackRewards(Utils.TimeAttackEvent type)
    {
        // Should never be null, at least set default values if remote server not responding
        string rewardString = RemoteSettingsManager.instance.GetTimeAttack(type).TimeAttackRewards;

        // The format is score,type,amount entries separated by semicolons. Example:
        // "100,coins,50;250,car,7" gives a 100-score reward of 50 coins and a 250-score car reward
        // with value 7. Segments with a non-numeric score, an unknown type or a non-numeric amount
        // are skipped. The array has one slot per segment, so each skipped segment leaves a slot
        // at its default value at the end.
        string[] splitRewards = rewardString.Split(new char[] {';'});

        TimeAttackReward[] timeAttackRewards = new TimeAttackReward[splitRewards.Length];
        int resultIndex = 0;

        foreach (string splitReward in splitRewards)
        {
            TimeAttackReward reward = new TimeAttackReward();

            string[] splitReqScoreTypeAndAmount = splitReward.Split(new char[] { ',' });

            int requiredScore = 0;

            if (Int32.TryParse(splitReqScoreTypeAndAmount[0], out requiredScore))
            {
                reward.requiredScore = requiredScore;
            }
            else
            {
                continue;
            }

            // Type names are lower-cased before matching, so Coins and COINS both match; continue
            // inside the switch moves on to the next segment.
            switch (splitReqScoreTypeAndAmount[1].ToLower())
            {
                case "coins":
                    reward.rewardType = Utils.TimeAttackRewardType.Coins;
                    break;
                case "bolts":
                    reward.rewardType = Utils.TimeAttackRewardType.Bolts;
                    break;
                case "tickets":
                    reward.rewardType = Utils.TimeAttackRewardType.Tickets;
                    break;
                case "car":
                    reward.rewardType = Utils.TimeAttackRewardType.Car;
                    break;
                case "arena":
                    reward.rewardType = Utils.TimeAttackRewardType.Arena;
                    break;
                case "helmet":
                    reward.rewardType = Utils.TimeAttackRewardType.Helmet;
                    break;
                case "hottickets":
                    reward.rewardType = Utils.TimeAttackRewardType.HotTickets;
                    break;
                case "hotbolts":
                    reward.rewardType = Utils.TimeAttackRewardType.HotBolts;
                    break;
                default:
                    continue;
            }

            int rewardAmount = 0;

            if (Int32.TryParse(splitReqScoreTypeAndAmount[2], out rewardAmount))
            {
                reward.value = rewardAmount;
            }
            else
            {
                continue;
            }

            timeAttackRewards[resultIndex] = reward;
            resultIndex++;
        }

        return timeAttackRewards;
    }

    /// <summary>
    /// Score and phase changes neither save nor refresh remote info; a later SaveGame stores them.
    /// </summary>
    public void AddTimeAttackScore(int value, Utils.TimeAttackEvent type)
    {
        PlayerData.GetTimeAttackInfo(type).score += value;
    }

    public void SetCurrentTimeAttackPhase(int value, Utils.TimeAttackEvent type)
    {
        PlayerData.GetTimeAttackInfo(type).currentPhase = value;
    }

    /// <summary>
    /// The value must be strictly greater than the best score; a tie is not a record.
    /// </summary>
    public bool IsBetterThanRecord(int value, Utils.TimeAttackEvent type)
    {
        return PlayerData.GetTimeAttackInfo(type).bestScore < value;
    }

    /// <summary>
    /// Refreshes first, so a new event resets the score info before the best score is compared. The
    /// method itself doesn't save; only the refresh may.
    /// </summary>
    public void UpdateTimeAttackRecord(int value, Utils.TimeAttackEvent type)
    {
        UpdateTimeAttackInfoFromRemote(type);
        if (PlayerData.GetTimeAttackInfo(type).bestScore < value)
        {
            PlayerData.GetTimeAttackInfo(type).bestScore = value;
        }
    }

    /// <summary>
    /// Records the threshold as claimed after the refresh; the method itself doesn't save, only the
    /// refresh may.
    /// </summary>
    public void ClaimTimeAttackRewardStep(int scoreThreshold, Utils.TimeAttackEvent type)
    {
        UpdateTimeAttackInfoFromRemote(type);
        PlayerData.GetTimeAttackInfo(type).rewardStepsReached.Add(scoreThreshold);
    }

    public bool TimeAttackRewardStepReachedBefore(int value, Utils.TimeAttackEvent type)
    {
        UpdateTimeAttackInfoFromRemote(type);
        return PlayerData.GetTimeAttackInfo(type).rewardStepsReached.Contains(value);
    }

    public TimeAttackInfo GetUpdatedTimeAttackInfo(Utils.TimeAttackEvent type)
    {
        UpdateTimeAttackInfoFromRemote(type);
        return PlayerData.GetTimeAttackInfo(type);
    }

    /// <summary>
    /// Points the stored Default or Special info at the event running now, or else at the soonest
    /// upcoming one in the remote list, resetting score and time attack cars when the event
    /// changes. Release builds do this once per type per session; debug builds do it on every call
    /// and use GameManager.today as the current time. Without internet or loaded remote settings it
    /// returns without marking the type, so the next call retries.
    /// </summary>
    private void UpdateTimeAttackInfoFromRemote(Utils.TimeAttackEvent type)
    {
        if (_loadedTimeAttackEvents.Contains(type) && Debug.isDebugBuild == false)
        {
            // Server data only needed to be fetched once on game open
            return;
        }

        if ((!GameManager.Instance.HasInternetConnection()) || RemoteSettingsManager.instance == null || !RemoteSettingsManager.Instance.RemoteSettingsLoaded)
        {
            Debug.Log("TimeAttackInfo cannot be loaded");
            return;
        }
        string rewardString = string.Empty;

        // For a type other than Default or Special this stays a detached object and the event
        // string stays empty. No stored info changes, but the type is still marked as loaded.
        TimeAttackInfo defaultInfo = new TimeAttackInfo();

        if (type == Utils.TimeAttackEvent.Default)
        {
            if (PlayerData.TimeAttackInfo == null)
            {
                PlayerData.TimeAttackInfo = new TimeAttackInfo();
            }

            defaultInfo = PlayerData.TimeAttackInfo;
            rewardString = RemoteSettingsManager.Instance.DefaultTimeAttack.TimeAttackEvents;
        }

        if (type == Utils.TimeAttackEvent.Special)
        {
            if (PlayerData.SpecialTimeAttackInfo == null)
            {
                PlayerData.SpecialTimeAttackInfo = new TimeAttackInfo();
            }

            defaultInfo = PlayerData.SpecialTimeAttackInfo;
            rewardString = RemoteSettingsManager.Instance.SpecialTimeAttack.TimeAttackEvents;
        }

        // Each entry is eventID,missionID,start,end, with both times in yyyy/MM/dd HH:mm parsed in
        // the invariant culture. Entries with fewer than four fields or any unparsable part are
        // skipped, and extra fields are ignored.
        string[] events = rewardString.Split(new char[] { ';' });

        List<TimeAttackInfo> infos = new List<TimeAttackInfo>();

        foreach (string eventData in events)
        {
            TimeAttackInfo info = new TimeAttackInfo();

            string[] splitEventData = eventData.Split(new char[] { ',' });

            int eventID;
            int missionID;
            if (splitEventData.Length < 4 || !Int32.TryParse(splitEventData[0], out eventID) || !Int32.TryParse(splitEventData[1], out missionID))
            {
                continue;
            }
            info.eventID = eventID;
            info.missionID = missionID;

            DateTime startDate;
            if (DateTime.TryParseExact(splitEventData[2], "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out startDate))
            {
                info.startTime = startDate;
            }
            else
            {
                continue;
            }

            DateTime endDate;
            if (DateTime.TryParseExact(splitEventData[3], "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out endDate))
            {
                info.endTime = endDate;
            }
            else
            {
                continue;
            }
            infos.Add(info);
        }

        // Parsed times are compared against this value directly, with no time zone conversion.
        DateTime serverTime = Debug.isDebugBuild ? GameManager.Instance.today : GameManager.Instance.GetServerOrDeviceTime();

        // The first listed event with start < now < end wins, with both bounds exclusive. A
        // different event id, or a stored event marked inactive, resets the score first, so an
        // upcoming event stored earlier is reset when it goes live.
        foreach (TimeAttackInfo info in infos)
        {
            if (info.startTime < serverTime && info.endTime > serverTime)
            {
                if (info.eventID != defaultInfo.eventID || !defaultInfo.EventIsActive)
                {
                    ResetTimeAttack(type);
                }

                defaultInfo.missionID = info.missionID;
                defaultInfo.eventID = info.eventID;
                defaultInfo.startTime = info.startTime;
                defaultInfo.endTime = info.endTime;
                defaultInfo.EventIsActive = true;
                defaultInfo.FutureEventsSet = true;
                SaveGame();
                _loadedTimeAttackEvents.Add(type);
                return;
            }
        }

        // With no running event, the entry with the earliest future start is chosen.
        DateTime nextEventStartTime = DateTime.MaxValue;
        TimeAttackInfo nextEvent = new TimeAttackInfo();
        bool foundNextEvent = false;

        foreach (TimeAttackInfo info in infos)
        {
            if (info.startTime > serverTime && info.startTime < nextEventStartTime)
            {
                nextEvent = info;
                nextEventStartTime = info.startTime;
                foundNextEvent = true;
            }
        }

        if (foundNextEvent)
        {
            // A stored upcoming event has EventIsActive false, so this reset and rewrite happen on
            // every refresh until it starts. If the same event is stored as active, control falls
            // to the block below, which marks it inactive.
            if (nextEvent.eventID != defaultInfo.eventID || !defaultInfo.EventIsActive)
            {
                ResetTimeAttack(type);

                defaultInfo.missionID = nextEvent.missionID;
                defaultInfo.eventID = nextEvent.eventID;
                defaultInfo.startTime = nextEvent.startTime;
                defaultInfo.endTime = nextEvent.endTime;
                defaultInfo.EventIsActive = false;
                defaultInfo.FutureEventsSet = true;
                SaveGame();
                _loadedTimeAttackEvents.Add(type);
                return;
            }
        }

        // No running or upcoming event: both flags are cleared, while the ids, times and scores
        // are kept.
        defaultInfo.EventIsActive = false;
        defaultInfo.FutureEventsSet = false;
        SaveGame();
        _loadedTimeAttackEvents.Add(type);
        return;
    }

    /// <summary>
    /// Resets the score of the chosen info and the time attack car selection; SetTimeAttackCars
    /// saves.
    /// </summary>
    private void ResetTimeAttack(Utils.TimeAttackEvent type)
    {
        if (type == Utils.TimeAttackEvent.Default)
        {
            PlayerData.TimeAttackInfo.ResetScore();
        }
        else if (type == Utils.TimeAttackEvent.Special)
        {
            PlayerData.SpecialTimeAttackInfo.ResetScore();
        }

        SingletonBase<PlayerDataManager>.Instance.SetTimeAttackCars(new int[1] { 0 });
    }

}
