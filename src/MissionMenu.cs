/*
 * Mission screen that decides whether the normal/hardcore switch is shown, flips the mission cards
 * between the two sets with a per-frame rotation, and starts the chosen mission. WillEnterMenu
 * sets the button states from the ring's current mode and may schedule an automatic switch to
 * hardcore. The show methods start the flip; Update turns the cards to 90°, swaps the ring's
 * mission set at that edge-on point, then turns them back to 0°. PlaySelectedMission records
 * analytics, configures the match and loads the game scene.
 */
using System.Collections.Generic;

using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using Utils;
using Serializer;
using static StaticDataObjects;
using Object = UnityEngine.Object;

public class MissionMenu : MenuScreenBase
{

    public Text titleText;
    public Text coinText;
    public Text keyText;

    public Button normalModeButton;
    public Button hardcoreModeButton;

    public Transform scrollViewMissions;

    private bool rotatingRight;
    private bool rotatingLeft;
    /// <summary>
    /// Degrees added or removed per frame. At 9, a half flip from 0° to 90° takes 10 frames, so the
    /// flip's speed depends on the frame rate.
    /// </summary>
    private float rotationSpeed = 9f;
    private float lastAngle;
    /// <summary>
    /// Mode applied to the ring when the flip reaches 90°; it also decides which button is
    /// re-enabled when the flip ends.
    /// </summary>
    private bool hardcoreActive;

    #region MonoBehaviour functions

    public override void WillEnterMenu()
    {
        base.WillEnterMenu();

        var missionPool = GameManager.Instance.CurrentMissionPool;
        var isStadiumMode = false;

        // Only these pools show the normal/hardcore buttons; isStadiumMode also gates the
        // automatic hardcore switch below.
        if (missionPool.id == MissionPoolType.Tutorial ||
            missionPool.id == MissionPoolType.HalloweenStadium ||
            missionPool.id == MissionPoolType.DinosaursStadium ||
            missionPool.id == MissionPoolType.ChristmasStadium ||
            missionPool.id == MissionPoolType.RobotsStadium ||
            missionPool.id == MissionPoolType.MotordromeStadium ||
            missionPool.id == MissionPoolType.AliensStadium ||
            missionPool.id == MissionPoolType.SummerStadium
            )
        {
            normalModeButton.gameObject.SetActive(true);
            hardcoreModeButton.gameObject.SetActive(true);
            isStadiumMode = true;
        }
        else
        {
            normalModeButton.gameObject.SetActive(false);
            hardcoreModeButton.gameObject.SetActive(false);
        }

        var ring = FindObjectOfType<MissionRingView>();

        // The button for the mode already showing is disabled, so only the other mode can be
        // picked.
        if (ring.hardcoreMissionsOn)
        {
            hardcoreModeButton.interactable = false;
            normalModeButton.interactable = true;
        }
        else
        {
            hardcoreModeButton.interactable = true;
            normalModeButton.interactable = false;
        }

        ring.MoveToLastOpenMission();

        var missionsCompleted = true;
        var missions = MissionManager.Instance.StadiumManager.GetStadiumMissions(missionPool.id);
        for (int i = 0; i < missions.Length; i++)
        {
            if (!MissionManager.Instance.IsMissionCompleted(missions[i].MissionID))
            {
                missionsCompleted = false;
                break;
            }
        }

        // The automatic switch to hardcore requires all stadium missions done, the pool's
        // hardcoreMissionsUnlocked at 1 or less, normal mode showing, a current mission that is
        // complete, and a stadium pool. It fires 2 seconds later.
        if (missionsCompleted && missionPool.hardcoreMissionsUnlocked <= 1 && !ring.hardcoreMissionsOn && MissionManager.Instance.Mission != null && MissionManager.Instance.IsCurrentlyComplete() && isStadiumMode)
        {
            StartCoroutine(ShowHCMissionsAfterSeconds(2));
        }
    }

    /// <summary>
    /// Coroutines stop when their object is deactivated, so leaving the screen before the delay
    /// ends cancels the switch.
    /// </summary>
    IEnumerator ShowHCMissionsAfterSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        showHardcoreMissions();
    }
    public override void DidEnterMenu()
    {
        base.DidEnterMenu();
    }

    public override void Show()
    {
        base.Show();
        // The key count is refreshed on every Show.
        keyText.text = PlayerDataManager.Instance.PlayerData.keys.ToString();
    }

    public void IAPOnClick()
    {
        MenuHandlerScript.TransitionToNextScreen(Menus.IAPShop);
    }

    public void showHardcoreMissions()
    {
        var pool = GameManager.Instance.CurrentMissionPool;
        var missionsCompleted = true;
        var missions = MissionManager.Instance.StadiumManager.GetStadiumMissions(pool.id);
        for (int i = 0; i < missions.Length; i++)
        {
            if (!MissionManager.Instance.IsMissionCompleted(missions[i].MissionID))
            {
                missionsCompleted = false;
                break;
            }
        }
        
        // ALL_MISSIONS_OPEN skips the completion check; otherwise an incomplete pool gets an info
        // popup and no flip.
        if (MissionRingView.ALL_MISSIONS_OPEN || missionsCompleted )
        {
            rotatingRight = true;
            // Both mode buttons stay non-interactable during the flip, so a second flip cannot
            // start midway; the opposite button is re-enabled when the flip ends.
            hardcoreModeButton.interactable = false;
            hardcoreActive = true;
        }
        else
        {
            ShowHardcoreInfoPopUp();
        }
    }

    public void showNormalMissions()
    {
        rotatingRight = true;
        normalModeButton.interactable = false;
        hardcoreActive = false;
    }

    protected override void Update()
    {
        base.Update();

        if (rotatingRight)
        {
            // Each child turns by rotationSpeed per frame. The first child to reach 90° is clamped
            // there and ends the right phase. At that edge-on point the ring's mode is set and its
            // cards are refreshed, so the content swap is hidden.
            foreach (Transform child in scrollViewMissions)
            {
                child.localEulerAngles = new Vector3(child.localEulerAngles.x, child.localEulerAngles.y + rotationSpeed, child.localEulerAngles.z);
                if (child.localEulerAngles.y >= 90f)
                {
                    child.localEulerAngles = new Vector3(child.localEulerAngles.x, 90f, child.localEulerAngles.z);
                    rotatingRight = false;
                    rotatingLeft = true;
                    var ring = FindObjectOfType<MissionRingView>();
                    ring.hardcoreMissionsOn = hardcoreActive;
                    ring.RefreshCardsWithoutMovingToBeginning();
                }
            }
        }

        if (rotatingLeft)
        {
            foreach (Transform child in scrollViewMissions)
            {
                // The previous angle is kept to detect wrap-around. localEulerAngles reads back in
                // the 0–360 range, so the step after reaching 0° (ten steps down from 90°) reads
                // about 351°. That is greater than the previous angle, which triggers the snap to
                // exactly 0°.
                lastAngle = child.localEulerAngles.y;

                child.localEulerAngles = new Vector3(child.localEulerAngles.x, child.localEulerAngles.y - rotationSpeed, child.localEulerAngles.z);
                if (lastAngle < child.localEulerAngles.y)
                {
                    child.localEulerAngles = new Vector3(child.localEulerAngles.x, 0f, child.localEulerAngles.z);
                    rotatingLeft = false;
                    // With hardcore now showing, the normal button becomes usable again, and vice
                    // versa.
                    if (hardcoreActive)
                    {
                        normalModeButton.interactable = true;
                    }
                    else
                    {
                        hardcoreModeButton.interactable = true;
                    }
                }
            }
        }
    }

    public void PlaySelectedMission()
    {
        // Do not load when the mission is not unlocked (E.g. selecting a mission by keyboard)
        if (MissionManager.Instance.Mission != null &&
            GameManager.Instance.IsMissionLocked(MissionManager.Instance.Mission.MissionID) &&
            !MissionRingView.ALL_MISSIONS_OPEN)
            return;

        GameManager.Instance.currentMissionType = MissionType.Campaign;
        MatchSettings.Instance.useMultipleCars = false;

        var myMission = MissionManager.Instance.Mission;

        if (myMission == null)
        {
            Debug.LogError("Mission missing");
            return;
        }

        // mission_goal_target takes the first description replace string, or "-" when there are
        // none; for example, replace strings {"3"} give "3".
        var eventParams = new List<KeyValuePair<string, object>>
                              {
                                  new KeyValuePair<string, object>("game_id", GameManager.Instance.GenerateMatchID()),
                                  new KeyValuePair<string, object>("game_mode", "Campaign mission"),
                                  new KeyValuePair<string, object>("game_start_cause", "Menu"),
                                  new KeyValuePair<string, object>("last_game_mode", GameManager.Instance.lastGameMode.ToString()),
                                  new KeyValuePair<string, object>("mission_number", MissionManager.Instance.GetSequentialMissionNumber(myMission).ToString()),
                                  new KeyValuePair<string, object>("mission_name", myMission.MissionName),
                                  new KeyValuePair<string, object>("stadium_name", myMission.MissionPoolType.ToString()),
                                  new KeyValuePair<string, object>("stadium_difficulty", myMission.IsHardCoreVersion ? "hardcore" : "normal"),
                                  new KeyValuePair<string, object>("mission_goal_type", myMission.MissionDescrption),
                                  new KeyValuePair<string, object>("mission_goal_target", myMission.MissionDescriptionReplaceStrings != null
                                                                                              && myMission.MissionDescriptionReplaceStrings.Length > 0
                                                                              ? myMission.MissionDescriptionReplaceStrings[0]
                                                                                              : "-"),
                              };

        AnalyticsController.GenericAnalyticsEvent("GameStarted", eventParams);

        // Player one is human and player two is AI. Demo mode, which every menu screen's Start
        // forces on, is turned off here before the game scene is requested.
        MatchSettings.Instance.p1AIOn = false;
        MatchSettings.Instance.p2AIOn = true;
        MatchSettings.Instance.demoMode = false;

        SceneManager.LoadScene("Game");

        GameManager.Instance.activeScene = Scenes.Main;
    }

    public void ShowHardcoreInfoPopUp()
    {
        var popup = MenuHandlerScript.GetPopup(Popups.Info);
        Popup.BtnDelegate firstButtonAction = () =>
        {
            popup.Hide();
        };

        popup.Init(LocalizationManager.Instance.GetString("hardcore"), LocalizationManager.Instance.GetString("complete_mission_pool_to_open_hc"),
                    string.Empty, string.Empty, string.Empty, null, new Vector2(), firstButtonAction);
        MenuHandlerScript.ShowPopup(popup);
    }
    #endregion
}
