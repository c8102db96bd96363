/*
 * Shows the player's balance of one chosen currency and animates each change to it. OnEnable
 * subscribes OnValueChanged to the PlayerDataManager change event for the chosen currency, and
 * OnDisable removes it. The currency must therefore be set before the object is enabled for each
 * subscribe to be undone. Each change rewrites the count text from the singleton's PlayerData,
 * then a coroutine counts the signed delta up on a second label and fades it out. A tap stores the
 * shop tab on GameManager and asks the parent MenuHandler to move to the shop screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuCurrencyCounter : MonoBehaviour
{
    [SerializeField]
    private Text _currencyCountText;
    [SerializeField]
    private Text _currencyAddedText;
    [SerializeField]
    private CurrencyType _currencyType;

    private Coroutine _currencyAddedRoutine;

    public CurrencyType Currency
    {
        get
        {
            return _currencyType;
        }
        set
        {
            _currencyType = value;
        }
    }

    private void Start() {
        // The delta label starts fully transparent, so it stays hidden until a change animates it.
        UpdateAlpha(0);
        UpdateCounter();
    }
    
    private void OnEnable()
    {
        switch (_currencyType)
        {
            case CurrencyType.Keys: 
                PlayerDataManager.KeysChanged += OnValueChanged;
                break;
            case CurrencyType.Coins: 
                PlayerDataManager.CoinsChanged += OnValueChanged;
                break;
            case CurrencyType.Bolts: 
                PlayerDataManager.BoltsChanged += OnValueChanged;
                break;
            case CurrencyType.Tickets: 
                PlayerDataManager.TicketsChanged += OnValueChanged;
                break;
            case CurrencyType.HotBolts:
                PlayerDataManager.HotBoltsChanged += OnValueChanged;
                break;
            case CurrencyType.HotTickets:
                PlayerDataManager.HotTicketsChanged += OnValueChanged;
                break;
            default: break;
        }
        // Hides the delta label on each enable, so a fade that was cut short while the object was
        // inactive does not leave it visible.
        UpdateAlpha(0);
    }

    private void OnDisable()
    {
        switch (_currencyType)
        {
            case CurrencyType.Keys: 
                PlayerDataManager.KeysChanged -= OnValueChanged;
                break;
            case CurrencyType.Coins: 
                PlayerDataManager.CoinsChanged -= OnValueChanged;
                break;
            case CurrencyType.Bolts: 
                PlayerDataManager.BoltsChanged -= OnValueChanged;
                break;
            case CurrencyType.Tickets: 
                PlayerDataManager.TicketsChanged -= OnValueChanged;
                break;
            case CurrencyType.HotBolts:
                PlayerDataManager.HotBoltsChanged -= OnValueChanged;
                break;
            case CurrencyType.HotTickets:
                PlayerDataManager.HotTicketsChanged -= OnValueChanged;
                break;
            default: break;
        }
    }

    /// <summary>
    /// amount is the signed change passed by the event. The total shown is read back from
    /// PlayerData rather than worked out from amount.
    /// </summary>
    private void OnValueChanged(int amount)
    {
        UpdateCounter();

        if (_currencyAddedRoutine != null)
        {
            StopCoroutine(_currencyAddedRoutine);
        }
        _currencyAddedRoutine = StartCoroutine(AnimateCurrencyAddedInfo(amount));
    }
    
    private void UpdateCounter()
    {
        // Tickets reads eventCurrency, and the two Hot types come from getter methods instead of
        // fields. Any other type leaves the text unchanged.
        switch (_currencyType)
        {
            case CurrencyType.Keys: 
                _currencyCountText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.keys.ToString();
                break;
            case CurrencyType.Coins: 
                _currencyCountText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins.ToString();
                break;
            case CurrencyType.Bolts: 
                _currencyCountText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.bolts.ToString();
                break;
            case CurrencyType.Tickets: 
                _currencyCountText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.eventCurrency.ToString();
                break;
            case CurrencyType.HotBolts:
                _currencyCountText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.GetHotBolts().ToString();
                break;
            case CurrencyType.HotTickets:
                _currencyCountText.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.GetHotTickets().ToString();
                break;
            default: break;
        }
        
        Debug.Log("MenuCurrencyCounter: new " + _currencyType + " value " + _currencyCountText.text);
    }

    private void UpdateAlpha(float alpha)
    {
        var color = _currencyAddedText.color;
        color.a = alpha;
        _currencyAddedText.color = color;
    }

    /// <summary>
    /// targetTab names the shop tab to open. With no MenuHandler above this object, a tap does
    /// nothing and CurrentIapTarget keeps its old value.
    /// </summary>
    public void OnClickCurrencyCounter(string targetTab)
    {
        var handler = GetComponentInParent<MenuHandler>();
        if (handler != null)
        {
            SingletonBase<GameManager>.Instance.CurrentIapTarget = targetTab;
            handler.TransitionToNextScreen(Utils.Menus.IAPShop);
        }
    }

    private IEnumerator AnimateCurrencyAddedInfo(int amount)
    {
        // Negative amounts get no symbol because converting an int to a string already adds the
        // minus sign.
        var symbol = "+";
        if (amount < 0) {
            symbol = string.Empty;
        }
        _currencyAddedText.text = symbol + 0;
        UpdateAlpha(1f);
        // Eleven steps, 0.1 s apart, count from 0 to the full amount, and the cast cuts off the
        // fraction. For example, 25 shows +0, +2, +5, +7, +10, +12, +15, +17, +20, +22, +25.
        for (var i = 0; i <= 10; i++)
        {
            _currencyAddedText.text = symbol + ((int) (amount * (i / 10.0f)));
            // Realtime waits keep the animation running even when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.1f);
        }
        yield return new WaitForSecondsRealtime(1f);
        // After the one-second hold, alpha drops by 0.1 per step to zero, so the fade takes about
        // a second.
        for (var i = 0; i <= 10; i++)
        {
            UpdateAlpha(1 - (i / 10.0f));
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }
}
