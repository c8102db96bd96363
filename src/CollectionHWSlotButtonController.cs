/*
 * Variant of the slot button controller with a third, not-available button. Owned items show the
 * name button and unowned ones the action button, the not-available button is hidden in both
 * cases, and then every active CollectionButton below is refreshed.
 */
using UnityEngine;

public class CollectionHWSlotButtonController : CollectionSlotButtonController
{
    public GameObject _notAvailableButton;
    public override void Refresh()
    {
        CollectionSlotController slotController = GetComponentInParent<CollectionSlotController>();
        ContentInfoScriptable info = SingletonBase<ResourceManagerMono>.Instance.GetContentInfoForItem(slotController.itemType, slotController.id);
        // When no info is found the three buttons keep their current active states, but the child
        // buttons are still refreshed.
        if (info != null)
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerHasContentItem(info.ItemType, info.ID))
            {
                nameButton.SetActive(true);
                actionButton.SetActive(false);
                _notAvailableButton.SetActive(false);
            }
            else
            {
                nameButton.SetActive(false);
                actionButton.SetActive(true);
                _notAvailableButton.SetActive(false);
            }
        }

        var buttons = GetComponentsInChildren<CollectionButton>();
        for (int i = 0; i < buttons.Length; i++)
            buttons[i].Refresh();
    }
}
