/*
 * Drives the boss-raid screen: a throttled countdown timer, the boss health bar and text, one icon
 * per boss car that dims as cars are used, and the end-of-round result. While enabled it listens
 * to the scene's static game-state event, and each frame it reads shared state from the player
 * data, match settings and mission managers. When a round ends it either shows the reward slider,
 * whose callbacks lead to the victory message, or goes straight to an out-of-cars or boss-escaped
 * message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RaidBossUI : MonoBehaviour
{
	[SerializeField]
	private Text _playTimeText;

	[SerializeField]
	private ParticleSystem _timeRunningLowEffect;

	[SerializeField]
	private Animator _timerAnimation;

	[SerializeField]
	private Text _healthText;

	[SerializeField]
	private Image _healthBar;

	[SerializeField]
	private GameOverMessageBox _messageBox;

	[SerializeField]
	private Image[] _cars;	

	[SerializeField]
	private GameObject _replayPanel;

	[SerializeField]
	private SliderPanel _sliderPanelScript;

	private int currentCar;

	/// <summary>
	/// Starts at -1 so the first Update rebuilds the icons; after that it holds the car index the
	/// icons were last drawn for.
	/// </summary>
	private int _previousCarIndex = -1;
    [SerializeField]
    private Color activeTimerColor;

    [SerializeField]
    private Color inActiveTimerColor;


	[SerializeField]
	private GameObject carDisappearEffect;

	public enum GameOverReason
	{
		Victory,
		BossEscaped,
		OutOfCars
	};

	private float lastUpdate;
	private float updateRate = 0.25f;
    private int oldIntPlayTime = 90;

	private void OnEnable()
	{
		// The static events keep references to these handlers, so OnDisable removes them again.
		BaseScene.PlayerScored += PlayerScored;
		BaseScene.GameStateChanged += GameStateChanged;

		if( ! GameManager.Instance.VideoRecordingManager.videoRecorder.IsSupported() ) {
			_replayPanel.SetActive(false);
		}

		SetCarIcons();
	}

	private void OnDisable()
	{
		BaseScene.PlayerScored -= PlayerScored;
		BaseScene.GameStateChanged -= GameStateChanged;
	}

	private void SetCarIcons() {
		int i = 0;
		int[] cars = PlayerDataManager.Instance.GetBossCars();

		foreach (int carIndex in cars) {
			// A car index of 0 is looked up as 1. Icons before the last drawn index are dimmed,
			// the icon at that index fades out, and later icons stay full white. _cars needs at
			// least as many images as there are boss cars.
			CarContentInfoScriptable CarInfo = ResourceManagerMono.Instance.GetCarContentInfo(carIndex != 0? carIndex : 1);  
			_cars[i].sprite = CarInfo.Thumb;

			if (_previousCarIndex > i) {
				_cars[i].color =new Color(0,0,0,0.5f);
			} else if (_previousCarIndex == i) {
				StartCoroutine(FadeCar(_cars[i]));
			} else {
				_cars[i].color = new Color(1,1,1,1);
			}
			i++;
		}
	}

	/// <summary>
	/// Fades over half a second, since t drops by twice the frame time. After 0.25 s the icon is
	/// mid grey at alpha 0.75, and it ends at the same dimmed black used for earlier cars.
	/// </summary>
	private IEnumerator FadeCar(Image car) {
		Color c = Color.white;
		float t = 1f;

		GameObject effect = Instantiate(carDisappearEffect, car.rectTransform.position, Quaternion.identity) as GameObject;
		effect.transform.parent =car.transform;

		while(t > 0) {
			t -= Time.deltaTime * 2f;
			c.r = c.g = c.b = t;
			c.a = 0.5f + t/2;
			car.color = c;
			yield return null;
		}
		car.color = new Color(0,0,0,0.5f);
	}

	private void Update()
	{
		if (Time.time > lastUpdate + updateRate) {
			// Adding the rate instead of taking the current time keeps a fixed 0.25 s cadence; if
			// the timer falls behind, it catches up one step per frame.
			lastUpdate += updateRate;
			UpdatePlayTime();
		}

		_healthBar.fillAmount = ((float)PlayerDataManager.Instance.RaidBossInfo.health / (float)PlayerDataManager.Instance.RaidBossInfo.MaxHealth);
		_healthText.text = PlayerDataManager.Instance.RaidBossInfo.health + "/" +  PlayerDataManager.Instance.RaidBossInfo.MaxHealth;

		// SetCarIcons runs before the index is updated, so the car that was just replaced is the
		// one that fades.
		if (_previousCarIndex !=  MatchSettings.Instance.P1CarIndex)
		{
			SetCarIcons();
			_previousCarIndex = MatchSettings.Instance.P1CarIndex;
		}
	}

	private void UpdatePlayTime() {
		if (MissionManager.Instance.IsEventRunning) {
            float timeF = MissionManager.Instance.EventTime;
            // The shown time is three seconds less than the event time, floored at 0, so an event
            // time of 8.7 shows 5. The low-time effect fires each time the shown value changes
            // while below 6. oldIntPlayTime starts at 90, so the first value below 6 triggers it.
            int intTime = Mathf.Max((int)timeF - 3, 0);
            if(intTime < 6 && intTime != oldIntPlayTime) {
                _timeRunningLowEffect.Play();
                _timerAnimation.Play("pop");
            }
            oldIntPlayTime = intTime;
            _playTimeText.text = "" + intTime;
            _playTimeText.color = (intTime > 0 ? activeTimerColor : inActiveTimerColor);
		} else {
			_playTimeText.color = inActiveTimerColor;
		}
	}

	private void GameStateChanged(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent)
		{
		case GameStateEvent.RoundStarted:
			_healthBar.transform.parent.parent.gameObject.SetActive(true);
			HideGameOver();
			PlayerDataManager.Instance.SetRaidBossUnavailable();
			break;
		case GameStateEvent.RoundEnded:
			bool completed = MissionManager.Instance.IsCurrentlyComplete();
			if (completed)
			{
				_healthBar.transform.parent.parent.gameObject.SetActive(false);
				Slider s = _sliderPanelScript.missionCompleteBar;
				string _reward = LocalizationManager.Instance.GetString("choose_reward");
				s.Init("", _reward);
				ChooseMissionReward cbs = _sliderPanelScript.missionCompleteBar.GetComponent<ChooseMissionReward>();
                cbs.NormalCallback = () =>
                {
                    _sliderPanelScript.gameObject.SetActive(false);
                    GameOver(GameOverReason.Victory);
                };
                cbs.DoubleCallback = () =>
                {
                    _sliderPanelScript.gameObject.SetActive(false);
                    GameOver(GameOverReason.Victory);
                };
                _sliderPanelScript.RunSlideAction(new SliderPanel.SlideAction(_sliderPanelScript.missionCompleteBar, SliderPanel.Animations.slideInFromRight, 0.7f, _sliderPanelScript.position3));
			}
			else
			{
				// A failed round ends as out of cars when the player's car index is above 3, and
				// otherwise as the boss escaping.
				if (MatchSettings.Instance.GetP1CarIndex() > 3)
				{
					GameOver(GameOverReason.OutOfCars);

				}
				else
				{
					GameOver(GameOverReason.BossEscaped);
				}
			}
			break;
		case GameStateEvent.GameStarted:
			HideGameOver();
			break;
		case GameStateEvent.GameEnded:
			break;
		}
	}

	private void PlayerScored(int player, int score, bool playerWon)
	{
	}

    public void HideGameOver() {
		if (_messageBox.gameObject.activeInHierarchy) {
			_messageBox.gameObject.SetActive(false);
		}
    }

	public void GameOver(GameOverReason reason)
	{
		string message = "";
		string subtext = "";

		MissionManager.Instance.ToggleEventTimer(false);

		switch (reason)
		{
		case GameOverReason.Victory:
			int laststage = PlayerDataManager.Instance.RaidBossInfo.LastCompletedStage;
			// More stages remain while the next stage number is below the stage count. With
			// LastCompletedStage 0 and StageCount 3, the phase message is shown with 1; at stage 2
			// the win message is shown.
			if (laststage + 1 < PlayerDataManager.Instance.RaidBossInfo.StageCount) {
				message = LocalizationManager.Instance.GetFormattedString("phase_x_completed", (PlayerDataManager.Instance.RaidBossInfo.LastCompletedStage + 1).ToString());
				subtext = LocalizationManager.Instance.GetString("return_to_lobby_for_next_phase");
			} else {
				message = LocalizationManager.Instance.GetString("you_win");
				subtext = "";
			}
			break;
		case GameOverReason.BossEscaped:
			message = LocalizationManager.Instance.GetString("boss_escaped");
			subtext = LocalizationManager.Instance.GetString("almost_had_it");
			break;
		case GameOverReason.OutOfCars:
			message = LocalizationManager.Instance.GetString("out_of_cars");
			subtext = LocalizationManager.Instance.GetString("almost_had_it");
			break;
		default:
			break;
		}

		_messageBox.Show(message, subtext);
	}

	public void PlayLastRecording() {
		GameManager.Instance.VideoRecordingManager.videoRecorder.PlayLastRecording();
	}
}
