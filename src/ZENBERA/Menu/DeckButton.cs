/*
 * Drives one garage slot of the battle menu. IsOpen shows the slot through a door animation, and
 * Item sets a car thumbnail with theme, rarity and decoration frames. An optional forced theme
 * limits which cars the slot may hold. Pressing an open slot opens the item list overlay with a
 * filter that excludes cars already in open slots and, when a theme is forced, allows only that
 * theme; the chosen car comes back through the Item setter. BattleModeMenu opens, forces and fills
 * slots and reads ItemId, where -1 means empty.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace ZENBERA.Menu
{
    [RequireComponent(typeof(SoundButton))]
    public class DeckButton : MonoBehaviour
    {
        [SerializeField] private IconMap _iconMap;
        [SerializeField] private SmoothPositionAnimation _garageDoor;
        [SerializeField] private Image _carThumb;
        [SerializeField] private Image _rarityBorder;
        [SerializeField] private Image _themeBorder;
        [SerializeField] private Image _decorationBorder;
        [SerializeField] private Image _lockedThemeMarker;
        [SerializeField] private Image _requirementCircle;
        [SerializeField] private int _carNumber;

        private bool _open;
        
        private ContentInfoScriptable _currentItem;
        
        // for battle mode
        private bool _isForcedTheme;
        private Utils.LevelTheme _forcedTheme;

        #region MonoBehaviour Lifecycle
        
        private void OnEnable()
        {
            Setup();
        }

        /// <summary>
        /// Editor wiring: fills references from the children CarMask/GarageDoor, CarMask/CarThumb,
        /// CarMask/CarRarity, Decoration and LockedThemeMarker, and takes the theme border from
        /// this object's own Image.
        /// </summary>
        private void Reset()
        {
            if (_garageDoor == null && transform.Find("CarMask").Find("GarageDoor") is var garageDoor && garageDoor != null)
            {
                _garageDoor = garageDoor.GetComponent<SmoothPositionAnimation>();
            }
            
            if (transform.Find("CarMask").Find("CarThumb") is var carThumb && carThumb != null)
            {
                _carThumb = carThumb.GetComponent<Image>();
            }
            if (transform.Find("CarMask").Find("CarRarity") is var carRarity && carRarity != null)
            {
                _rarityBorder = carRarity.GetComponent<Image>();
            }
            if (transform.Find("Decoration") is var carDecoration && carDecoration != null)
            {
                _decorationBorder = carDecoration.GetComponent<Image>();
            }
            if (transform.Find("LockedThemeMarker") is var lockedThemeMarker && lockedThemeMarker != null)
            {
                _lockedThemeMarker = lockedThemeMarker.GetComponent<Image>();
            }

            // The name suffix must be an integer, so ItemGarageButton2 gives car number 2; any
            // other suffix makes int.Parse throw.
            if (gameObject.name.StartsWith("ItemGarageButton"))
            {
                _carNumber = int.Parse(gameObject.name.Substring("ItemGarageButton".Length));
            }
            
            _themeBorder = GetComponent<Image>();
        }
        
        #endregion

        #region Computed Properties
        
        public int ItemId
        {
            get
            {
                // -1 is the empty marker that BattleModeMenu tests for.
                if (_currentItem == null) return -1;
                return _currentItem.ID;
            }
        }
        
        public bool IsOpen
        {
            get => _open;
            set
            {
                _open = value;
                AnimateGarageDoor(_open);
                // The marker follows the forced-theme flag each time the open state is set, so
                // ForceTheme must run before opening for the marker to show.
                _lockedThemeMarker.enabled = _isForcedTheme;
            }
        }

        public ContentInfoScriptable Item
        {
            get => _currentItem;
            set
            {
                // Null empties the slot; the rarity border keeps whatever sprite it had.
                if (value == null)
                {
                    _currentItem = null;
                    _carThumb.enabled = false;
                    _decorationBorder.gameObject.SetActive(false);
                    
                    // An empty forced slot still shows its theme's frame and decoration, so the
                    // player can see which theme it needs.
                    if (_isForcedTheme)
                    {
                        _themeBorder.sprite = _iconMap.GetFrame(_forcedTheme);
                        _decorationBorder.gameObject.SetActive(true); // forced themes have a decoration
                        _decorationBorder.sprite = _iconMap.GetFrameDecoration(_forcedTheme);
                    }
                    else
                    {
                        _themeBorder.sprite = _iconMap.GetFrame(Utils.LevelTheme.Default);
                    }
                }
                else
                {
                    _currentItem = value;
                    
                    _carThumb.enabled = true;
                    _carThumb.sprite = _currentItem.Thumb;

                    _themeBorder.sprite = _iconMap.GetFrame(value.Theme);
                    _decorationBorder.sprite = _iconMap.GetFrameDecoration(value.Theme);
                    _rarityBorder.sprite = _iconMap.GetRarityBorder(value.Rarity);
                    
                    // The decoration is switched on only when the icon map has one for this car's
                    // theme.
                    if (_decorationBorder.sprite != null)
                    {
                        _decorationBorder.gameObject.SetActive(true);
                    }
                    else
                    {
                        _decorationBorder.gameObject.SetActive(false);
                    }
                }
            }
        }

        public bool IsThemeLocked => _isForcedTheme;
        public Utils.LevelTheme ForcedTheme => _forcedTheme;

        #endregion
        
        #region Animation functions

        private void AnimateGarageDoor(bool open)
        {
            if(open)
            {
                _garageDoor.Play();
            }
            else
            {
                _garageDoor.ResetAnimation();
            }
        }
        
        #endregion
        
        private void Setup(ContentInfoScriptable startItem = null)
        {
            SoundButton button = GetComponent<SoundButton>();
            button.onClick.RemoveListener(OnPressButton);
            button.onClick.AddListener(OnPressButton);

            // With no start item this runs the empty branch of the Item setter, so the frame
            // reflects any forced theme.
            Item = startItem;
            
            if (!_open)
            {
                _lockedThemeMarker.enabled = false;
            }
        }

        private void OnPressButton()
        {
            if (!IsOpen) return;
            
            ContentItemList.ListFilter filter = ContentItemList.ListFilter.Default;

            // add currently selected cars to exclusion list
            List<ContentInfoScriptable> selectedCars = GetComponentInParent<MenuHandler>().battleModeMenu.GetComponent<BattleModeMenu>().SelectedCars;
            filter.forceLockedItems.AddRange(selectedCars);

            
            if (_isForcedTheme)
            {
                filter.themes.Clear();
                filter.themes.Add(_forcedTheme);
                // ThemeLocked makes the filter dashboard show its theme-selection blocker.
                filter.ThemeLocked = true;
            }
            
            ItemListOverlay.Show(filter, (item) => { Item = item; }, false);
        }

        public void ForceTheme(Utils.LevelTheme theme)
        {
            _forcedTheme = theme;
            _isForcedTheme = true;

            // Clearing the item redraws the frame in the forced theme's look.
            Item = null;
        }

        public void UnforceTheme()
        {
            // Only the flag is cleared; the frame and marker keep their look until Item or IsOpen
            // is next set.
            _isForcedTheme = false;
        }
    }
}
