/*
 * Runs the daily-challenge popup. Start opens it when there is no mission, the opponent is AI, a
 * challenge exists and the mode is not RaidBoss. RefreshContent shows either description, prize
 * and progress or, once status reaches the requirement, a countdown refreshed every second. When
 * the deadline passes, the countdown asks GameManager for the next challenge and redraws.
 * ShowCompleted shows a finished state for 4.5 seconds, and HidePopup closes the popup and any
 * extra popup once per showing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeUI : MonoBehaviour
{
	public Animator popUpAnimator;
	int _showParam;

	public Text progressText;

	public LocalizedLabel challengeTitleText;
	public LocalizedLabel challengeNameText;
	public LocalizedLabel challengeDescriptionText;

	public Text prizeText;
	public GameObject prizeImage;

	public GameObject extraPopup;

	public float timeToShow = 2.0f;

	bool _dailyChallengeUIVisible = true;

	void Awake ()
	{
		// The parameter name is hashed once, so later SetBool calls skip the string lookup.
		_showParam = Animator.StringToHash("show");

		if (extraPopup != null)
			extraPopup.SetActive(false);
	}

	void Start()
	{
        var gman = GameManager.Instance;
        if (MissionManager.Instance.Mission == null && MatchSettings.Instance.p2AIOn && gman.CurrentDailyChallenge != null && gman.selectedGameMode != Utils.GameMode.RaidBoss)
		{
			ShowDailyChallengePopUp();
		}        
    }

	public void ShowDailyChallengePopUp()
	{
        var gman = GameManager.Instance;
        // Completion means status is at or above the requirement; 5 of 5 and 6 of 5 both count.
        RefreshContent(gman.CurrentDailyChallenge.status >= gman.CurrentDailyChallenge.requirement);
        popUpAnimator.SetBool(_showParam, true);
	}

	void RefreshContent(bool challengeCompleted)
	{
		if (challengeCompleted)
		{
			challengeTitleText.SetKey("daily_challenge_complete");
			prizeText.gameObject.SetActive(false);
			prizeImage.SetActive(false);
			progressText.gameObject.SetActive(false);
			// The label is filled at once, so it is not blank before the coroutine's first tick.
			SetTimerLabel();
			StartCoroutine(UpdateTimeField());
		}
		else
		{
			challengeTitleText.SetKey("daily_challenge");
			// Each replace string is itself a localization key and is translated before being
			// passed as a format argument.
			if (GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings != null) {
				string[] description_string = new string[GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings.Length];
				for (int i=0; i<GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings.Length; i++) {
					string replace_str = GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings[i];
					description_string[i] = SingletonBase<LocalizationManager>.Instance.GetString (replace_str);
				}
				challengeDescriptionText.SetKey(GameManager.Instance.CurrentDailyChallenge.descriptionKey, description_string);
			} else {
				challengeDescriptionText.SetKey(GameManager.Instance.CurrentDailyChallenge.descriptionKey);
			}
			

            //hardcoded 999 mask
            if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains(999))
            {
                // When openHelmetIds contains 999, the shown prize is twice CoinRewardAmount, so
                // 50 reads 100.
                prizeText.text = (GameManager.Instance.CurrentDailyChallenge.CoinRewardAmount() * 2).ToString();
            }
            else
            {
                prizeText.text = GameManager.Instance.CurrentDailyChallenge.CoinRewardAmount().ToString();
            }

            prizeText.gameObject.SetActive(true);
			prizeImage.SetActive(true);
			// Progress reads status/requirement, such as "3/5".
			progressText.text = GameManager.Instance.CurrentDailyChallenge.status + "/" + GameManager.Instance.CurrentDailyChallenge.requirement;
			progressText.gameObject.SetActive(true);
		}
	}

	public void ShowCompleted()
	{
		challengeTitleText.SetKey("daily_challenge_complete");
		if (GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings != null) {
			string[] description_string = new string[GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings.Length];
			for (int i=0; i<GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings.Length; i++) {
				description_string[i] = SingletonBase<LocalizationManager>.Instance.GetString (GameManager.Instance.CurrentDailyChallenge.descriptionReplaceStrings[i]);
			}
			challengeDescriptionText.SetKey(GameManager.Instance.CurrentDailyChallenge.descriptionKey, description_string);
		} else {
			challengeDescriptionText.SetKey(GameManager.Instance.CurrentDailyChallenge.descriptionKey);
		}
		prizeText.text = GameManager.Instance.CurrentDailyChallenge.CoinRewardAmount().ToString();
		prizeText.gameObject.SetActive(true);
		prizeImage.SetActive(true);
		// Progress is forced to full, so a requirement of 5 reads "5/5"; the popup hides after 4.5
		// unscaled seconds.
		progressText.text = GameManager.Instance.CurrentDailyChallenge.requirement + "/" + GameManager.Instance.CurrentDailyChallenge.requirement;
		progressText.gameObject.SetActive(true);

		popUpAnimator.SetBool(_showParam, true);
		StartCoroutine(HideMissionPopUp(4.5f));
	}

	public void ShowPopup()
	{
		_dailyChallengeUIVisible = true;
        var gman = GameManager.Instance;
        RefreshContent(gman.CurrentDailyChallenge.status >= gman.CurrentDailyChallenge.requirement);
        popUpAnimator.SetBool(_showParam, true);
	}

    public void HidePopup()
    {
		// The flag makes repeat calls do nothing until ShowPopup sets it again. The animator is
		// only driven under Start's conditions, without the RaidBoss check.
		if (!_dailyChallengeUIVisible)
			return;
        
        _dailyChallengeUIVisible = false;
        var gman = GameManager.Instance;
       	if (MissionManager.Instance.Mission == null && MatchSettings.Instance.p2AIOn && gman.CurrentDailyChallenge != null)
		{
			popUpAnimator.SetBool(_showParam, false);
        }

		if (extraPopup != null)
		{
			// extraPopup must carry a SimplePopup, or this throws.
			SimplePopup popup = extraPopup.GetComponent<SimplePopup>();
			popup.ClosePopup();
		}

    }

	IEnumerator HideMissionPopUp(float delay)
	{
		float timeElapsed = 0;
		while (timeElapsed < delay)
		{
			// Unscaled time is summed per frame, so a paused or slowed game does not stretch the
			// delay.
			timeElapsed += Time.unscaledDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		popUpAnimator.SetBool(_showParam, false);
	}

	IEnumerator UpdateTimeField()
	{
		// Loops while the challenge stays completed, updating the label once per unscaled
		// second.
		while (GameManager.Instance.CurrentDailyChallenge.status >= GameManager.Instance.CurrentDailyChallenge.requirement)
		{
			SetTimerLabel();
			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(1.0f));
		}
	}

	private void SetTimerLabel()
	{
        DateTime datetime = GameManager.Instance.GetServerOrDeviceTime();
		TimeSpan timespan;
        // Once the deadline is past, the challenge is replaced and the content is redrawn from the
        // new one's status, with no label written this tick.
        if (DateTime.Compare(GameManager.Instance.CurrentDailyChallenge.deadline, datetime) < 0)
        {
            timespan = TimeSpan.Zero;
            var gman = GameManager.Instance;
            gman.UpdateDailyChallenge(false);
            RefreshContent(gman.CurrentDailyChallenge.status >= gman.CurrentDailyChallenge.requirement);
            return;
        }
        else
        {
            timespan = GameManager.Instance.CurrentDailyChallenge.deadline - datetime;
        }

		// While hidden, the deadline check still runs, but the label is left alone.
		if (_dailyChallengeUIVisible)
		{
			// The remaining ticks are formatted as a clock time, so 1 h 2 min 3 s left reads
			// "01:02:03".
			string time = new DateTime(timespan.Ticks).ToString("HH:mm:ss");
			string newChallengeInString = SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_daily_challenge_in", time);
			challengeDescriptionText.gameObject.GetComponent<Text>().text = newChallengeInString; 
		}
	}

}
