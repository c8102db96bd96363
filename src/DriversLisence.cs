/*
 * Handles the nickname and age step. The nickname is checked against a bad-word filter when typing
 * ends. Either age button then saves the nickname, records the age choice in
 * DataCollectionSettings and the save data, sends a PlayerAge analytics event and closes this
 * popup. Only the 16-or-older path opens the consent popup afterwards, while the under-16 path
 * also stores consentAsked. A nickname that was never checked counts as bad, so TypingEnded must
 * run before either button can succeed.
 */
using Utils;

public class DriversLisence : UnityEngine.MonoBehaviour
{
    private BadWordFilter badWordFilter;

    [UnityEngine.SerializeField] private UnityEngine.UI.InputField nicknameField;
    [UnityEngine.SerializeField] private UnityEngine.UI.Text errorText;

    /// <summary>
    /// Starts true so that the age buttons refuse until TypingEnded has found a clean nickname.
    /// </summary>
    private bool isBadWord = true;

    void Start()
    {
        badWordFilter = new BadWordFilter();
    }

    public void TypingEnded()
    {
        isBadWord = badWordFilter.IsBadWord(nicknameField.text);
        if (isBadWord)
        {
            errorText.text = SingletonBase<LocalizationManager>.Instance.GetString("invalid_nickname");
            // The error label is shown or hidden only through its alpha, 1 or 0; its text is left
            // in place.
            errorText.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
        }
        else
        {
            errorText.color = new UnityEngine.Color(1f, 0f, 0f, 0f);
        }
    }

    public void ImOver16()
    {
        // Relies on the result of the last TypingEnded call, not on the field's current text.
        if (isBadWord)
        {
            errorText.text = SingletonBase<LocalizationManager>.Instance.GetString("invalid_nickname");
            errorText.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
            return;
        }

        DataCollectionSettings.IsUser16OrOlder = true;
        SingletonBase<PlayerDataManager>.Instance.PlayerData.nickname = nicknameField.text;
        SingletonBase<PlayerDataManager>.Instance.SaveGame();

        var unconsentedValues = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>>
        {
            new System.Collections.Generic.KeyValuePair<string, object>("player_over_16", "true")
        };

        AnalyticsController.GenericAnalyticsEvent("PlayerAge", unconsentedValues, 1f, true);

        var handler = GetComponentInParent<MenuHandler>();

        // The consent popup is looked up through a MenuHandler on a parent, so this popup must sit
        // under one.
        var popup = handler.GetPopup(Popups.consentPopup);
        popup.Init(SingletonBase<LocalizationManager>.Instance.GetString("get_better_ads"), string.Empty, btnDelegate: () => { }, callbackDelegate: () => { });
        // A zero sizeDelta makes the popup's rect exactly the size spanned by its anchors.
        popup.GetComponent<UnityEngine.RectTransform>().sizeDelta = UnityEngine.Vector2.zero;
        handler.ShowPopup(popup, false, true);
        GetComponent<Popup>().Hide();
    }

    public void ImUnder16()
    {
        if (isBadWord)
        {
            errorText.text = SingletonBase<LocalizationManager>.Instance.GetString("invalid_nickname");
            errorText.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
            return;
        }

        DataCollectionSettings.IsUser16OrOlder = false;
        SingletonBase<PlayerDataManager>.Instance.PlayerData.nickname = nicknameField.text;
        SingletonBase<PlayerDataManager>.Instance.PlayerData.consentAsked = 2;
        SingletonBase<PlayerDataManager>.Instance.SaveGame();

        var unconsentedValues = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>>
        {
            new System.Collections.Generic.KeyValuePair<string, object>("player_over_16", "false")
        };

        // The analytics value is 0 here and 1 in ImOver16.
        AnalyticsController.GenericAnalyticsEvent("PlayerAge", unconsentedValues, 0f, true);

        GetComponent<Popup>().Hide();
    }
}
