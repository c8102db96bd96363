/*
 * Names one collection slot by item type and id and drives its refresh. On Start and on each
 * Refresh, a restricted item is replaced by an empty slot on the parent page and this slot is
 * destroyed; otherwise the content and button controllers beneath it are refreshed. It also
 * exposes the item's content info and its regular bolt price.
 */
using UnityEngine;
using Utils;

public class CollectionSlotController : MonoBehaviour
{
    public int id;    
    public ItemType itemType;

    private bool _childrenActive = false;

    public int BoltPrice
    {
        get
        {
            // This always uses the regular bolt table, even for Obdelia rarities, unlike
            // CollectionBuyButton.
            return RewardValues.GetRarityBoltPrice(ContentInfo.Rarity, ContentInfo.Theme);
        }
    }

    public ContentInfoScriptable ContentInfo
    {
        get
        {
            // Item types other than Car, Helmet and Level give null.
            switch (itemType)
            {
                case ItemType.Car:
                    return SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(id);
                case ItemType.Helmet:
                    return SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(id);
                case ItemType.Level:
                    return SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(id);
            }
            return null;
        }
    }

    void Start()
    {
        Refresh();
    }
     
    public void Refresh()
    {
        Debug.Log("Refresh " + gameObject.name);

        bool restricted = SingletonBase<ResourceManagerMono>.Instance.IsRestrictedItem(itemType, id);

        if (restricted)
        {
            // The empty slot is instantiated as the page's last child, so the slot count stays the
            // same while the order changes; Destroy only takes effect at the end of the frame.
            GetComponentInParent<CollectionPageController>().CreateEmptySlot();
            Destroy(gameObject);
        }
        else
        {
            GetComponentInChildren<CollectionSlotContentController>().Refresh();
            GetComponentInChildren<CollectionSlotButtonController>().Refresh();
        }
    }

    /// <summary>
    /// Sets every direct child active or inactive and records the new status in _childrenActive.
    /// </summary>
    public void ChangeActiveStatusOfChildrenTo(bool activeStatus)
    {
        for(int i=0; i<transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(activeStatus);
        }
        _childrenActive = activeStatus;
    }
}
