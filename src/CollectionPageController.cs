/*
 * Refreshes every slot on a collection page. It can also add an empty slot instance, which a slot
 * uses to replace itself when its item is restricted.
 */
using UnityEngine;

public class CollectionPageController : MonoBehaviour
{
    public void RefreshPage()
    {
        var slots = GetComponentsInChildren<CollectionSlotController>();
        for (int i = 0; i < slots.Length; i++)
            slots[i].Refresh();

    }

    public void CreateEmptySlot()
    {
        GameObject emptySlot =  SingletonBase<ResourceManagerMono>.Instance.EmptyCollectionSlotPrefab();
        GameObject newEmptySlot = Instantiate(emptySlot, transform);
    }
}
