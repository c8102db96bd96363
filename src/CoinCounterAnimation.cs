/*
 * Animates a UI coin total toward the coins stored in PlayerDataManager. PlayCoins fixes the
 * number to count from, launches flying coin particles and schedules StartUpdating 0.7 seconds
 * later. StartUpdating switches to CounterStarted, shakes the coin icon and shows the plus-coins
 * text. Update then steps the shown number toward the stored total each frame and goes back to
 * NotStarted when they match. _counterValue holds the shown number and _state the phase, shared by
 * all these methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinCounterAnimation : MonoBehaviour
{
	private Text _text;

	public Text plusCoinsText;

	private int _amount;
	private int _amountFromplayCall;
	/// <summary>
	/// -1 marks a value not yet read; Start and PlayCoins replace it with the stored coin total.
	/// </summary>
	private int _counterValue = -1;
	private int _playerDataValue = -1;

	/// <summary>
	/// Only CounterStarted lets Update move the shown number; ParticlesStarted waits for the
	/// scheduled StartUpdating.
	/// </summary>
	private enum CounterState
	{
		NotStarted,
		ParticlesStarted,
		CounterStarted
	}

	private int _frame = 0;

	private CounterState _state = CounterState.NotStarted;
	private bool _updating = false;
	private bool _overrideAmount = false;
	private bool _hasStarted = false;

	public Transform _flyingCoins;

	private ParticleSystem _particles;
	private ParticleAttraction _particleAttraction;

	public Transform coinImage;
    public RectTransform bg;
    public float baseWidth = 50.0f;
	public float coinAmountMultiplier = 2.5f;
	public float coinLargeAmountLimiter = 5.0f;

    public Transform IAPButton;

	bool _isRunning = true;

	void Awake ()
	{
		if (_flyingCoins != null) {
			_particles = _flyingCoins.GetComponent<ParticleSystem>();
			_particleAttraction = _flyingCoins.GetComponent<ParticleAttraction>();
		}
	}

	// Use this for initialization
	void Start () {
		_text = GetComponent<Text>();

		if (SingletonBase<PlayerDataManager>.Instance.PlayerData == null || _text == null) {
			return;
		}

		// Only an idle counter takes the stored total here, so a PlayCoins call made before Start
		// keeps its starting value.
		if (_state == CounterState.NotStarted) {
			_counterValue = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins;
		}
		_playerDataValue = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins;

		UpdateText();
	}

	private void OnEnable()
	{
		MenuScreenBase.EnteredMenu += new MenuScreenBase.EnteredMenuEventHandler(EnteredMenu);
	}

	private void OnDisable()
	{
		MenuScreenBase.EnteredMenu -= new MenuScreenBase.EnteredMenuEventHandler(EnteredMenu);
	}

	void EnteredMenu()
	{
		if (_state == CounterState.NotStarted && _text != null) {
			_text.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins.ToString();
		}
	}

	void UpdateText()
	{
		if (_text != null) {
			_text.text = _counterValue.ToString();
		}
	}

	/// <summary>
	/// With a nonzero amount the count starts that far below the stored total: 500 coins and amount
	/// 50 show 450, then count up. With amount 0, the gain is how far the stored total exceeds the
	/// shown number. Particles and the delayed count run only for a positive amount with showCoins
	/// set.
	/// </summary>
	public void PlayCoins(int amount = 0, bool showCoins = true)
	{

		if (SingletonBase<PlayerDataManager>.Instance.PlayerData == null) {
			return;
		}

		if (_counterValue == -1) {
			_counterValue = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins;
		}

		if (amount != 0) {
			_counterValue = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins - amount;
		} else {
			amount = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins - _counterValue;
		}

		UpdateText();

		if (amount > 0 && showCoins) {
			ShowCoinUpdate coinUpdate = plusCoinsText.GetComponent<ShowCoinUpdate>();
			if (coinUpdate.isActiveAndEnabled) {
                coinUpdate.Reset();
            }
			_amount = amount;
			_amountFromplayCall = _amount;
			Invoke("StartUpdating", 0.7f);
			_state = CounterState.ParticlesStarted;
			StartCoins(amount);
		} else {
			// A zero or negative change, or showCoins false, skips particles and starts counting
			// at once; a loss counts down.
			_state = CounterState.CounterStarted;
		}


	}

	// Update is called once per frame
	void Update () {
		if (SingletonBase<PlayerDataManager>.Instance.PlayerData == null || _text == null) {
			return;
		}
		_playerDataValue = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins;
		if (_state == CounterState.CounterStarted) {
			// The step is one 26th of the gap, at least 1. A gap of 100 moves 3 per frame and any
			// gap under 52 moves 1, so the step never exceeds the gap and the count never
			// overshoots.
			int counter = Mathf.Abs(_counterValue - _playerDataValue);
			int div = counter / 26;
			div = Mathf.Max(div, 1);
			if (_playerDataValue > _counterValue)
				_counterValue += div;
			else if (_playerDataValue < _counterValue)
				_counterValue -= div;
			else
				_state = CounterState.NotStarted;

			UpdateText();
		}
	}

	void StopShaking()
	{
		coinImage.GetComponent<CoinAnimation>().SetShaking(false);
	}

	void StartUpdating()
	{
    		_state = CounterState.CounterStarted;
        	if (_amount != 0) {
        		if (coinImage != null) {
        			coinImage.GetComponent<CoinAnimation>().StartShaking();
        		}

        		if (plusCoinsText != null && _amountFromplayCall == 0) {
        			plusCoinsText.GetComponent<ShowCoinUpdate>().Show(_amount);
        		}
        		_amount = 0;
        	}

    		if (plusCoinsText != null && _amountFromplayCall != 0) {
    			plusCoinsText.GetComponent<ShowCoinUpdate>().Show(_amountFromplayCall);
    		}

    		_amountFromplayCall = 0;
    	}

	void StartCoins(int amount)
	{
		if (_flyingCoins != null && _particles != null) {

			if (SingletonBase<GameManager>.Instance.activeScene == Utils.Scenes.Menu) {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("Moneybang_ver2_bip", true);
			}
			// About 2.5 particles per coin by default, growing only by a square root past 100 and
			// clamped to 5–400. 20 coins give 50; 100 coins give 250 raw, which becomes 100 +
			// sqrt(150) × 5 ≈ 161; 1 coin is raised to 5.
			int particleAmount = (int)(amount * coinAmountMultiplier);
			if (particleAmount > 100) {
				particleAmount = (int)(100 + Mathf.Sqrt((particleAmount - 100)) * coinLargeAmountLimiter);
			}
			particleAmount = Mathf.Clamp(particleAmount, 5, 400);

			// The rate is a struct copy, so the changed value must be assigned back to the
			// emission module to take effect.
			var em = _particles.emission;
			var rate = em.rate;
			rate.constantMax = particleAmount;
			em.rate = rate;

			_particles.Play();
		}
	}
}
