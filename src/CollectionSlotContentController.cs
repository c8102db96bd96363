/*
 * Tints a slot's thumbnail full white when the player owns the item and dark gray otherwise,
 * finding the item through the parent slot.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class CollectionSlotContentController : MonoBehaviour
{
    public Image thumb;
    public void Refresh()
    {
        CollectionSlotController slotController = GetComponentInParent<CollectionSlotController>();

        ContentInfoScriptable info = SingletonBase<ResourceManagerMono>.Instance.GetContentInfoForItem(slotController.itemType, slotController.id);
        if (info == null)
            return;
        
        // The tint multiplies the sprite, so 0.2 per channel darkens an unowned item to a fifth of
        // its brightness while alpha stays 1.
        if (SingletonBase<PlayerDataManager>.Instance.PlayerHasContentItem(info.ItemType, info.ID))
            thumb.color = new Color(1f, 1f, 1f, 1f);
        else
            thumb.color = new Color(0.2f, 0.2f, 0.2f, 1f);
    }
}
