/*
 * Drives an on-screen coin or key counter that eases its displayed number toward the player's
 * saved amount, plus a reward sequence started by runGetAnimation. That sequence waits, flies
 * itemToGet from a given screen point onto the counter, then pops itemImage's scale, with
 * _getState stepping 1, 2, 3 and back to 0. While the flight runs the counter holds still; once it
 * lands, Update resumes counting.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CoinUpdater : MonoBehaviour
{
	private Text _text;
	[HideInInspector]
	public Text plusCoinsText;
	private int _frame = 0;
	private bool _updating = false;
	public Utils.Currency currency = Utils.Currency.Coins;

	private bool _runningGetAnimation = false;
	public GameObject itemToGet;
	public GameObject itemImage;
	private float _getWaitTime = 0.2f;
	private float _getRunTime = 0.5f;
	private float _getTimer = 0f;
	private int _getState = 0;
	[HideInInspector]
	public int getAmount = 1;
	private float _itemPopAnimationTime = 0.3f;
	private bool _overrideAmount = false;
	private bool _hasShownPlusCoins = false;
	private bool _hasStarted = false;
	private float _itemStartScale = 1f;

	[HideInInspector] public Transform _flyingCoins;
	private ParticleSystem _particles;
	private ParticleAttraction _particleAttraction;
	[HideInInspector] public Transform coinImage;
	[HideInInspector] public RectTransform bg;
	[HideInInspector] public Transform IAPButton;
	private int _amount = 0;
	public float baseWidth = 50f;
	public float coinAmountMultiplier = 2.5f;
	public float coinLargeAmountLimiter = 5;

	void Start()
	{
		_text = GetComponent<Text>();
		// _overrideAmount is set by runGetAnimation, so a Start that runs after it keeps the
		// reduced starting value instead of jumping to the final key count.
		if(!_overrideAmount && currency == Utils.Currency.Keys)
		{
			_text.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.keys.ToString();
		}
	}

	void Update()
	{
		if(SingletonBase<PlayerDataManager>.Instance.PlayerData == null || _text == null)
		{
			return;
		}


		int _playerAmount = 0;

		if (currency == Utils.Currency.Coins)
			_playerAmount = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins;
		else
			_playerAmount = SingletonBase<PlayerDataManager>.Instance.PlayerData.keys;
		
		// The displayed text doubles as the counter's state, so it must always hold a plain
		// integer for int.Parse.
		int _amountDisplayed = int.Parse(_text.text);

		if(!_runningGetAnimation)
		{
			// Keys always count; coins count only while _updating is set.
			if (currency == Utils.Currency.Keys && !_updating)
				_updating = true;
				

			if(_updating)
			{
				// New key and coin counter animation. (down and up)
				int _diff = Mathf.Abs(_amountDisplayed - _playerAmount);

				// The step is a 26th of the remaining gap, at least 1, recomputed every frame, so
				// the count starts fast and slows near the end: a gap of 260 moves 10 first, and
				// gaps under 52 move one at a time.
				int _increment = Mathf.Max(_diff / 26, 1);  
				if(_playerAmount > _amountDisplayed)
					_text.text = (_amountDisplayed + _increment).ToString();
				
				else if(_playerAmount < _amountDisplayed)
					_text.text = (_amountDisplayed - _increment).ToString();
				
				else
				{
					_updating = false;
					_hasShownPlusCoins = false;
					_hasStarted = false;
				}

			}

			_frame++;

			if(_getState == 3)
			{
				_getTimer += Time.deltaTime;
				if(_getTimer >= _itemPopAnimationTime)
				{
					_getTimer = _itemPopAnimationTime;
					_getState = 0;
				}
				// Over 0.3 s the scale rises from 1 to 1.5 times the landing scale at 0.15 s and
				// back to 1; clamping the timer ends it exactly at the start scale.
				float _scalar = 1f + Mathf.PingPong(_getTimer, _itemPopAnimationTime * 0.5f) / (_itemPopAnimationTime * 0.5f ) * 0.5f;
				itemImage.transform.localScale = new Vector3(_scalar * _itemStartScale, _scalar * _itemStartScale, 1f);
			}
		}
		else
		{
			if(_getState == 1)
			{
				_getTimer -= Time.deltaTime;
				if(_getTimer <= 0f)
				{
					// After the 1.2 s wait the timer is reloaded with the 0.5 s flight time.
					_getTimer = _getRunTime;
					_getState = 2;
				} 
	
			}
			
			if(_getState == 2)
			{
				_getTimer -= Time.deltaTime;
				if(_getTimer <= 0f)
				{
					_getState = 3;
					_runningGetAnimation = false;
					_getTimer = 0f;
					_itemStartScale = itemImage.transform.localScale.x;
					itemToGet.SetActive(false);
				}
				Vector2 _startPosition = GetComponent<RectTransform>().position;
				float _startTime = 1f - (_getTimer / (_getRunTime));
				// Cosine easing: progress 0, 0.5 and 1 map to 0, 0.5 and 1, with a slow start and
				// a slow end.
				_startTime = 0.5f - Mathf.Cos(_startTime * 3.1415927f) * 0.5f;
				
				itemToGet.GetComponent<RectTransform>().position = 
					new Vector2(Mathf.Lerp(_getItemStartPosition.x, _startPosition.x, _startTime), Mathf.Lerp(_getItemStartPosition.y, _startPosition.y, _startTime));
			}
		}
	}

	public void runGetAnimation(Vector2 startPosition)
	{
		_runningGetAnimation = true;
		_getRunTime = 0.5f;
		_getWaitTime = 1.2f;
		_getTimer = _getWaitTime;
		_getState = 1;
		
		itemToGet.GetComponent<RectTransform>().position = startPosition;
		_getItemStartPosition = itemToGet.GetComponent<RectTransform>().position;
		
		itemToGet.SetActive(true);
		
		if(_text == null)
		{
			_text = GetComponent<Text>();
		}
		
		if(currency == Utils.Currency.Coins)
		{
			// The counter is set back by getAmount so the later count-up shows the reward
			// arriving.
			_text.text = (SingletonBase<PlayerDataManager>.Instance.PlayerData.coins - getAmount).ToString();
		}
		else if (currency == Utils.Currency.Keys)
		{
			_text.text = (SingletonBase<PlayerDataManager>.Instance.PlayerData.keys- getAmount).ToString();
		}
		
		_overrideAmount = true;
	}
}
