/*
 * Drives the raid boss chest panel from the saved raid boss state. Refresh picks one of three
 * looks from EventCompleted and LootCollected: locked, ready to open, or already collected.
 * OpenLootBox pays the coins and items and saves, marks the loot collected, then runs DelayedOpen.
 * DelayedOpen shakes the chest, plays the explosion, queues reward popups and flying coins, and
 * finally calls Refresh again, which now hides the panel. GiveItemRewards skips owned items, so
 * the repeat call from Refresh adds nothing twice.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RaidBossLootPanel : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] _explosionParticles;
    [SerializeField]
    private ParticleSystem[] _lockParticles;
    [SerializeField]
    private ParticleSystem _highlightParticles;
    [SerializeField]
    private Image _chestImage;
    [SerializeField]
    private Image _lockImage;
    [SerializeField]
    private Text _text;

    /// <summary>
    /// The three conditions are disjoint, so only one look applies per call. The collected branch
    /// also deactivates this GameObject and re-runs GiveItemRewards, which only adds a car or
    /// helmet the player is still missing.
    /// </summary>
    public void Refresh()
    {
        RaidBossInfo info = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo;

        if (!info.EventCompleted)
        {
            _text.text = SingletonBase<LocalizationManager>.Instance.GetString("defeat_all_phases_to_open");
        }
        
        if (info.EventCompleted && !info.LootCollected)
        {
            foreach (ParticleSystem particle in _lockParticles)
            {
                particle.Play();
            }
            _text.text = SingletonBase<LocalizationManager>.Instance.GetString("you_win_open_your_reward");
            _lockImage.gameObject.SetActive(false);
        }

        if (info.EventCompleted && info.LootCollected)
        {
            _lockImage.gameObject.SetActive(false);
            _chestImage.gameObject.SetActive(false);
            _text.gameObject.SetActive(false);
            gameObject.SetActive(false);
            GiveItemRewards(info);
        }
    }

    public void OpenLootBox()
    {
        RaidBossInfo info = SingletonBase<PlayerDataManager>.Instance.RaidBossInfo;
        // Coins are added only here, not in Refresh, so reopening the panel after collection never
        // pays coins again.
        SingletonBase<PlayerDataManager>.Instance.PlayerData.AddCoins(info.LootCoins, Utils.CoinSinkOrSource.BossRaidReward, string.Empty);
        GiveItemRewards(info);
        info.LootCollected = true;
        SingletonBase<PlayerDataManager>.Instance.SaveGame();

        // DelayedOpen gets the same info object, so LootCollected is already true when its final
        // Refresh runs, and that call takes the collected branch.
        StartCoroutine(DelayedOpen(info));
    }

    private IEnumerator DelayedOpen(RaidBossInfo info)
    {
        yield return null;
        yield return null;
        
        _highlightParticles.Stop();
        Coroutine shake = StartCoroutine(ShakeBox());
        yield return new WaitForSeconds(0.75f);
        // The shake can stop anywhere in its cycle, leaving the chest offset by 0.33, 0 or -0.33
        // units. The chest is hidden just below, so the offset never shows.
        StopCoroutine(shake);
        foreach (ParticleSystem particle in _explosionParticles)
        {
            particle.Play();
        }
        _lockImage.gameObject.SetActive(false);
        _chestImage.gameObject.SetActive(false);

        // An id of zero or less means the event has no item of that type, so no popup is shown.
        if (info.LootCar > 0)
        {
            ShowRewardPopUp(Utils.ItemType.Car, info.LootCar);
        }
        if (info.LootHelmet > 0)
        {
            ShowRewardPopUp(Utils.ItemType.Helmet, info.LootHelmet);
        }
        
        SingletonBase<GameManager>.Instance.PlayFlyingCoins(info.LootCoins, true);
        
        // The two-second pause keeps the opened state on screen before Refresh hides the panel.
        yield return new WaitForSeconds(2);
        Refresh();
    }


    /// <summary>
    /// Grants only items the player does not already own. Because of this, both OpenLootBox and the
    /// later Refresh can call it without adding duplicates.
    /// </summary>
    void GiveItemRewards(RaidBossInfo info)
    {
        if (info.LootCar > 0 && !SingletonBase<PlayerDataManager>.Instance.PlayerHasCar(info.LootCar))
        {
            SingletonBase<PlayerDataManager>.Instance.AddCarToPlayer(info.LootCar, string.Empty, string.Empty, true);
        }
        if (info.LootHelmet > 0 && !SingletonBase<PlayerDataManager>.Instance.PlayerHasHelmet(info.LootHelmet))
        {
            SingletonBase<PlayerDataManager>.Instance.AddHelmetToPlayer(info.LootHelmet, "RaidBossReward", string.Empty, true);
        }
    }

    public void StartHighlightParticles()
    {
        _highlightParticles.Play();
    }

    /// <summary>
    /// One cycle moves the chest right 0.33, back, left 0.33, then back, one step per frame. The
    /// net movement per cycle is zero. It loops until the caller stops it.
    /// </summary>
    IEnumerator ShakeBox()
    {
        float shakeRange = 0.33f;
        while (true)
        {
            _chestImage.transform.position += new Vector3(shakeRange, 0f);
            yield return null;
            _chestImage.transform.position += new Vector3(-shakeRange, 0f);
            yield return null;
            _chestImage.transform.position += new Vector3(-shakeRange, 0f);
            yield return null;
            _chestImage.transform.position += new Vector3(shakeRange, 0f);
            yield return null;
        }
    }
    
    
    /// <summary>
    /// Does nothing if either manager instance is missing. The dialog is queued with the dialog
    /// manager rather than shown directly.
    /// </summary>
    private void ShowRewardPopUp(Utils.ItemType itemType, int id)
    {
        if (SingletonBase<DADialogManager>.Instance != null && SingletonBase<LocalizationManager>.Instance != null)
        {
            BoughtItemDialog dialog = SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog) as BoughtItemDialog;
            string localizedItemtype = LocalizeditemType(itemType);
            dialog.SetUp(localizedItemtype, SingletonBase<ResourceManagerMono>.Instance.GetContentInfoForItem(itemType, id), SingletonBase<ResourceManagerMono>.Instance.GetBlueItemThumb(itemType, id), Utils.SetCarOrHelmet.NoAction, false, false);
            SingletonBase<DADialogManager>.Instance.QueueDialogue(dialog);
        }
    }

    /// <summary>
    /// The type word is passed as the format argument to the "new_x" string. Any other item type
    /// returns an empty string.
    /// </summary>
    private string LocalizeditemType(Utils.ItemType itemType)
    {
        switch (itemType)
        {
            case Utils.ItemType.Car:
                return SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_x", "vehicle");
            case Utils.ItemType.Helmet:
                return SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_x", "helmet");
            case Utils.ItemType.Level:
                return SingletonBase<LocalizationManager>.Instance.GetFormattedString("new_x", "arena");
        }
        return string.Empty;
    }
}
