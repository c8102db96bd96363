/*
 * Edits an item-list filter through three rows of toggle buttons built from the Theme, Type and
 * Rarity enums. Show takes the filter and activates the object; OnEnable then builds the rows, and
 * the values the filter already holds are highlighted. Each button adds or removes its value in
 * the filter's own list and refreshes the highlights, and each row ends with a Reset button that
 * clears that row. Hide deactivates the object, which destroys the buttons, and hands back the
 * edited filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ZENBERA.Menu
{
    public class FilterDashboard : MonoBehaviour
    {
        private enum FilterGroup
        {
            Theme,
            Type,
            Rarity
        }

        private const string ResetButtonName = "Reset";

        [SerializeField] private IconMap _iconMap;
        
        [SerializeField, Header("Templates")] private Button _filterButtonTemplate;
        [SerializeField][Header("Containers")] private GameObject _themeFilterContainer;
        [SerializeField] private GameObject _typeFilterContainer;
        [SerializeField] private GameObject _rarityFilterContainer;
        [SerializeField] private GameObject _specialFilterContainer;
        [Header("Restrictions")] [SerializeField] private GameObject _themeSelectionBlocker;
        
        /// <summary>
        /// OnEnable reads this, so it must be set before the object turns active, as Show does.
        /// </summary>
        private ContentItemList.ListFilter _localFilter;

        /// <summary>
        /// Rarities that get no filter button.
        /// </summary>
        private readonly List<Rarity> _ignoredRarities = new()
        {
            Rarity.Achievement,
            Rarity.Boss,
            Rarity.IAP,
            Rarity.None
        };
        
        #region MonoBehaviour lifecycle

        private void OnEnable()
        {
            MakeThemeFilters();
            MakeRarityFilters();
            MakeTypeFilters();
        }

        private void OnDisable()
        {
            Clear(_themeFilterContainer.transform);
            Clear(_rarityFilterContainer.transform);
            Clear(_typeFilterContainer.transform);
        }
        
        #endregion

        #region Setup functions
        private void Clear(Transform container)
        {
            foreach (Transform child in container)
            {
                Destroy(child.gameObject);
            }
        }
        
        private void MakeThemeFilters()
        {
            // A theme-locked filter shows the blocker over the theme row.
            _themeSelectionBlocker.SetActive(_localFilter.ThemeLocked);
            MakeFilters(_themeFilterContainer.transform, _localFilter.themes, FilterGroup.Theme);
        }

        private void MakeRarityFilters()
        {
            MakeFilters(_rarityFilterContainer.transform, _localFilter.rarities, FilterGroup.Rarity);
        }
        
        private void MakeTypeFilters()
        {
            MakeFilters(_typeFilterContainer.transform, _localFilter.itemTypes, FilterGroup.Type);
        }

        private void MakeFilters<T>(Transform container, List<T> filters, FilterGroup filterGroup)
        {
            // One button per enum member, named after the value so the highlight pass can parse it
            // back; the row's Reset button comes last.
            var enumNames = Enum.GetNames(typeof(T));
            var groupName = Enum.GetName(typeof(FilterGroup), filterGroup);
            foreach (var enumName in enumNames)
            {
                // The cast to Rarity is reached only for the Rarity group, because && stops early
                // for the others.
                if (filterGroup.Equals(FilterGroup.Rarity) && _ignoredRarities.Contains((Rarity) Enum.Parse(typeof(T), enumName))) continue;
                
                // Icons are looked up by group name plus value name; for example, Theme and Winter
                // give ThemeWinter.
                var filterButton = SpawnFilterButton(_iconMap.GetIcon(groupName + enumName), _iconMap.GetHighlightIcon(groupName + enumName), enumName, () =>
                {
                    // The closure holds the filter list itself, so a toggle edits the filter
                    // passed to Show in place: a present value is removed and an absent one is
                    // added.
                    var typedEnumValue = (T)Enum.Parse(typeof(T), enumName);
                    if (filters.Contains(typedEnumValue))
                    {
                        filters.Remove(typedEnumValue);
                    }
                    else
                    {
                        filters.Add(typedEnumValue);
                    }
                    SetUI();
                });
                filterButton.transform.SetParent(container, false);
            }

            // The Reset button uses one icon for both states, and the highlight pass skips it by
            // its name.
            var resetButton = SpawnFilterButton(_iconMap.GetIcon(ResetButtonName), _iconMap.GetIcon(ResetButtonName), ResetButtonName, () =>
            {
                switch (filterGroup)
                {
                    case FilterGroup.Theme:
                        OnClickClearTheme();
                        break;
                    case FilterGroup.Rarity:
                        OnClickClearRarity();
                        break;
                    case FilterGroup.Type:
                        OnClickClearType();
                        break;
                }
            });
            resetButton.transform.SetParent(container, false);
        }

        private Button SpawnFilterButton(Sprite icon, Sprite highlightIcon, string name, UnityAction action)
        {
            // The template needs two children with an Image each: child 0 takes the normal icon
            // and child 1 the highlight icon.
            var button = Instantiate(_filterButtonTemplate);
            button.gameObject.name = name;
            button.onClick.AddListener(action);
            button.transform.GetChild(0).GetComponent<Image>().sprite = icon;
            button.transform.GetChild(1).GetComponent<Image>().sprite = highlightIcon;
            return button;
        }
        #endregion
        
        public void Show(ContentItemList.ListFilter activeFilter)
        {
            _localFilter = activeFilter;
            // Activating first runs OnEnable, which builds the buttons from the filter just
            // assigned, and lets SetUI start its coroutine, which Unity will not start on an
            // inactive object.
            gameObject.SetActive(true);
            
            SetUI(); // active filters showing as highlighted
        }

        public ContentItemList.ListFilter Hide()
        {
            gameObject.SetActive(false);
            return _localFilter;
        }

        private void SetUI()
        {
            StartCoroutine(DelayedSetUI());
        }

        private IEnumerator DelayedSetUI()
        {
            // Each toggle starts its own coroutine; each one reads the current lists when it runs,
            // so the last to finish leaves the right highlights.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            SetUI(_themeFilterContainer.transform, _localFilter.themes);
            SetUI(_rarityFilterContainer.transform, _localFilter.rarities);
            SetUI(_typeFilterContainer.transform, _localFilter.itemTypes);
        }

        private void SetUI<T>(Transform container, List<T> filterList)
        {
            foreach (Transform child in container)
            {
                if (child.name.Equals(ResetButtonName)) continue;
                // Every child other than Reset must be named after a value of T, or Enum.Parse
                // throws.
                var typedEnumValue = (T) Enum.Parse(typeof(T), child.name);
                var buttonImage = child.GetComponent<Image>();
                
                if (filterList.Contains(typedEnumValue))
                {
                    // Selected buttons get a cyan tint and show the highlight icon; the others
                    // turn white and show the normal icon.
                    buttonImage.color = Color.cyan;
                    child.GetChild(0).gameObject.SetActive(false);
                    child.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    buttonImage.color = Color.white;
                    child.GetChild(0).gameObject.SetActive(true);
                    child.GetChild(1).gameObject.SetActive(false);
                }
            }
        }

        public void OnClickReset()
        {
            OnClickClearTheme();
            OnClickClearType();
            OnClickClearRarity();
        }

        public void OnClickRandomize()
        {
            
        }

        public void OnClickClearTheme()
        {
            _localFilter.themes.Clear();
            SetUI();
        }

        public void OnClickClearType()
        {
            _localFilter.itemTypes.Clear();
            SetUI();
        }

        public void OnClickClearRarity()
        {
            _localFilter.rarities.Clear();
            SetUI();
        }
    }
}
