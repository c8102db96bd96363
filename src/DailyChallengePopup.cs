/*
 * Builds the daily challenge popup from the current challenge and routes its buttons. Start places
 * one row prefab inside the popup and fills it with localized text, progress and reward;
 * OnClickPlay and OnClickExit move the tutorial forward when it is waiting on this popup, then
 * hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengePopup : MonoBehaviour {

    [SerializeField]
    private GameObject _dailyChallengeItemPrefab;

	void Start () {

        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        // The row is parented after creation, so its scale and local position are reset to sit at
        // the popup's centre at normal size.
        RectTransform go = Instantiate(_dailyChallengeItemPrefab).GetComponent<RectTransform>();
        go.SetParent(transform);
        go.localScale = Vector3.one;
        go.localPosition = Vector3.zero;


        string missionName = "";
        string missionDescription = "";
        string missionProgression = "";
        string missionPrize = "";

        missionName = SingletonBase<LocalizationManager>.Instance.GetString("daily_challenge");


        Serializer.DailyChallenge currentDailyChallenge = SingletonBase<GameManager>.Instance.CurrentDailyChallenge;
        var replaceStrings = currentDailyChallenge.descriptionReplaceStrings;
        // With replace strings, each one is localized first and the results fill the description's
        // format slots; without them the description key is used as is.
        if (replaceStrings != null)
        {
            string[] descriptions = new string[replaceStrings.Length];

            for (int i = 0; i < replaceStrings.Length; i++)
            {
                descriptions[i] = SingletonBase<LocalizationManager>.Instance.GetString(replaceStrings[i]);
            }

            missionDescription = SingletonBase<LocalizationManager>.Instance.GetFormattedString(currentDailyChallenge.descriptionKey, descriptions);
        }
        else
        {
            missionDescription = SingletonBase<LocalizationManager>.Instance.GetString(currentDailyChallenge.descriptionKey);
        }

        // The shown prize is the challenge's coin reward times the game's reward multiplier.
        missionPrize = (currentDailyChallenge.CoinRewardAmount() * SingletonBase<GameManager>.Instance.GetRewardMultiplier()).ToString();
        // Progress reads status/requirement, for example 3/5, and counts as complete once status
        // reaches requirement.
        missionProgression = currentDailyChallenge.status + "/" + currentDailyChallenge.requirement;
        bool missionsCompleted = currentDailyChallenge.status >= currentDailyChallenge.requirement;

        go.GetComponent<DailyChallengeItem>().Setup(missionName, missionDescription, missionProgression, missionPrize, missionsCompleted);
     
    }

    public void OnClickPlay()
    {
        // During the tutorial step for this popup, play goes straight to car selection for a
        // Classic match with player one human and player two AI; otherwise it opens mode
        // selection.
        if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted() && TutorialSteps.CurrentStep is TutorialStepDailyChallenge)
        {
            SingletonBase<MatchSettings>.Instance.p1AIOn = false;
            SingletonBase<MatchSettings>.Instance.p2AIOn = true;
            SingletonBase<GameManager>.Instance.selectedGameMode = Utils.GameMode.Classic;
            Utils.Menus menu = Utils.Menus.CarSelection;
            GetComponentInParent<MenuHandler>().TransitionToNextScreen(menu);
            TutorialSteps.CurrentStep.Complete();
        }
        else
        {
            Utils.Menus menu = Utils.Menus.ModeSelection;
            GetComponentInParent<MenuHandler>().TransitionToNextScreen(menu);
        }
        GetComponent<Popup>().Hide();
    }

    public void OnClickExit()
    {
        // Closing also completes that tutorial step, so the tutorial moves on whether the player
        // plays or leaves.
        if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted() && TutorialSteps.CurrentStep is TutorialStepDailyChallenge)
        {
            TutorialSteps.CurrentStep.Complete();
        }
        GetComponent<Popup>().Hide();
    }
}
