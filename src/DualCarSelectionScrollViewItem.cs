/*
 * Car list entry that shows a rarity-colored border, with a selected variant for the one entry
 * held in a static field shared by all instances. Selecting by click or PreSelect first redraws
 * the previously selected entry as unselected, then records this one and redraws it. Creating the
 * entry draws its border once, after the base setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class DualCarSelectionScrollViewItem : CarSelectionScrollViewItem {

    [SerializeField]
    private Sprite _commonBorder;

    [SerializeField]
    private Sprite _commonBorderSelected;

    [SerializeField]
    private Sprite _rareBorder;

    [SerializeField]
    private Sprite _rareBorderSelected;

    [SerializeField]
    private Sprite _legendaryBorder;

    [SerializeField]
    private Sprite _legendaryBorderSelected;

    /// <summary>
    /// Static, so only one entry across all instances counts as selected at a time.
    /// </summary>
    private static DualCarSelectionScrollViewItem _selectedItem;

    public override void CreateScrollViewItem(string name, Sprite[] sprite, bool hasButton, bool hasQuestionMark, bool locked, Utils.ItemType itemType, bool isBlue) {
        base.CreateScrollViewItem(name, sprite, hasButton, hasQuestionMark, locked, itemType, isBlue);

        UpdateGraphics();
    }

    public override void OnClick()
    {
        // This will prevent selecting item while dragging
        if (scroll != null && scroll.currentScrollDistance() < 25)
        {
            base.OnClick();

            if (_selectedItem != null)
            {
                _selectedItem.UpdateGraphics(true);
            }

            _selectedItem = this;

            UpdateGraphics();
        }
    }

    /// <summary>
    /// Selects this entry without the click handling or the drag check.
    /// </summary>
    public void PreSelect()
    {
        if (_selectedItem != null)
        {
            _selectedItem.UpdateGraphics(true);
        }

        _selectedItem = this;

        UpdateGraphics();
    }

    /// <summary>
    /// objectId 0 draws nothing. Rarities other than Common, Rare and Legendary keep the current
    /// sprite. forceUnselected draws the plain border for the stored selection, which is needed
    /// because the old entry is redrawn before _selectedItem changes.
    /// </summary>
    private void UpdateGraphics(bool forceUnselected = false)
    {
        // Don't do anything for locked or invalid cars
        if (objectId == 0)
        {
            return;
        }

        CarContentInfoScriptable car = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(objectId);
        Image image = GetComponent<Image>();

        if (car.Rarity == Rarity.Common)
        {
            image.sprite = _selectedItem == this && !forceUnselected ? _commonBorderSelected : _commonBorder;
        }
        else if (car.Rarity == Rarity.Rare)
        {
            image.sprite = _selectedItem == this && !forceUnselected ? _rareBorderSelected : _rareBorder;
        }
        else if (car.Rarity == Rarity.Legendary)
        {
            image.sprite = _selectedItem == this && !forceUnselected ? _legendaryBorderSelected : _legendaryBorder;
        }
    }
}
