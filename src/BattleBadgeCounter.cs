/*
 * Shows the player's battle badge count in the Text on the same object. It reads the stored value
 * when enabled and then follows PlayerDataManager.BattleBadgesChanged until disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleBadgeCounter : MonoBehaviour
{
    private Text _text;

    public BattleBadgeCounter()
    {
    }

    private void OnEnable()
    {
        this._text = base.GetComponent<Text>();
        PlayerDataManager.BattleBadgesChanged += this.BattleBadgesChanged;
        this._text.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.battleBadges.ToString();
    }

    private void OnDisable()
    {
        // Unsubscribing keeps the static event from calling a disabled or destroyed counter.
        PlayerDataManager.BattleBadgesChanged -= this.BattleBadgesChanged;
    }

    private void BattleBadgesChanged(int amount)
    {
        this._text.text = amount.ToString();
    }
}
