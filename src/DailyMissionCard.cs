/*
 * Shows a daily or weekly mission as an animated popup card and starts its match.
 * OpenDailyMissionCard stores the mission and runs a coroutine that fades in the backdrop, fills
 * the texts and artwork through RefreshCardInfo, then scales the card up. CloseDailyMissionCard
 * runs the same steps in reverse and dismisses both ReplayCard instances. Opening and closing
 * share _animationRoutine, so each one stops whatever the other started before it takes over.
 * swapReplayCards trades the positions and draw order of the record and featured replay cards, and
 * cardsAreMoving blocks a new swap until the current one ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Utils;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

//Controls the behavior of the Daily Mission Card.
//The card itself contains the image, reward and text of the dailymission.
public class DailyMissionCard : MonoBehaviour {
	/// <summary>
	/// Sent to listeners of OnDailyMissionCardEvent when an open or close starts, before any
	/// animation runs.
	/// </summary>
	public enum DailyMissionCardEvent {
		Open,
		Close
	}
    public delegate void DoOnDailyMissionCardEvent(DailyMissionCardEvent dailyEvent);
    /// <summary>
    /// Starts with an empty handler, so firing the event with no listeners does nothing.
    /// </summary>
    public event DoOnDailyMissionCardEvent OnDailyMissionCardEvent = dailyEvent => { };

	[SerializeField]
	CalendarType type;
    [Header("Info Fields")]
    public Text title;
	public Text description;
	public Text prize;

    [Header("Spawning")]
	//This is the "fade easing" of the background.
	public AnimationCurve fadeEasingCurve;
	//The easing speed of the animation.
	public float fadeEasingSpeed;
	//This is the "scale easing" of the card.
	public AnimationCurve cardEasingCurve;
	//The easing speed of the show an hide animation of a daily mission card.
	public float cardEasingSpeed;

    [Header("Swap cards")]
    //Animates the replay cards when they swap places.
    public AnimationCurve swapEasingCurve;
    //The speed of the cards.
    public float swapSpeed; 
    
    [Header("Card Themes")]
	//Contains all the themes of the missions.
	public DailyMissionCardTheme[] cardThemes;

    [Header("Card Element Graphics")]
    //The rare border of the mission
    public Sprite rareBorder;
    //The legendary border of the mission
    public Sprite legendaryBorder;
    //The achievement border of the mission
    public Sprite achievementBorder;
    [Header("Card Components")]
	//The background of fading effect when you open a mission
	public Image fadeBackground;
	//Contains all the gameObject of the card.
	public GameObject cardObject;
	//The background of the card.
	public Image cardBackground;
	//The ahievement icon if the mission is an ahievement.
	public Image achievementIcon;
	//The play button on the card
	public Button playButton;
	//The switch daily mission button on the card
	public GameObject switchButton;
	//The replay cards
	public ReplayCard replayCardRecord;
	public ReplayCard replayCardFeatured;
	//The border icon of the card if the sprite is not common.
	public Image borderIcon;
	 
	 
	/// <summary>
	/// Gets the mission info the card will show.
	/// </summary>
	public RuntimeMission Mission {
		get {
			return _mission;
		}
	}

	/// <summary>
	/// Set by OpenDailyMissionCard and read by RefreshCardInfo and PlayMission, so neither should
	/// run before a card has been opened.
	/// </summary>
	private RuntimeMission _mission;
	/// <summary>
	/// The running open or close coroutine, kept so the next call can stop it. Without that, an
	/// open and a close would both write scale and alpha every frame.
	/// </summary>
	private IEnumerator _animationRoutine;
	/// <summary>
	/// Either 0 or 1, toggled by swapReplayCards. 0 means the record card is in front and 1 means
	/// the featured card is.
	/// </summary>
	private int cardOnTop;
	/// <summary>
	/// True from the start of a swap until swapAnimation finishes. Swap requests made in that time
	/// are dropped.
	/// </summary>
	private bool cardsAreMoving;

	private void NotifyDailyMissionCardEvent(DailyMissionCardEvent dailyEvent) {
		if (OnDailyMissionCardEvent != null) {
			OnDailyMissionCardEvent (dailyEvent);
		}
	}

	private void Start (){
        // Keeps the dimming backdrop hidden until the first open reactivates it in
        // FadeBackgroundRoutine.
        fadeBackground.gameObject.SetActive (false);

		// When recording is off, the record card is hidden. CloseDailyMissionCard touches the
		// replay cards only when recording is on.
		if (!ResourceManagerMono.Instance.IsVideoRecordingEnabled() && replayCardRecord != null) {
			replayCardRecord.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Displays the daily mission animation and info.
	/// </summary>
	/// <param name="mission">The mission.</param>
	public void OpenDailyMissionCard(RuntimeMission mission){
		Debug.Log("opening mission card");

        gameObject.SetActive(true);
		NotifyDailyMissionCardEvent(DailyMissionCardEvent.Open);
		_mission = mission;

		// Stopping a close that is still running matters: its scale pass ends by deactivating
		// cardObject, which would hide the card that is being opened.
		if (_animationRoutine != null)
			StopCoroutine (_animationRoutine);
		
		_animationRoutine = SpawnMissionCardRoutine();
		StartCoroutine(_animationRoutine);
		
	
	}
	
	/// <summary>
	/// Closes the daily mission card.
	/// </summary>
	public void CloseDailyMissionCard(){
		Debug.Log("closing mission card");
		NotifyDailyMissionCardEvent(DailyMissionCardEvent.Close);
		
		if (_animationRoutine != null)
			StopCoroutine (_animationRoutine);
		_animationRoutine = DespawnMissionCardRoutine();
		StartCoroutine(_animationRoutine);

		if (ResourceManagerMono.Instance.IsVideoRecordingEnabled()) {
			replayCardRecord.DismissReplayCard();
			replayCardFeatured.DismissReplayCard();
		}
	}

	/// <summary>
	/// Refreshes the card.
	/// </summary>
	private void RefreshCardInfo (){
        title.text = LocalizationManager.Instance.GetString(_mission.MissionName);

		// The description is formatted with replace strings only when there is at least one. A
		// null or empty array takes the plain lookup.
		if (_mission.MissionDescriptionReplaceStrings != null && _mission.MissionDescriptionReplaceStrings.Length > 0) {
			description.text = LocalizationManager.Instance.GetFormattedString (_mission.MissionDescrption, _mission.MissionDescriptionReplaceStrings);
		} else {
			description.text = LocalizationManager.Instance.GetString (_mission.MissionDescrption);
		}

		prize.text = MissionManager.Instance.CoinRewardAmount(_mission).ToString ();
		
		//set the theme of the card
		if (_mission.MissionTheme == MissionTheme.CalendarDefined) { 
			
			//get the appropriate sprite from the calendar theme, type determines if it's the daily or the weekly version.
			var trophySprite = GameManager.Instance.ThemeManager.GetThemedSprite (type == CalendarType.Daily ? CalendarUIElementID.TrophyDefault : CalendarUIElementID.TrophyDefaultWeekly);

			// A null themed sprite keeps whatever background the card showed before. Calendar
			// sprites are not resized with SetNativeSize.
			if (trophySprite != null)
				cardBackground.sprite = trophySprite;
		
		} else if (_mission.MissionTheme == MissionTheme.CalendarDefinedGolden) {
			
			//get the appropriate sprite from the calendar theme, type determines if it's the daily or the weekly version.
			var trophySpriteGolden = GameManager.Instance.ThemeManager.GetThemedSprite (type == CalendarType.Daily ? CalendarUIElementID.TrophyGold : CalendarUIElementID.TrophyGoldWeekly);
			
			if (trophySpriteGolden != null)
				cardBackground.sprite = trophySpriteGolden;
		} else {
			
			// Every theme whose missionTheme matches is applied in turn, so with duplicate themes
			// the last one wins. With no match, the previous background stays. EpicBorder picks
			// the epic variant.
			for (int i = 0; i < cardThemes.Length; i++) {
				if (_mission.MissionTheme == cardThemes [i].missionTheme) {
                    //Get the correct sprite and then reset the size.
                    cardBackground.sprite = _mission.EpicBorder? cardThemes[i].epicCardBackground : cardThemes [i].cardBackground;
					cardBackground.SetNativeSize();
				}
				
			}		
		}

		if (_mission.Rarity == Rarity.Achievement) {
			achievementIcon.gameObject.SetActive(true);
		} else {
			achievementIcon.gameObject.SetActive(false);
		}  
		
		// Any rarity not listed here leaves borderIcon as it was.
		switch(_mission.Rarity) {
			case Rarity.Common:
			borderIcon.gameObject.SetActive(false);
			break;
			case Rarity.Rare:
			borderIcon.gameObject.SetActive(true);
			borderIcon.sprite = rareBorder;
			break;
			case Rarity.Legendary:
			borderIcon.gameObject.SetActive(true);
			borderIcon.sprite = legendaryBorder;
			break;
			case Rarity.Achievement:
			borderIcon.gameObject.SetActive(true);
			borderIcon.sprite = achievementBorder;
			break;
		}

	}
	
	/// <summary>
	/// Launches the mission.
	/// </summary>
	public void PlayMission (){
		var gameManager = GameManager.Instance;
		// Adds the id only once, and saves only when it is new.
		if (!PlayerDataManager.Instance.PlayerData.unlockedDailyMissions.Contains(_mission.Id)) {
			PlayerDataManager.Instance.PlayerData.unlockedDailyMissions.Add(_mission.Id);
			PlayerDataManager.Instance.SaveGame();
		}
		MatchSettings.Instance.useMultipleCars = false;

		// SetUp must run before MissionManager.Instance.Mission is read below, so the analytics
		// describe the mission being started.
		MissionManager.Instance.SetUp(_mission);

        gameManager.currentMissionType = MissionType.Calendar;

        var mission = MissionManager.Instance.Mission;
		// mission_goal_target takes the first replace string, or "-" when there are none.
		var analyticsStartGameParams = new List<KeyValuePair<string, object>>
		{
			new KeyValuePair<string, object>("game_id", SingletonBase<GameManager>.Instance.GenerateMatchID()),
			new KeyValuePair<string, object>("game_mode", "Calendar mission"),
			new KeyValuePair<string, object>("game_start_cause", "Menu"),
			new KeyValuePair<string, object>("last_game_mode", GameManager.Instance.lastGameMode.ToString()),
			new KeyValuePair<string, object>("mission_name", mission.MissionName),
			new KeyValuePair<string, object>("mission_goal_type", mission.MissionDescrption),
            new KeyValuePair<string, object>("mission_goal_target", ((mission.MissionDescriptionReplaceStrings != null && mission.MissionDescriptionReplaceStrings.Length > 0) ? mission.MissionDescriptionReplaceStrings[0] : "-"))
        };

		AnalyticsController.GenericAnalyticsEvent ("GameStarted", analyticsStartGameParams);
		
		// In mission matches player one is human and player two is driven by AI.
		MatchSettings.Instance.p1AIOn = false;
		MatchSettings.Instance.p2AIOn = true;
		MatchSettings.Instance.demoMode = false;

		SceneManager.LoadScene("Game");
		GameManager.Instance.activeScene = Scenes.Main;
	}
	
	IEnumerator SpawnMissionCardRoutine (){
		
		// Texts and sprites are set after the backdrop has faded in and before the card grows, so
		// the card never appears holding the previous mission's content.
		yield return FadeBackgroundRoutine(1);
        RefreshCardInfo();
		yield return ScaleRoutine(1);

	}

	// Swaps which replay card is on top.
	public void swapReplayCards(){
		if (cardsAreMoving)
			return;
			
		// Flips between 0 and 1. For example, the first call goes from 0 to 1, shows the featured
		// label and runs swapAnimation(record, featured), which brings the featured card forward.
		cardOnTop = 1 - cardOnTop;
		if (cardOnTop == 0) { 
			replayCardRecord.worldRecordText.gameObject.SetActive(true);
			replayCardFeatured.featuredReplayText.gameObject.SetActive(false);
			StartCoroutine(swapAnimation(replayCardFeatured, replayCardRecord));
		} else {
			replayCardRecord.worldRecordText.gameObject.SetActive(false);
			replayCardFeatured.featuredReplayText.gameObject.SetActive(true);
			StartCoroutine(swapAnimation(replayCardRecord, replayCardFeatured));
		}
		// Setting the flag after StartCoroutine still works, because the routine's loop always
		// yields at least once before it clears the flag.
		cardsAreMoving = true;
	}

	private IEnumerator DespawnMissionCardRoutine (){
		
		// Closing reverses the order of opening: the card shrinks first, then the backdrop fades
		// out.
		yield return ScaleRoutine(-1);
		
		yield return FadeBackgroundRoutine(-1);
		
	}

	/// <summary>
	/// Fades the background.
	/// </summary>
	/// <param name="direction">If negative the background fades out ("closing"), otherwise it fades in ("opening").</param> 
	private IEnumerator FadeBackgroundRoutine (int direction){
		bool process = true;
		// Only alpha is animated. The RGB values come from the color at the start.
		Color origColor = fadeBackground.color;
		//closing
		if (direction < 0) {
			float progress = 1f;
			while(process){
				// For example, fadeEasingSpeed 2 at 60 frames per second moves progress by about
				// 0.033 per frame, so the fade takes about 30 frames, or half a second. The last
				// frame reads the curve at or just past 0.
				progress -= Time.deltaTime * fadeEasingSpeed;

				float alpha = fadeEasingCurve.Evaluate(progress);
				fadeBackground.color = new Color(origColor.r, origColor.g, origColor.b, alpha);
	
				if (progress <= 0f)
					process = false;

				yield return new WaitForEndOfFrame();
			}
            fadeBackground.gameObject.SetActive (false);
		}
		//opening
		else {
            fadeBackground.gameObject.SetActive (true);
			float progress = 0f;
			while(process){
				progress += Time.deltaTime * fadeEasingSpeed;
				
				float alpha = fadeEasingCurve.Evaluate(progress);
				fadeBackground.color = new Color(origColor.r, origColor.g, origColor.b, alpha);
				
				if (progress >= 1f)
					process = false;
				
				yield return new WaitForEndOfFrame();
			} 
		}

	}
	
	private IEnumerator swapAnimation(ReplayCard replayCard1, ReplayCard replayCard2) {
		float progress = 0f;
		var rect1 = replayCard1.GetComponent<RectTransform>();
		var rect2 = replayCard2.GetComponent<RectTransform>();
		
		var start = rect2.localPosition;
		var end = rect1.localPosition;
		// down is the second card's position minus the first card's, and up is the reverse.
		// Applying them at an ease of 1 puts each card exactly where the other started.
		var down = start - rect1.localPosition;
		var up = end - rect2.localPosition;
		
		var origStart = rect1.localPosition;
		var origEnd = rect2.localPosition;

		var lightImage1 = replayCard1.lightEffect.GetComponent<Image>();
		var lightImage2 = replayCard2.lightEffect.GetComponent<Image>();
		var origColor1 = lightImage1.color;
		var origColor2 = lightImage2.color;
		bool siblingSwapped = false;
		lightImage1.enabled = true;
		lightImage2.enabled = true;
		while(progress < 1f){
			progress += Time.deltaTime * swapSpeed;

			rect1.localPosition = origStart + (down * swapEasingCurve.Evaluate(progress));
			rect2.localPosition = origEnd + (up * swapEasingCurve.Evaluate(progress));

			// The first card's light fades out while the second card's fades in. Both move
			// linearly with progress, whatever the easing curve does.
			origColor1.a = 1 - progress;
			origColor2.a = progress;
			lightImage1.color = origColor1;
			lightImage2.color = origColor2;

			// Halfway through, the sibling indices swap so the second card draws over the first,
			// and the glow moves to it. siblingSwapped makes this happen only once.
			if (progress > 0.5f && !siblingSwapped) {
				int t = replayCard2.transform.GetSiblingIndex();
				int r = replayCard1.transform.GetSiblingIndex();
				replayCard1.transform.SetSiblingIndex(t);
				replayCard2.transform.SetSiblingIndex(r);
				replayCard1.glow.gameObject.SetActive(false);
				replayCard2.glow.gameObject.SetActive(true);
				siblingSwapped = true;
			}
			  
			yield return null;
		}
		
		
		lightImage1.enabled = false;

		// Lets the next swapReplayCards call go through.
		cardsAreMoving = false;
	}
	
	/// <summary>
	/// Scales the routine.
	/// </summary>
	/// <returns>The routine.</returns>
	/// <param name="direction">If negative the card scales down ("closing"), otherwise it scales up ("opening").</param>
	private IEnumerator ScaleRoutine (int direction){
		bool process = true;

		//closing
		if (direction < 0) {
			float progress = 1f;
			while(process){
				// For example, cardEasingSpeed 4 at 60 frames per second takes about 15 frames to
				// shrink the card from the curve's value at 1 to its value at 0.
				progress -= Time.deltaTime * cardEasingSpeed;

				float scale = cardEasingCurve.Evaluate(progress);
				cardObject.transform.localScale = new Vector3(scale, scale, scale);
				
				if (progress <= 0f)
					process = false;

				yield return new WaitForEndOfFrame();
			}
			
			// The card ends inactive, so only ScaleRoutine(1) makes it visible again.
			cardObject.gameObject.SetActive(false);
		}
		//opening
		else {
			cardObject.gameObject.SetActive(true);
			float progress = 0f;
			while(process){
				progress += Time.deltaTime * cardEasingSpeed;

				float scale = cardEasingCurve.Evaluate(progress);
				cardObject.transform.localScale = new Vector3(scale, scale, scale);
				
				if (progress >= 1f)
					process = false;
				
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
