/*
 * Base for the buttons inside a collection slot: the first Refresh wires the SoundButton click to
 * OnCollectionButtonOnClick, and a click opens the item's info dialog through the enclosing
 * InventoryScrollView.
 */
using UnityEngine;

public class CollectionButton : MonoBehaviour
{
    /// <summary>
    /// Keeps InitCollectionButton to a single call, so the click listener is added once rather than
    /// on every refresh.
    /// </summary>
    private bool isInitialized;

    public virtual void InitCollectionButton()
    {
        var soundButton = GetComponent<SoundButton>();
        if (soundButton != null)
        {
            soundButton.onClick.AddListener(() => OnCollectionButtonOnClick());
        }           
    }

    public virtual void Refresh()
    {
        if (!isInitialized)
        {
            InitCollectionButton();
            isInitialized = true;
        }
    }

    public virtual void OnCollectionButtonOnClick()
    {
        Debug.Log("collection button on click");

        // Type and id come from the nearest parent slot; a pair with no info only logs an error.
        var slotController = GetComponentInParent<CollectionSlotController>();
        int id = slotController.id;
        Utils.ItemType type = slotController.itemType;

        ContentInfoScriptable info =
            SingletonBase<ResourceManagerMono>.Instance.GetContentInfoForItem(type, id);

        if (info != null)
        {
            GetComponentInParent<InventoryScrollView>().DialogManager
                .ShowContentItemInfoDialog(info, true);
        }
        else
        {
            Debug.LogError("ERROR! couldn't find info for " + type + " with id " + id);
        }
    }
}
