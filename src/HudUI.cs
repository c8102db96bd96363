/*
 * Drives the in-round timer texts. One text serves either a sudden-death countdown or a mission
 * clock, another shows the multiplayer start countdown, and a pause label overlays both. While
 * enabled, it reacts to scene and multiplayer tick events. When the server's sudden-death count
 * reaches five, it broadcasts a call that starts a local coroutine, which feeds the same tick
 * handler from its own clock. Pausing saves the timer's visibility and text and cancels any
 * scale-out; resuming restores them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Networking;

public partial class HudUI : MonoBehaviour
{
	public Text suddenDeathTimer; // also used for missions time
	public Text mpCountdownTimer;
	public GameObject pauseText;

	private bool _timerUsedForMissions; // if missions are being played

	/// <summary>
	/// Set when the game ends, errors or the mission clock goes negative; it blocks re-showing the
	/// timer until the next game or round start.
	/// </summary>
	private bool _keepSuddenDeathTimerHidden;
	private RectTransform suddenDeathTimerRt;
	private Coroutine _scaleDownCoroutine;
	private bool _activeBeforePause;
	private string _textBeforePause;

	private Coroutine _suddenDeathCountdownRoutineClient;

	/// <summary>
	/// Caches the timer's starting scale so later code can restore it after ScaleOut shrinks it.
	/// </summary>
	void Awake()
	{
		suddenDeathTimerRt = suddenDeathTimer.gameObject.GetComponent<RectTransform>();
		suddenDeathTimerOriginalScale = suddenDeathTimerRt.localScale;
		suddenDeathTimer.color = new Color32(0, 198, 88, 255);
	}

	void OnEnable()
	{
		_timerUsedForMissions = false;
		
		BaseScene.SuddenDeathTimerTick += SuddenDeathTimerTick;
		BaseScene.MissionTimerTick += MissionTimerTick;
		BaseScene.GameStateChanged += GameStateChanged;
		MultiplayerScene.CountdownTick += CountdownTick;
		Multiplayer.StartSuddenDeathTimer += StartSuddenDeathCountdown;

		if (SingletonBase<GameManager>.Instance.selectedGameMode == Utils.GameMode.TimeAttack)
		{
			suddenDeathTimer.gameObject.SetActive(false);
			suddenDeathTimer.text = string.Empty;
			_timerUsedForMissions = true;
		}
	}

	void OnDisable()
	{
		BaseScene.SuddenDeathTimerTick -= SuddenDeathTimerTick;
		BaseScene.MissionTimerTick -= MissionTimerTick;
		BaseScene.GameStateChanged -= GameStateChanged;
		MultiplayerScene.CountdownTick -= CountdownTick;
		Multiplayer.StartSuddenDeathTimer -= StartSuddenDeathCountdown;
	}

	/// <summary>
	/// Handles one sudden-death second: the timer is hidden above 5, shows numbers with a beep from
	/// 5 to 0, shows the localized sudden-death text at -1, shrinks out at -2, and does nothing
	/// below -2.
	/// </summary>
	private void SuddenDeathTimerTick(int secondsLeft)
	{
		if (_timerUsedForMissions)
			return;

		int countdownStartSeconds = 5;

		// Only the server triggers the client-side countdown, once, when the count reaches 5.
		if(NetworkServer.active && secondsLeft == countdownStartSeconds)
		{
			SingletonBase<GameManager>.Instance.multiplayerSettings.player.CallRpcStartSuddenDeathCountdown(countdownStartSeconds);
		}

		if (secondsLeft > countdownStartSeconds)
		{
			if (suddenDeathTimer.gameObject.activeSelf)
			{
				suddenDeathTimer.gameObject.SetActive(false);
			}
		}
		else if (secondsLeft >= -2)
		{
			if (!suddenDeathTimer.gameObject.activeSelf && !_keepSuddenDeathTimerHidden)
			{
				suddenDeathTimer.gameObject.SetActive(true);
				suddenDeathTimerRt.localScale = suddenDeathTimerOriginalScale;
				Debug.Log("Orig Scale: " + suddenDeathTimerRt.localScale);
			}

			if (secondsLeft == -1)
			{
				suddenDeathTimer.text = SingletonBase<LocalizationManager>.Instance.GetString("sudden_death");
			}
			else if (secondsLeft == -2)
			{
				_scaleDownCoroutine = StartCoroutine(ScaleOut());
			}
			else if (secondsLeft <= countdownStartSeconds)
			{
				// Only values 0 to 5 reach here, since larger values and -1 and -2 are handled
				// above.
				suddenDeathTimer.text = secondsLeft.ToString();
				SingletonBase<AudioManager>.Instance.FXPlayOneShot("beep3");
			}			
		}

	}

	/// <summary>
	/// Shows 3 and above in red, 2 in orange, 1 in yellow, and 0 as the localized go text in the
	/// same green Awake gives the sudden-death timer; negative values hide it.
	/// </summary>
	private void CountdownTick(int secondsLeft)
	{
		if (secondsLeft < 0 && mpCountdownTimer.gameObject.activeSelf)
		{
			mpCountdownTimer.gameObject.SetActive(false);
		}

		if (secondsLeft >= 0)
		{
			if (!mpCountdownTimer.gameObject.activeSelf)
			{
				mpCountdownTimer.gameObject.SetActive(true);
			}

			if (secondsLeft >= 3)
			{
				mpCountdownTimer.color = new Color32(255, 52, 52, 255);
			}
			else if (secondsLeft == 2)
			{
				mpCountdownTimer.color = new Color32(255, 152, 52, 255);
			}
			else if (secondsLeft == 1)
			{
				mpCountdownTimer.color = new Color32(255, 248, 52, 255);
			}
			else
			{
				mpCountdownTimer.color = new Color32(0, 198, 88, 255);
			}

			if (secondsLeft == 0)
			{
				mpCountdownTimer.text = SingletonBase<LocalizationManager>.Instance.GetString("go");
			}
			else
			{
				mpCountdownTimer.text = secondsLeft.ToString();
			}
		}
	}

	public void ShowPauseText()
	{
		// Pausing mid scale-out counts as hidden, so on resume the timer ends hidden, just as
		// ScaleOut would have left it.
		if (suddenDeathTimer.gameObject.activeSelf && _scaleDownCoroutine == null)
		{
			_activeBeforePause = true;
			_textBeforePause = suddenDeathTimer.text;
		}
		else
		{
			_activeBeforePause = false;
			suddenDeathTimer.gameObject.SetActive(true);
		}

		// stop coroutine of hidding timer
		if (_scaleDownCoroutine != null)
		{
			StopCoroutine(_scaleDownCoroutine);
			_scaleDownCoroutine = null;
		}

		//Set original scale if animation is paused mid way
		suddenDeathTimerRt.localScale = suddenDeathTimerOriginalScale;

		pauseText.SetActive(true);
		pauseText.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("paused");
	}

	public void HidePauseText()
	{
		if (_activeBeforePause)
		{
			suddenDeathTimerRt.localScale = suddenDeathTimerOriginalScale;
			suddenDeathTimer.text = _textBeforePause;
		}
		else
		{
			suddenDeathTimer.gameObject.SetActive(false);
		}

		pauseText.SetActive(false);
	}

	/// <summary>
	/// Any mission tick switches the shared text to mission use until the next OnEnable, so
	/// SuddenDeathTimerTick stops touching it.
	/// </summary>
	private void MissionTimerTick(int secondsLeft)
	{
		_timerUsedForMissions = true;

		if (!suddenDeathTimer.gameObject.activeSelf && !_keepSuddenDeathTimerHidden)
		{
			suddenDeathTimer.gameObject.SetActive(true);
		}

		// A negative count hides the timer until a game or round start clears the flag.
		if (secondsLeft < 0)
		{
			_keepSuddenDeathTimerHidden = true;
			suddenDeathTimer.gameObject.SetActive(false);
		}

		if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.ShowTimer)
		{
			suddenDeathTimer.text = secondsLeft.ToString();
		}
		else
		{
			suddenDeathTimer.text = string.Empty;
		}

		// Seconds survived is the mission's win time minus the time left; for example, WinTime 60
		// with 45 left gives 15.
		if(SingletonBase<MissionManager>.Instance.Mission != null)
			SingletonBase<GameManager>.Instance.secondsSurvided = (int)(SingletonBase<MissionManager>.Instance.Mission.WinTime - secondsLeft);
	}

	private void GameStateChanged(GameStateEvent gameStateEvent)
	{
		if (gameStateEvent == GameStateEvent.GameEnded || gameStateEvent == GameStateEvent.Error)
		{
			_keepSuddenDeathTimerHidden = true;
			suddenDeathTimer.gameObject.SetActive(false);

			// Stops the client countdown so it no longer feeds ticks, and their beeps, after the
			// game ends.
			if(_suddenDeathCountdownRoutineClient != null)
			{
				StopCoroutine(_suddenDeathCountdownRoutineClient);
			}
		}
		else if (gameStateEvent == GameStateEvent.GameStarted || gameStateEvent == GameStateEvent.RoundStarted)
		{
			_keepSuddenDeathTimerHidden = false;
		}
	}

	void StartSuddenDeathCountdown(int timer)
	{
		_suddenDeathCountdownRoutineClient = StartCoroutine(SuddenDeathCountdownClientSide(timer));
	}

	/// <summary>
	/// Starting from timer 5, previousTime is 6, so the first frame ticks 5. Later ticks fire as
	/// Mathf.Ceil crosses each integer (timer 3.99 still shows 4), down to -4, and the loop ends
	/// once the timer reaches -5.
	/// </summary>
	IEnumerator SuddenDeathCountdownClientSide(float timer)
	{
		// previousTimer should be ahead of the timer, so when we start the loop it will show the correct number
		int previousTime = (int)(timer + 1);

		while (timer > -5)
		{
			int newTime = (int)Mathf.Ceil(timer);

			if (newTime != previousTime)
			{
				SuddenDeathTimerTick(newTime);
				previousTime = newTime;
			}

			// this is a fix to quickly setup the job at the start, it's using 1 instead of 1.5 because the timer sometimes stutters
			if (Time.unscaledDeltaTime < 1) {
				timer -= Time.unscaledDeltaTime;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Shrinks x and y by 0.05 at the end of each frame, taking about 20 frames from scale 1. It
	/// then hides the timer and clears the handle, so ShowPauseText sees that no scale-out is
	/// running.
	/// </summary>
	IEnumerator ScaleOut()
	{
		Vector3 targetScale = new Vector3(.05f, .05f, 0);

		while (suddenDeathTimerRt.localScale.x > 0)
		{
			suddenDeathTimerRt.localScale -= targetScale;

			yield return new WaitForEndOfFrame();
		}

		suddenDeathTimer.gameObject.SetActive(false);
		_scaleDownCoroutine = null;
	}
}
