/*
 * Runs the daily login reward screen. Init lays out a strip of five day slots, marks them as past,
 * current or future, and works out today's reward type and amount. Enabling the object then
 * schedules GiveReward, which pays coins, tickets or hot tickets, or on every fifth day draws a
 * rarity-weighted collectible, shows it in a win popup and slides in the next five days.
 * RewardAnimationFinished then checks off today, reveals the timer and spin button, and starts a
 * once-per-second countdown. _state links these steps, and OnDisable clears _initialized, so every
 * showing needs Init before the object is enabled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using Utils;

public class DailyRewardPopup : PopupBase
{
	public GameObject closeButton;
	/// <summary>
	/// Indexed by slot 0–4, like sparkles, so both arrays need at least five entries.
	/// </summary>
	public GameObject[] spinLights;
	public ParticleSystem[] sparkles;
	public GameObject timeUntilRewardObj;
	public GameObject spinButton;
	public GameObject exclamationBubble;

	public GameObject firstSetOfDaysPanel;
	public GameObject nextSetOfDaysPanel;
	public GameObject nextSetOfDaysAnimatedPanel;

	public Sprite bgPastDay;
	public Sprite bgCurrentDay;
	public Sprite bgFutureDay;
	public Sprite underGlowCurrentDay;
	public Sprite boltReward;

	public Sprite ticketSprite;
	public Sprite ticketRewardSprite;
	public Sprite hotTicketSprite;
	public Sprite hotTicketRewardSprite;

	/// <summary>
	/// The strip Init lays out: firstSetOfDaysPanel for days 1–5, nextSetOfDaysPanel for every
	/// later day.
	/// </summary>
	private GameObject _activeSetOfDays;
	private Text _timeUntilRewardLabel;
	/// <summary>
	/// 0 before payout, 1 once GiveReward runs, 2 after RewardAnimationFinished; OnClickExit
	/// returns it to 0.
	/// </summary>
	private int _state;
	private int _day;
	/// <summary>
	/// Today's slot (0–4) in the strip, also used as the distance from today when dating the other
	/// slots.
	/// </summary>
	private int _dayIndex;
	private DateTime _nextRewardTime;
	private DailyRewardType _dailyRewardType;
	/// <summary>
	/// -1 marks an item day; otherwise it holds the coins or tickets for today's slot, as set by
	/// SetRunningRewardLabels.
	/// </summary>
	private int _rewardAmount;

	/// <summary>
	/// Set at the end of Init and cleared in OnDisable; OnEnable and OnDisable do nothing while it
	/// is false.
	/// </summary>
	private bool _initialized;
	private int _clicksOnImageAreacount;
	private bool _showingBubble;
	private Dictionary<Image, Sprite> _defaultSprites = new Dictionary<Image, Sprite>();
	private Dictionary<Image, Vector2> _defaultSizes = new Dictionary<Image, Vector2>();

	private class RewardItem
	{
		public ItemType itemType;
		public int id;

		public RewardItem(ItemType itemType, int id)
		{
			this.itemType = itemType;
			this.id = id;
		}
	}

	/// <summary>
	/// Groups reward candidates by rarity and picks one, weighting each group by its size times a
	/// per-rarity weight.
	/// </summary>
	class weighting
	{
		public int commonTotal = 0;
		public int rareTotal = 0;
		public int legendaryTotal = 0;
		public List<ContentInfoScriptable> commonEntries = new List<ContentInfoScriptable> ();
		public List<ContentInfoScriptable> rareEntries = new List<ContentInfoScriptable> ();
		public List<ContentInfoScriptable> legendaryEntries = new List<ContentInfoScriptable> ();

		private float commonWeight = 15;
		private float rareWeight = 10;
		private float legendaryWeight = 5;

		public void addToRarityGroup(ContentInfoScriptable item)
		{
			if (item.Rarity == Rarity.Common) {
				commonTotal++;
				commonEntries.Add (item);
			}
			if (item.Rarity == Rarity.Rare) {
				rareTotal++;
				rareEntries.Add (item);
			}
			if (item.Rarity == Rarity.Legendary) {
				legendaryTotal++;
				legendaryEntries.Add (item);
			}
		}

		/// <summary>
		/// Returns the rarity's share of the total weight as a percentage; e.g. 10 common, 4 rare
		/// and 2 legendary give scores of 150, 40 and 10 out of 200, which is 75, 20 and 5.
		/// </summary>
		public float getWeightedChange(Rarity rarity)
		{
			float raritytScore = 0;
			switch (rarity) {
			case Rarity.Common:
				raritytScore = commonTotal * commonWeight;
				break;
			case Rarity.Rare:
				raritytScore = rareTotal * rareWeight;
				break;
			case Rarity.Legendary:
				raritytScore = legendaryTotal * legendaryWeight;
				break;
			}
			float total = (commonTotal * commonWeight) + (rareTotal * rareWeight) + (legendaryTotal * legendaryWeight);
			return (raritytScore / total) * 100;
		}

		public Rarity getWeightedRarity()
		{
			// A roll in [0,100) below the common share picks Common, below common plus rare picks
			// Rare, and anything else picks Legendary; with a 75/20/5 split, a roll of 80 gives
			// Rare.
			float random = UnityEngine.Random.Range (0f, 100f);
			if (random < getWeightedChange (Rarity.Common)) {
				return Rarity.Common;
			} else if (random >= getWeightedChange (Rarity.Common) && random < (getWeightedChange (Rarity.Common) + getWeightedChange (Rarity.Rare))) {
				return Rarity.Rare;
			} else {
				return Rarity.Legendary;
			}
		}

		/// <summary>
		/// Rarity.None draws a weighted rarity; any other value forces that rarity.
		/// </summary>
		public ContentInfoScriptable getWeightedRandomItem(Rarity triggedRarity = Rarity.None)
		{
			Rarity rarity;
			if (triggedRarity == Rarity.None) {
				rarity = getWeightedRarity ();
			} else {
				rarity = triggedRarity;
			}

			if (rarity == Rarity.Legendary && legendaryEntries.Count > 0) {
				int ranLeg = UnityEngine.Random.Range (0, legendaryEntries.Count);
				return legendaryEntries [ranLeg];
			} else if (rarity == Rarity.Rare && rareEntries.Count > 0) {
				int ranRare = UnityEngine.Random.Range (0, rareEntries.Count);
				return rareEntries [ranRare];
			} else {
				int ranCommon = UnityEngine.Random.Range (0, commonEntries.Count);
				return commonEntries [ranCommon];
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		// Expects a child named Label holding a Text; the countdown writes into it.
		_timeUntilRewardLabel = timeUntilRewardObj.transform.Find("Label").GetComponent<Text>();
	}

	protected override void OnEnable()
	{
		// Init must have run first, so the payout is only scheduled for a laid-out strip.
		if (!_initialized)
			return;

		base.OnEnable();

		closeButton.SetActive(true);
		// Delayed so the popup is on screen before the reward is paid and animated.
		Invoke("GiveReward", 0.65f);
	}

    protected override void OnDisable()
    {
		if (!_initialized)
			return;

		base.OnDisable();

		// Stops the countdown coroutine and any exclamation bubble still running.
		StopAllCoroutines();

		// Reset positions.
		var pos = firstSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition;
		firstSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, pos.y);

		pos = nextSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition;
		nextSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, pos.y);

		pos = nextSetOfDaysAnimatedPanel.GetComponent<RectTransform>().anchoredPosition;
		// The animated panel goes back to x 455, where it starts before the SlideIn trigger moves
		// it.
		nextSetOfDaysAnimatedPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(455f, pos.y);

		// Forces a fresh Init before the next OnEnable.
		_initialized = false;
    }

	public void Init(int day, DateTime nextRewardTime)
	{
		// Ignored while a payout is running, so the strip is not rebuilt during the reward
		// animation.
		if (_state == 1)
			return;

		_day = day;
		_nextRewardTime = nextRewardTime.Copy();

		// UI state.
		closeButton.SetActive(false);
		timeUntilRewardObj.SetActive(false);
		spinButton.SetActive(false);
		exclamationBubble.SetActive(false);

		HideSpinLights();
		HideSparkles();

		// Cycle control.
		SelectActiveSetOfDays(_day);

		// Works out the strip's first day and today's slot from the running day count; e.g. day 7
		// gives cycle 1, cycleDay 2, firstDay 6 and slot 1, and day 10 gives cycle 2, cycleDay 0,
		// firstDay 6 and slot 4.
		int cycle = day / 5;
		int cycleDay = day % 5;

		int firstDay = cycle * 5 + 1;

		// The fifth day of a cycle still belongs to the previous set.
		if (cycle > 0 && cycleDay == 0)
			firstDay -= 5;

		_dayIndex = cycleDay - 1;

		// The fifth day of a cycle gives -1; it is the last slot of the set.
		if (_dayIndex == -1)
		{
			_dayIndex = 4;
		}

		GameObject[] dayObjects = GetDaysFromPanel(_activeSetOfDays);

		SetRunningDayLabels(dayObjects, firstDay);
		SetRunningRewardLabels(dayObjects, firstDay);

		// Past slots get the past background, a check mark and sparkles; today gets the glow and
		// its spin light; later slots get only the future background. All lights and sparkles were
		// switched off above, so only these show.
		for (int i = 0; i < dayObjects.Length; ++i)
		{
			Image baseImage = dayObjects[i].transform.Find("BaseImage").GetComponent<Image>();
			Image glowImage = dayObjects[i].transform.Find("Glow").GetComponent<Image>();
			Image checkMarkImage = dayObjects[i].transform.Find("CheckMark").GetComponent<Image>();
			
			glowImage.enabled = false;
			checkMarkImage.enabled = false;

			if (i < _dayIndex)
			{
				baseImage.sprite = bgPastDay;
				checkMarkImage.enabled = true;
				sparkles[i].enableEmission = true;
			}
			else if (i == _dayIndex)
			{
				baseImage.sprite = bgCurrentDay;
				glowImage.enabled = true;
				glowImage.sprite = underGlowCurrentDay;
				spinLights[i].SetActive(true);
			}
			else if (i > _dayIndex)
			{
				baseImage.sprite = bgFutureDay;
			}
		}

		_initialized = true;
	}

	/// <summary>
	/// Numbers the five slots in order, starting at firstDay.
	/// </summary>
	void SetRunningDayLabels(GameObject[] days, int firstDay)
	{
		for (int i = 0; i < days.Length; ++i)
		{
			var label = days[i].transform.Find("DayLabel").GetComponent<Text>();
			label.text = (firstDay + i).ToString();
		}
	}

	/// <summary>
	/// Fills each slot's reward label and picks today's reward in this order: item day (every fifth
	/// day), then remote hot tickets, then remote tickets, then the fixed coin table. futureOffset
	/// moves the looked-up dates for a strip shown ahead of today.
	/// </summary>
	void SetRunningRewardLabels(GameObject[] dayObjects, int firstDay, int futureOffset = 0)
	{
		for (int i = 0; i < dayObjects.Length; ++i)
		{
			var label = dayObjects[i].transform.Find("RewardLabel").GetComponent<Text>();
			var rewardImage = dayObjects[i].transform.Find("RewardImage").GetComponent<Image>();
			var coinImage = dayObjects[i].transform.Find("Coin").GetComponent<Image>();
			ResetToDefaultSprite(rewardImage);
			ResetToDefaultSprite(coinImage);

			// Get the actual day (today + x days for each of the next in the week)
			DateTime targetDate = new DateTime(GameManager.Instance.today.Year, GameManager.Instance.today.Month, GameManager.Instance.today.Day).AddDays(i - _dayIndex + futureOffset);

			if (GetRewardAmount(firstDay + i) == -1)
			{
				label.text = "?";

				// When it's the item reward
				if (i == _dayIndex)
				{
					_rewardAmount = -1;
					_dailyRewardType = DailyRewardType.Item;
				}
			}
			else if (GetRemoteHotTicketRewardAmount(targetDate) > 0)
			{
				// Reward hot tickets
				rewardImage.sprite = hotTicketRewardSprite;
				rewardImage.SetNativeSize();
				coinImage.sprite = hotTicketSprite;

				if (i == _dayIndex)
				{
					_rewardAmount = GetRemoteHotTicketRewardAmount(targetDate);
					_dailyRewardType = DailyRewardType.HotTickets;
				}

				label.text = GetRemoteHotTicketRewardAmount(targetDate).ToString();
			}
			else if (GetRemoteTicketRewardAmount(targetDate) > 0)
			{
				// Reward tickets
				rewardImage.sprite = ticketRewardSprite;
				rewardImage.SetNativeSize();
				coinImage.sprite = ticketSprite;

				if (i == _dayIndex)
				{
					_rewardAmount = GetRemoteTicketRewardAmount(targetDate);
					_dailyRewardType = DailyRewardType.Tickets;
				}

				label.text = GetRemoteTicketRewardAmount(targetDate).ToString();
			}
			else
			{
				// Reward coins
				if (i == _dayIndex)
				{
					_rewardAmount = GetRewardAmount(firstDay + i);
					_dailyRewardType = DailyRewardType.Coins;
				}

				label.text = GetRewardAmount(firstDay + i).ToString();
			}
		}
	}

	IEnumerator UpdateTimeField()
	{
		while (true)
		{
			var timeNow = GameManager.Instance.GetServerOrDeviceTime();
			var timeUntilReward = new TimeSpan();

			// A reward time that has already passed shows zero instead of a negative span.
			if (DateTime.Compare(_nextRewardTime, timeNow) == -1)
			{
				timeUntilReward = TimeSpan.Zero;
			}
			else
			{
				timeUntilReward = _nextRewardTime - timeNow;
			}

			string textPart = LocalizationManager.Instance.GetString("next_reward_in");
			// Formats the span by building a DateTime from its ticks; e.g. 1 h 2 min 3 s gives
			// 01:02:03.
			string timePart = new DateTime(timeUntilReward.Ticks).ToString("HH:mm:ss");

			_timeUntilRewardLabel.text = textPart + " " + timePart;
			yield return new WaitForSeconds(1f);
		}
	}

	void GiveReward()
	{
        _state = 1;

		// No reward, it's an item day.
		if (_rewardAmount == -1)
		{
			// On item days, the slide to the next five days and the finish both run when the
			// three-second popup ends.
			float popupShowDuration = 3f;
			
			TryGiveRewardItem(popupShowDuration);
            Invoke("SlideInNextSetOf5Days", popupShowDuration);
            Invoke("RewardAnimationFinished", 3f);
		}
		else
		{
			GameManager gameManager = GameManager.Instance;
			
			// Currency days pay at once and finish after two seconds; only coins also play the
			// flying-coin effect.
			if (_dailyRewardType == DailyRewardType.Coins)
			{
				PlayerDataManager.Instance.PlayerData.AddCoins(_rewardAmount, CoinSinkOrSource.DailyReward);
				gameManager.PlayFlyingCoins(_rewardAmount, true);
			}
			else if (_dailyRewardType == DailyRewardType.Tickets)
			{
				PlayerDataManager.Instance.PlayerData.AddEventCurrency(_rewardAmount, EventCurrencySinkOrSource.DailyReward);
			}
			else if (_dailyRewardType == DailyRewardType.HotTickets)
			{
				PlayerDataManager.Instance.PlayerData.AddHotTickets(_rewardAmount, EventCurrencySinkOrSource.DailyReward);
			}

			Invoke("RewardAnimationFinished", 2f);
		}
	}

	void RewardAnimationFinished()
	{
		// Runs at most once per payout, because _state 2 blocks a repeated call.
		if (_state == 2)
			return;

		// The timer appears first and the spin button after it, at 0.3 s and 0.6 s.
		Invoke("ShowTimer", 0.3f);
		Invoke("ShowSpinButton", 0.6f);
		
		GameObject[] dayObjects = GetDaysFromPanel(_activeSetOfDays);
		dayObjects[_dayIndex].transform.Find("CheckMark").GetComponent<Image>().enabled = true;
		
		// A coroutine can't start on an inactive object, so the countdown starts only while the
		// popup is shown.
		if (gameObject.activeSelf)
		{
			StartCoroutine(UpdateTimeField());
		}

		_state = 2;
	}

	void ShowTimer()
	{
		timeUntilRewardObj.SetActive(true);
	}

	void ShowSpinButton()
	{
		spinButton.SetActive(true);
	}

	void ShowExitButton()
	{
		closeButton.SetActive(true);
	}

	public void OnClickExit()
	{
		_state = 0;
		gameObject.SetActive(false);
	}

	public void OnClickCasino()
	{
		OnClickExit();
		MenuHandlerScript.TransitionToNextScreen(Menus.PrizeMachine);
	}

	public void OnClickImageArea()
	{
		// Taps count only after the payout has finished; every third tap shows the bubble and
		// restarts the count.
		if (_state != 2)
			return;

		_clicksOnImageAreacount++;
		if (_clicksOnImageAreacount > 2)
		{
			_clicksOnImageAreacount = 0;
			StartCoroutine(ShowExclamationBubble());
		}
	}

	void SelectActiveSetOfDays(int day)
	{
		firstSetOfDaysPanel.SetActive(false);
		nextSetOfDaysPanel.SetActive(false);
		nextSetOfDaysAnimatedPanel.SetActive(false);

		// Days 1–5 use the first panel; all later days share the next panel.
		if (day <= 5)
		{
			_activeSetOfDays = firstSetOfDaysPanel;
		}
		else
		{
			_activeSetOfDays = nextSetOfDaysPanel;
		}

		_activeSetOfDays.SetActive(true);
	}

	IEnumerator ShowExclamationBubble()
	{
		// Ignores the request while a bubble is already showing, so Show and Hide triggers never
		// overlap.
		if (_showingBubble)
			yield break;

		_showingBubble = true;

		exclamationBubble.SetActive(true);
		var bubbleAnimator = exclamationBubble.GetComponent<Animator>();

		bubbleAnimator.SetTrigger("Show");

		yield return new WaitForSeconds(3f);

		bubbleAnimator.SetTrigger("Hide");

		_showingBubble = false;
	}

	/// <summary>
	/// Relabels the animated strip with the five days after today, dated from tomorrow, then slides
	/// it in while the current strip slides out.
	/// </summary>
	void SlideInNextSetOf5Days()
	{
		GameObject[] activeDayObjects = GetDaysFromPanel(nextSetOfDaysAnimatedPanel);
		SetRunningDayLabels(activeDayObjects, _day + 1);
		SetRunningRewardLabels(activeDayObjects, _day + 1, 5);

		nextSetOfDaysAnimatedPanel.SetActive(true);
		nextSetOfDaysAnimatedPanel.GetComponent<Animator>().SetTrigger("SlideIn");
		_activeSetOfDays.GetComponent<Animator>().SetTrigger("SlideOut");
	}

	/// <summary>
	/// Looks up children named Day1–Day5; a panel missing one throws, because Find returns null.
	/// </summary>
	GameObject[] GetDaysFromPanel(GameObject panel)
	{
		GameObject[] days = new GameObject[5];
		Transform parentTransform = panel.transform;

		days[0] = parentTransform.Find("Day1").gameObject;
		days[1] = parentTransform.Find("Day2").gameObject;
		days[2] = parentTransform.Find("Day3").gameObject;
		days[3] = parentTransform.Find("Day4").gameObject;
		days[4] = parentTransform.Find("Day5").gameObject;

		return days;
	}

	/// <summary>
	/// Every multiple of five is an item day (-1); days 1–4 and 6–9 rise step by step, and any
	/// other day pays 400, e.g. day 11 or 14.
	/// </summary>
	int GetRewardAmount(int day)
	{
		if (day % 5 == 0)
			return -1;

		switch (day)
		{
		case 1:
			return 100;

		case 2:
			return 150;

		case 3:
			return 200;

		case 4:
			return 250;

		case 6:
			return 300;

		case 7:
			return 325;

		case 8:
			return 350;

		case 9:
			return 375;

		default:
			return 400;
		}
	}

	/// <summary>
	/// Returns -1 until remote settings are loaded; callers count only positive amounts as a ticket
	/// reward, so any other value falls through to coins.
	/// </summary>
	int GetRemoteTicketRewardAmount(DateTime targetDate)
	{
		if (!RemoteSettingsManager.Instance.RemoteSettingsLoaded)
			return -1;

		int reward = -1;
		RemoteSettingsManager.Instance.DailyRewardTickets.TryGetValue(targetDate, out reward);
		return Mathf.Max(reward, -1);		// Make sure it's -1 and not other values (when the value can't be found)
	}

	/// <summary>
	/// Follows the same rule as the ticket lookup, but reads the hot-ticket table.
	/// </summary>
	int GetRemoteHotTicketRewardAmount(DateTime targetDate)
	{
		if (!RemoteSettingsManager.Instance.RemoteSettingsLoaded)
			return -1;

		int reward = -1;
		RemoteSettingsManager.Instance.DailyRewardHotTickets.TryGetValue(targetDate, out reward);
		return Mathf.Max(reward, -1);		// Make sure it's -1 and not other values (when the value can't be found)
	}

	/// <summary>
	/// Draws a prize and adds it to the collection, or, if it is already owned, pays a fixed bolt
	/// amount instead. The win popup shows for popupShowDuration only when a sprite was found, but
	/// the reward is granted either way.
	/// </summary>
	void TryGiveRewardItem(float popupShowDuration)
	{
		ContentInfoScriptable ContentInfo = ChooseDailyPrize ();

		Sprite prizeSprite = null;
		string prizeName = string.Empty;
		Vector2 scale = new Vector2(2, 2);

		var duplicate = CheckDuplicate (ContentInfo);
		if (duplicate) {
			prizeSprite = boltReward;
			StringBuilder sb = new StringBuilder ();			
			sb.Append("+");
			sb.Append(GlobalConstants.DUPLICATE_RARE_RARITY_DUST.ToString ());
			sb.Append(" ");
			sb.Append(LocalizationManager.Instance.GetString("bolts"));
			prizeName = sb.ToString ();
			PlayerDataManager.Instance.AddBolts (GlobalConstants.DUPLICATE_RARE_RARITY_DUST, ContentInfo.NameKey);
		} else {

			GameManager.Instance.AddItemToPlayersCollection (ContentInfo.ItemType, ContentInfo.ID, true, true, true, "DailyReward");
			prizeSprite = ResourceManagerMono.Instance.GetBlueItemThumb (ContentInfo.ItemType, ContentInfo.ID);
			prizeName = ContentInfo.LocalizationKey;

			if (ContentInfo.ItemType == ItemType.Level) {
				scale = new Vector2(2, 2);
			}

			// Helmets get a scale of 6; every other prize keeps 2.
			if (ContentInfo.ItemType == ItemType.Helmet) {
				scale = new Vector2 (6, 6);
			}
		}

		if (prizeSprite != null)
		{
			var winPopup = MenuHandlerScript.GetPopup(Popups.WinPopup);
			winPopup.Init (LocalizationManager.Instance.GetString ("you_got"), LocalizationManager.Instance.GetString (prizeName), string.Empty, string.Empty, string.Empty,
				prizeSprite, scale, null, null, popupShowDuration);
			
			MenuHandlerScript.ShowPopup(winPopup, true, false);
		}
	}

	void HideSpinLights()
	{
		for(int i = 0; i < spinLights.Length; ++i)
		{
			spinLights[i].SetActive(false);
		}
	}

	private void ResetToDefaultSprite(Image image)
	{
		if (!_defaultSprites.ContainsKey(image))
		{
			_defaultSprites[image] = image.sprite;
			_defaultSizes[image] = image.rectTransform.sizeDelta;
			return;
		}
		image.sprite = _defaultSprites[image];
		image.rectTransform.sizeDelta = _defaultSizes[image];
	}

	void HideSparkles()
	{
		for(int i = 0; i < sparkles.Length; ++i)
		{
			sparkles[i].enableEmission = false;
		}
	}

	/// <summary>
	/// Pools every car, helmet and arena unlocked by the slot machine and draws one weighted by
	/// rarity; forcedRarity skips the rarity roll.
	/// </summary>
	ContentInfoScriptable ChooseDailyPrize(Rarity forcedRarity = Rarity.None)
	{
		weighting g = new weighting ();

		ContentInfoScriptable[] cars = ResourceManagerMono.Instance.GetCarContentInfos (new UnlockedBy[]{ UnlockedBy.SlotMachine} );
		ContentInfoScriptable[] helmets = ResourceManagerMono.Instance.GetHelmetContentInfos (new UnlockedBy[]{ UnlockedBy.SlotMachine});
		ContentInfoScriptable[] levels = ResourceManagerMono.Instance.GetArenaContentInfos (new UnlockedBy[]{ UnlockedBy.SlotMachine});

		for (int i = 0; i < cars.Length; i++) {
			g.addToRarityGroup (cars [i]);
		}

		for (int i = 0; i < helmets.Length; i++) {
			g.addToRarityGroup (helmets [i]);
		}

		for (int i = 0; i < levels.Length; i++) {
			g.addToRarityGroup (levels [i]);
		}

		ContentInfoScriptable rewardItem = g.getWeightedRandomItem (forcedRarity);      
		return rewardItem;
	}

	/// <summary>
	/// Checks the owned id list for the prize's type; types other than car, helmet and level never
	/// count as duplicates.
	/// </summary>
	bool CheckDuplicate(ContentInfoScriptable prize)
	{
		GameManager gameManager = GameManager.Instance;

		if (prize.ItemType == ItemType.Car) {
			if (PlayerDataManager.Instance.PlayerData.openCarIds.Contains (prize.ID)) {
				return true;
			}
		} else if (prize.ItemType == ItemType.Helmet) {
			if (PlayerDataManager.Instance.PlayerData.openHelmetIds.Contains (prize.ID)) {
				return true;
			}
		} else if (prize.ItemType == ItemType.Level) {
			if (PlayerDataManager.Instance.PlayerData.openLevelIds.Contains (prize.ID)) {
				return true;
			}
		}

		return false;
	}
}
