/*
 * Chooses which of a slot's two buttons is visible: the name button when the player owns the item,
 * otherwise the action button.
 */
using UnityEngine;

public class CollectionSlotButtonController : MonoBehaviour
{
    public GameObject nameButton;
    public GameObject actionButton;

    public virtual void Refresh()
    {
        CollectionSlotController slotController = GetComponentInParent<CollectionSlotController>();
        ContentInfoScriptable info = SingletonBase<ResourceManagerMono>.Instance.GetContentInfoForItem(slotController.itemType, slotController.id);
        // With no info found, both buttons keep their current active states.
        if (info != null)
        {
            if (SingletonBase<PlayerDataManager>.Instance.PlayerHasContentItem(info.ItemType, info.ID))
            {
                nameButton.SetActive(true);
                actionButton.SetActive(false);
            }
            else
            {
                nameButton.SetActive(false);
                actionButton.SetActive(true);
            }
        }
        
        // Runs after the toggle because GetComponentsInChildren skips inactive objects by default,
        // so the hidden button is not refreshed.
        var buttons = GetComponentsInChildren<CollectionButton>();
        for (int i = 0; i < buttons.Length; i++)
            buttons[i].Refresh();
    }
}
