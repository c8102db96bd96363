/*
 * Shows a replay video card that slides and scales into place, fetches a replay for a mission, and
 * fades in its thumbnail and the record holder's name. ShowMissionReplay may change a featured
 * request into most-viewed or most-liked. It then either reuses a cached VideoQueryEntry for the
 * mission id or adds an EveryplayVideoFetcher and caches a new entry. The fetcher reports back
 * through FetcherCallback or FetcherCallbackFailed, and _selectedReplay decides whether a late
 * result is still shown. ShowReplayCard and DismissReplayCard move the card in and out through
 * MovementRoutine.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Utils;


public partial class ReplayCard : MonoBehaviour {

    public enum MissionReplayType {
        WorldRecord,
        Featured,
        MostLikes,
        MostViews
    }

    public enum ItemReplayType {
        KothRecord,
        KothMonthlyRecord,
        Featured, 
        MostLikes, 
        MostViews
    }

    public AnimationCurve movementEase;
	public float easeSpeed;
	public AnimationCurve viralityRatio;
	public AnimationCurve playIconAnimation;
	/// <summary>
	/// Mission id whose fetch result may be displayed. It is -1 after dismissal, so pending results
	/// are then ignored.
	/// </summary>
	private int _selectedReplay;
	/// <summary>
	/// Cache keyed by mission id. An entry stays for the component's lifetime unless its fetch
	/// fails.
	/// </summary>
	private Dictionary<int, VideoQueryEntry> _savedReplays = new Dictionary<int, VideoQueryEntry>();
	private IEnumerator _movementRoutine;
    public Transform featuredReplayText;
    public Transform worldRecordText;
    public Image PlayIcon;
	public Image LoadingSpinner;
	public Text recordHolder;
	public RawImage thumb;
	public GameObject lightEffect;
	public GameObject glow;

	/// <summary>
	/// The type the caller asked for, recorded before any reroll. PlayReplay reports this type in
	/// analytics.
	/// </summary>
	private MissionReplayType currentMissionReplayType;

	void Start() {
		if (ResourceManagerMono.Instance.IsVideoRecordingEnabled()) {
			_savedReplays = new Dictionary<int, VideoQueryEntry>();
            // The click listener and the loading state are set up only when recording is enabled.
            GetComponentInChildren<Button>().onClick.AddListener(() => OnPlayButtonOnClick());
			ShowDownloadImage();
		}
	}

    // Challenges / Missions Replays
    public void ShowMissionReplay(RuntimeMission mission, MissionReplayType replayType = MissionReplayType.WorldRecord) {

		currentMissionReplayType = replayType;

		if (replayType == MissionReplayType.Featured)
        {
            var currentTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
            var midnight = currentTime.Date.AddDays(1);
            var span = midnight - currentTime;
            var secondsToMidnight = span.Ticks / TimeSpan.TicksPerSecond;
            var secondsInDay = Utils.Constants.Time.SecondsInDay;
            // For example, at 18:00 there are 21600 seconds to midnight. If SecondsInDay is 86400,
            // the fraction left is 0.25 and the curve is read at 0.75.
            var dayLeftFraction = (float)secondsToMidnight / secondsInDay;
            var evaluationRatio = viralityRatio.Evaluate(1f - dayLeftFraction);


            // The same ratio is rolled twice. With a ratio of 0.4, a featured request stays
            // featured 60% of the time, becomes MostViews 16% and MostLikes 24%.
            if (UnityEngine.Random.Range(0f, 1f) < evaluationRatio)
            {
				//means that there is a chance to get the video that has the most number of views OR the most number of likes
                if (UnityEngine.Random.Range(0f, 1f) < evaluationRatio)
                {
                    replayType = MissionReplayType.MostViews;
                }

                else
                {
                    replayType = MissionReplayType.MostLikes;
                }
            }
        }

        ShowReplayCard(1);
        // if user has previously seen the replay, don't fetch again
        if (_savedReplays.ContainsKey(mission.Id)) {
			// If a cached entry is still loading, nothing changes here, and its FetcherCallback
			// fills the card later because _selectedReplay is set below. A cached entry keeps the
			// replay type it was first fetched with.
			if(_savedReplays[mission.Id].isCompleted){
				StartCoroutine(ChangeThumbnail(_savedReplays[mission.Id].fetcher.Texture));
				recordHolder.text = _savedReplays[mission.Id].fetcher.Username;
				GetComponentInChildren<SoundButton>().enabled = true;
			}
		} else {
			ShowDownloadImage();
			var newFetcher = gameObject.AddComponent<EveryplayVideoFetcher>();
			_savedReplays.Add(mission.Id, new VideoQueryEntry(mission, replayType, newFetcher, this));
        }
		_selectedReplay = mission.Id;
    }
	
	private void PlayReplay(String videoUrl) {
		//Trackea el replay que se eligió
		
		var analyticsParams = new List<KeyValuePair<string, object>>
		{
			new KeyValuePair<string, object>("replay_type", currentMissionReplayType.ToString ()),
		};
		
		AnalyticsController.GenericAnalyticsEvent("replay_watched", analyticsParams);

	}

	public void ShowReplayCard(int direction) {
		if (_movementRoutine != null) {
			StopCoroutine(_movementRoutine);
		}
		_movementRoutine = MovementRoutine(direction);
		StartCoroutine(_movementRoutine);
		
	}

	public void ShowDownloadImage() {
		
		thumb.color = Color.clear;

		LoadingSpinner.color = Color.white;
		PlayIcon.rectTransform.localScale = new Vector3(0, 0, 1);
        recordHolder.text = string.Empty;

		GetComponentInChildren<SoundButton>().enabled = false;

	}

	public void DismissReplayCard(){
		_selectedReplay = -1; //cancel possible async request
		ShowReplayCard(-1);
	}

	/** callback to be attached to every EveryplayVideoFetcher component */
	public void FetcherCallback(int missionID) {
		// A result for a mission that is no longer selected is dropped, but it stays cached for
		// the next ShowMissionReplay.
		if (_selectedReplay == missionID) {
            StartCoroutine(ChangeThumbnail(_savedReplays[missionID].fetcher.Texture));
			GetComponentInChildren<SoundButton>().enabled = true;
            recordHolder.text = _savedReplays[missionID].fetcher.Username;
		}
	}

	public void FetcherCallbackFailed(int missionId){
		if (_selectedReplay == missionId) {
			ShowDownloadImage();
			LoadingSpinner.color = Color.clear;
		}
		// Removing the entry means the next ShowMissionReplay for this mission starts a new fetch.
		_savedReplays.Remove(missionId);
	}

    public void OnPlayButtonOnClick()
    {
        if (_savedReplays.ContainsKey(_selectedReplay)) {
            PlayReplay(_savedReplays[_selectedReplay].fetcher.VideoUrl);
        }
    }

	public IEnumerator ChangeThumbnail(Texture texture) {
		thumb.texture = texture;
		Color opaqueColor = new Color(255, 255, 255, 0);
		Color spinnerFadeout = new Color(255, 255, 255, 1);
		float progress = 0f;

		// progress climbs from 0 to 2 at 6.6 per second, which takes about 0.3 s. Thumbnail alpha
		// reaches 1 at progress 1, spinner alpha reaches 0 at progress 0.5, and the play icon
		// reads its curve from -1 to 1.
		while (progress < 2f) {
			progress += Time.deltaTime * 6.6f;

			opaqueColor.a = progress;
			spinnerFadeout.a = 1 - progress * 2;
			thumb.color = opaqueColor;
			PlayIcon.rectTransform.localScale = new Vector3(playIconAnimation.Evaluate(progress - 1f), playIconAnimation.Evaluate(progress - 1f), 1);
			LoadingSpinner.color = spinnerFadeout;

            yield return null;
        }

    }

    private IEnumerator MovementRoutine(int direction) {
		bool process = true;
		float progress;

		var distance = endPos - transform.position;

		progress = 0f;
		if (direction < 0) {
			// When hiding, the card heads toward startPos, and progress starts at 1 so the scale
			// shrinks.
			distance = startPos - transform.position;
			progress = 1f;
		}
		// progress2 always runs from 0 to 1 and ends the loop. progress drives the scale, rising
		// for direction 1 and falling for a negative direction. Both advance at easeSpeed, so they
		// finish on the same frame.
		float progress2 = 0;
		while (process)
		{
			progress2 += Time.deltaTime * easeSpeed;
			progress2 = Mathf.Clamp01(progress2);

			progress += direction * Time.deltaTime * easeSpeed;
			progress = Mathf.Clamp01(progress);


			var easeRatio = movementEase.Evaluate(progress2);

			this.transform.localPosition = distance * easeRatio;
			this.transform.localScale = new Vector3(progress, progress, progress);

			if (progress2 >= 1f)
				process = false;

			yield return new WaitForEndOfFrame();
		}
	}
}
