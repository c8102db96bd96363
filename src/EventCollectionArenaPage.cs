/*
 * Runs the purchase buttons on an event arena page: on enable it hides them if the arena is owned,
 * and otherwise shows its hot-bolt price. The free option asks PlayerDataManager to check whether
 * arenas can be opened, then either hides the buttons or shows an unlock info popup. The craft
 * option opens the item dialog and subscribes to its purchase event; the handler hides the buttons
 * and unsubscribes. Disabling the page also unsubscribes, so the handler does not outlive the
 * visit.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventCollectionArenaPage : MonoBehaviour
{
        [SerializeField] private ArenaContentInfoScriptable _arena;
        [SerializeField] private GameObject[] _buttons;
        [SerializeField] private Text _boltPrice;

        private InventoryDialogManager _dialogManager;

        /// <summary>
        /// Found through the parent InventoryScrollView and cached; while no such parent exists it
        /// stays null and is looked up again on each access.
        /// </summary>
        private InventoryDialogManager DialogManager
        {
                get
                {
                        if (_dialogManager == null)
                        {
                                var inventoryView = GetComponentInParent<InventoryScrollView>();
                                if (inventoryView != null)
                                {
                                        _dialogManager = inventoryView.DialogManager;
                                }
                        }
                        return _dialogManager;        
                }
        }

        private void OnEnable()
        {
                if (_arena.IsOwned)
                {
                        HideButtons();
                        return;
                }
                _boltPrice.text = _arena.GetHotBoltPrice().ToString();
        }

        private void OnDisable()
        {
                if (DialogManager != null)
                {
                        DialogManager.OnPurchase -= OnPurchase;
                }
        }

        public void OnClickGetForFree()
        {
                if (_arena.IsOwned) return;
                // Ownership is checked again after this call because the call may open this arena.
                SingletonBase<PlayerDataManager>.Instance.CheckIfArenasCanBeOpened();
                if(_arena.IsOwned)
                        HideButtons();
                else
                {
                        var menuHandler = GetComponentInParent<MenuHandler>();
                        // The cast throws if the popup registered under this value is not a
                        // ObdeliaArenaUnlockInfoPopup; the popup's own Hide is passed as its
                        // close action.
                        var popup =
                                (ObdeliaArenaUnlockInfoPopup)menuHandler.GetPopup(Utils.Popups.wheelsOnWednesdayInfo3);
                        popup.Init("title", string.Empty, string.Empty, string.Empty, string.Empty, null, new Vector2(),
                                () => popup.Hide());
                        popup.SetArena(_arena);
                        menuHandler.ShowPopup(popup, false);
                }
        }

        public void OnClickCraft()
        {
                if (DialogManager != null)
                {
                        // Each click adds another subscription, and each OnPurchase call removes
                        // one.
                        DialogManager.OnPurchase += OnPurchase;
                        DialogManager.ShowContentItemInfoDialog(_arena, true);
                }
        }

        private void OnPurchase()
        {
                HideButtons();
                if (DialogManager != null)
                {
                        DialogManager.OnPurchase -= OnPurchase;
                }
        }

        private void HideButtons()
        {
                foreach (GameObject button in _buttons)
                {
                        button.SetActive(false);
                }
        }
}
