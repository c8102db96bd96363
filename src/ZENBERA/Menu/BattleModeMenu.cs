/*
 * Runs the battle-mode garage screen. On entry it fixes the opponent's match settings, shuts every
 * car slot, then reopens the first three one by one with the first locked to Winter, and plays a
 * matchmaking text sequence that ends by picking an opponent name. The player fills the open slots
 * by hand through each DeckButton, or all at once with the shuffle, which also spins the helmet
 * button through five random helmets. Play goes ahead only when every required slot has a car; it
 * then copies car and helmet ids into the shared MatchSettings singleton and loads the game scene.
 * All timing uses unscaled real time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZENBERA.Menu
{
    public class BattleModeMenu : MenuScreenBase
    {
        [SerializeField] private DeckButton [] _deckButtons;
        [SerializeField] private HelmetButton _helmetButton;
        [SerializeField] private Text _opponentName;
        [SerializeField] private OpponentNamePool _namePool;
        [SerializeField] private string _garageDoorSfx;

        /// <summary>
        /// Count of leading slots in _deckButtons that must be filled; SetupMatch resets it to 3 on
        /// every entry, and every loop here indexes _deckButtons by it, so the array needs at least
        /// that many entries.
        /// </summary>
        private int _carsToSelect = 3;

        #region Computed Properties
        
        /// <summary>
        /// Cars in slots that are both open and filled, in slot order; DeckButton reads this so a
        /// car already placed is not offered again.
        /// </summary>
        public List<ContentInfoScriptable> SelectedCars
        {
            get
            {
                var items = new List<ContentInfoScriptable>();
                foreach (var deckButton in _deckButtons)
                {
                    if(deckButton.IsOpen == false) continue; // closed slot doesn't matter
                    if(deckButton.ItemId == -1) continue;

                    items.Add(deckButton.Item);
                }
                return items;
            }
        }

        /// <summary>
        /// True when each of the first _carsToSelect slots holds an item (ItemId -1 means empty);
        /// open state is not checked here.
        /// </summary>
        private bool HasAllCarsSelected
        {
            get
            {
                for(int i = 0; i < _carsToSelect; i++)
                {
                    if(_deckButtons[i].ItemId < 0) return false;
                }
                return true;
            }
        }
        
        #endregion
        
        #region Entry point
        
        public override void WillEnterMenu()
        {
            base.WillEnterMenu();

            // fixture settings
            SetupMatch();

            foreach(var deckButton in _deckButtons) deckButton.IsOpen = false;
            
            // doors
            for(int i = 0; i < _carsToSelect; i++)
            {
                // Delays come to 0.2, 0.7 and 1.2 seconds for slots 0, 1 and 2, so the doors open
                // one after another.
                StartCoroutine(ActivateGarageDoor(i, (i * 0.5f) + 0.2f));
            }
            
            // Name
            _opponentName.text = "connecting to driver hub";
            StartCoroutine(SetOpponentName());
        }

        private void SetupMatch()
        {
            _carsToSelect = 3;
            
            SingletonBase<MatchSettings>.Instance.SetP2Cars(new[] { 2, 3, 4 });
            SingletonBase<MatchSettings>.Instance.p2AIOn = true;
            SingletonBase<MatchSettings>.Instance.level = 0;
            // Random.Range with ints excludes the upper bound, so the offset runs from -2 to 1;
            // with 1 badge and an offset of -2 the sum is -1, which Mathf.Max clamps to 0.
            SingletonBase<MatchSettings>.Instance.opponentPoints = Mathf.Max(0, SingletonBase<PlayerDataManager>.Instance.PlayerData.battleBadges + UnityEngine.Random.Range(-2,2));
        }

        private System.Collections.IEnumerator SetOpponentName()
        {
            // The waits add up to six real seconds before the name is chosen and stored for the
            // match.
            yield return new WaitForSecondsRealtime(2f);
            _opponentName.text = "looking for too hard challenger...";
            yield return new WaitForSecondsRealtime(1f);
            _opponentName.text = "looking for too easy challenger...";
            yield return new WaitForSecondsRealtime(1f);
            _opponentName.text = "looking for worthy challenger...";
            yield return new WaitForSecondsRealtime(2f);
            var opponentName = _namePool.GetName();
            SingletonBase<MatchSettings>.Instance.opponentName = opponentName;
            _opponentName.text = opponentName;
        }

        private System.Collections.IEnumerator ActivateGarageDoor(int i, float delaySeconds)
        {
            yield return new WaitForSecondsRealtime(delaySeconds);

            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new []{_garageDoorSfx}, true);

            // The theme is forced before IsOpen is set, because the IsOpen setter shows the
            // locked-theme marker only if the theme is already forced.
            if(i == 0) _deckButtons[i].ForceTheme(Utils.LevelTheme.Winter);
            _deckButtons[i].IsOpen = true;
        }
        
        #endregion
        
        public void OnCLickPlay()
        {
            // The click does nothing if any required slot is empty, including the short gap a
            // shuffle leaves while it swaps cars.
            if (!HasAllCarsSelected) return;

            List<int> carIds = new List<int>();
            for(int i = 0; i < _carsToSelect; i++)
            {
                carIds.Add(_deckButtons[i].ItemId);
            }
            
            SingletonBase<MatchSettings>.Instance.gameMode = Utils.GameMode.Battle;
            SingletonBase<MatchSettings>.Instance.SetP1Cars(carIds.ToArray());
            SingletonBase<MatchSettings>.Instance.p1Helmet = _helmetButton.ItemId;
            SingletonBase<MatchSettings>.Instance.useMultipleCars = true;
            // LoadScene takes effect on the next frame, so the following line still runs first.
            SceneManager.LoadScene("Game");
            SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
        }

        public void OnClickShuffle()
        {
            List<ContentInfoScriptable> usedItems = new List<ContentInfoScriptable>();
            for (int i = 0; i < _carsToSelect; i++)
            {
                ContentItemList.ListFilter filter = ContentItemList.ListFilter.Default;
                
                // A theme-locked slot only draws cars of its forced theme.
                if (_deckButtons[i].IsThemeLocked)
                {
                    filter.themes.Add(_deckButtons[i].ForcedTheme);
                }
                
                // remove used items from filter pool
                var items = new List<ContentInfoScriptable>(SingletonBase<ResourceManagerMono>.Instance.GetContentInfos(filter));
                // Removing already drawn cars from this fresh copy keeps the three slots distinct.
                foreach (var usedItem in usedItems) items.Remove(usedItem);
                // Breaking leaves this slot and every later one with their current cars.
                if (items.Count == 0) break; // couldn't find new car, maybe player just doesn't have 3 cars on the same theme
                
                var index = UnityEngine.Random.Range(0, items.Count);
                var nextItem = items[index];
                usedItems.Add(nextItem);
                
                // Slot i starts its swap i * 0.1 seconds later; for example, slot 2 empties at 0.2
                // s and shows its new car at 0.6 s.
                StartCoroutine(DelayedCarSwitch(i, nextItem, i * 0.1f));
            }

            // Helmet slots machine
            var helmets = new List<ContentInfoScriptable>(SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfos(new[]
            {
                Rarity.Common,
                Rarity.Rare,
                Rarity.Legendary
            }));
            var selectedHelmets = new List<ContentInfoScriptable>();
            // Five distinct helmets are drawn without replacement; the last one drawn is shown
            // first, and helmets[0] ends up as the chosen helmet.
            for (int i = 0; i < 5; i++)
            {
                var index = UnityEngine.Random.Range(0, helmets.Count);
                var nextHelmet = helmets[index];
                selectedHelmets.Add(nextHelmet);
                helmets.RemoveAt(index);
            }
            StartCoroutine(HelmetSlotsMachine(selectedHelmets));
        }

        private System.Collections.IEnumerator DelayedCarSwitch(int slotIndex, ContentInfoScriptable newItem, float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            
            DeckButton slot = _deckButtons[slotIndex];
            // Clearing first shows the empty frame for 0.4 seconds before the new car appears.
            slot.Item = null;
            
            yield return new WaitForSecondsRealtime(.4f);
            
            slot.Item = newItem;
        }

        private System.Collections.IEnumerator HelmetSlotsMachine(List<ContentInfoScriptable> helmets)
        {
            // Each frame lingers twice as long as the one before (0.05, 0.1, 0.2, 0.4, 0.8 s), so
            // the roll slows down and settles on helmets[0] after 1.55 seconds.
            _helmetButton.Item = null;
            
            yield return new WaitForSecondsRealtime(.05f);
            _helmetButton.Item = helmets[4];
            yield return new WaitForSecondsRealtime(.1f);
            _helmetButton.Item = helmets[3];
            yield return new WaitForSecondsRealtime(.2f);
            
            _helmetButton.Item = helmets[2];
            yield return new WaitForSecondsRealtime(.4f);
            
            _helmetButton.Item = helmets[1];
            yield return new WaitForSecondsRealtime(.8f);
            
            _helmetButton.Item = helmets[0];
        }
    }
}
