/*
 * Shows the list's current theme and rarity filter on one button and moves the list to its next
 * rarity on click. While enabled, the icons refresh on click and whenever the list reports an
 * update. One theme shows its icon, several themes rotate every half second, and none shows the
 * default. Each rarity icon is opaque when its rarity is in the filter and half transparent
 * otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZENBERA.Menu
{
    [RequireComponent(typeof(SoundButton))]
    public class RarityButton : MonoBehaviour
    {
        [SerializeField] private IconMap _iconMap;
        [SerializeField] private ContentItemList _list;
        [SerializeField] private Image _theme;
        [SerializeField] private Image _common;
        [SerializeField] private Image _rare;
        [SerializeField] private Image _legendary;
        
        /// <summary>
        /// At most one roulette runs, because UpdateIcons and OnDisable stop it before anything
        /// else.
        /// </summary>
        private Coroutine _themeCycleCoroutine;
        
        private void OnEnable()
        {
            _list.OnListUpdated += UpdateIcons;
        }
        
        private void OnDisable()
        {
            _list.OnListUpdated -= UpdateIcons;
            if (_themeCycleCoroutine != null)
            {
                StopCoroutine(_themeCycleCoroutine);
                _themeCycleCoroutine = null;
            }
        }

        public void OnClick()
        {
            _list.CycleRarity();
            UpdateIcons();
        }

        private void UpdateIcons()
        {
            // Stopping the old roulette first keeps a rotation that is still running from
            // overwriting the icon for a single-theme or empty filter.
            if (_themeCycleCoroutine != null)
            {
                StopCoroutine(_themeCycleCoroutine);
                _themeCycleCoroutine = null;
            }
            if (_list.Filter.themes.Count == 1)
            {
                _theme.sprite = _iconMap.GetThemeIcon(_list.Filter.themes[0]);
            }
            else if (_list.Filter.themes.Count > 1) // cycle between different icons!
            {
                SetupIconRoulette(_list.Filter.themes);
            }
            else
            {
                _theme.sprite = _iconMap.GetThemeIcon(Utils.LevelTheme.Default);
            }

            if (_list.Filter.rarities.Contains(Rarity.Common))
            {
                _common.color = Color.white;
            }
            else
            {
                // Half alpha marks a rarity the filter leaves out.
                _common.color = new Color(1f, 1f, 1f, 0.5f);
            }
            
            if (_list.Filter.rarities.Contains(Rarity.Rare))
            {
                _rare.color = Color.white;
            }
            else
            {
                _rare.color = new Color(1f, 1f, 1f, 0.5f);
            }
            
            if (_list.Filter.rarities.Contains(Rarity.Legendary))
            {
                _legendary.color = Color.white;
            }
            else
            {
                _legendary.color = new Color(1f, 1f, 1f, 0.5f);
            }
        }

        private void SetupIconRoulette(List<Utils.LevelTheme> themes)
        {
            _themeCycleCoroutine = StartCoroutine(RunIconRoulette(themes));
        }

        private IEnumerator RunIconRoulette(List<Utils.LevelTheme> themes)
        {
            // With three themes the icon goes 0, 1, 2, 0 and so on, changing every half real
            // second until stopped.
            var max = themes.Count;
            var current = 0;
            
            while (true)
            {
                _theme.sprite = _iconMap.GetThemeIcon(themes[current]);
                yield return new WaitForSecondsRealtime(.5f);
                current++;
                if (current >= max) current = 0;
            }
        }
    }
}
