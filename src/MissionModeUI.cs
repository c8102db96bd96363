/*
 * Shows a mission popup by setting an animator's show flag, and reveals tutorial text after a
 * delay. Start opens the intro popup for the current mission, except in RaidBoss and TimeAttack
 * modes. The popup text comes from the mission's name and description keys, or from a completion
 * title.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MissionModeUI : MonoBehaviour
{
	public Animator popUpAnimator;
	private int _showParam;

	public Text progressText;

	public LocalizedLabel missionTitleText;
	public LocalizedLabel missionNameText;
	public LocalizedLabel missionDescriptionText;

	public Text tutorialText;
	private bool _popupShowing;

	public float timeToShow = 2f;
	public float delay = 2f;

	void Awake()
	{
		_showParam = Animator.StringToHash("show");
	}

	// Use this for initialization
	void Start()
	{
		if (SingletonBase<GameManager>.Instance.selectedGameMode != Utils.GameMode.RaidBoss && 
			SingletonBase<GameManager>.Instance.selectedGameMode != Utils.GameMode.TimeAttack && 
			SingletonBase<MissionManager>.Instance.Mission != null)
		{
			ShowMissionPopUp(false);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Counts down by a fixed 0.016 per frame, so the default of 2 lasts 125 frames, about two
		// seconds at 60 frames per second. After that, the tutorial text is re-shown whenever it
		// is inactive, including right after a popup hides it.
		delay -= 0.016f;

		if (delay <= 0f && !tutorialText.gameObject.activeInHierarchy)
		{
			tutorialText.gameObject.SetActive(true);
		}
	}

	public void ShowMissionPopUp(bool missionCompleted)
	{
		tutorialText.gameObject.SetActive(false);

		if (missionCompleted)
		{
			missionTitleText.SetKey("mission_complete");
		}
		else
		{
			missionNameText.SetKey(SingletonBase<MissionManager>.Instance.Mission.MissionName);
			if (SingletonBase<MissionManager>.Instance.Mission.MissionDescriptionReplaceStrings != null)
			{
				missionDescriptionText.SetKey(SingletonBase<MissionManager>.Instance.Mission.MissionDescrption, SingletonBase<MissionManager>.Instance.Mission.MissionDescriptionReplaceStrings);
			}
			else
			{
				missionDescriptionText.SetKey(SingletonBase<MissionManager>.Instance.Mission.MissionDescrption);
			}
		}

		popUpAnimator.SetBool(_showParam, true);
		_popupShowing = true;
	}

	/// <summary>
	/// Reopens the popup without changing its texts.
	/// </summary>
	public void ShowMissionPopup()
	{
		popUpAnimator.SetBool(_showParam, true);
		_popupShowing = true;
	}

	public void HideMissionPopup()
	{
		if (_popupShowing)
		{
			popUpAnimator.SetBool(_showParam, false);
			_popupShowing = false;
		}
	}

	/// <summary>
	/// Waits in unscaled time, so it keeps counting while the time scale is zero.
	/// </summary>
	IEnumerator HideMissionPopUp(float delay)
	{
		if (_popupShowing)
		{
			float timeElapsed = 0;
			while (timeElapsed < delay)
			{
				timeElapsed += Time.unscaledDeltaTime;
				yield return new WaitForEndOfFrame();
			}
			popUpAnimator.SetBool(_showParam, false);
			_popupShowing = false;
		}
	}
}
