/*
 * Labels the button with the localized name of its slot's item, looked up through the parent
 * slot's type and id on each refresh.
 */
using UnityEngine.UI;

public class CollectionNameButton : CollectionButton
{
    public override void Refresh()
    {
        base.Refresh();

        CollectionSlotController slotController = GetComponentInParent<CollectionSlotController>();
        ContentInfoScriptable info = SingletonBase<ResourceManagerMono>.Instance.GetContentInfoForItem(slotController.itemType, slotController.id);

        GetComponentInChildren<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString(info.LocalizationKey);
    }

}
