/*
 * Shows the player's helmet in a garage-style slot. On each enable it shows the helmet with
 * content id 1, restarts the door animation and hooks its click to an item list overlay limited to
 * helmets. A pick from the overlay, or a value the battle menu's shuffle sets through Item,
 * becomes the current helmet, whose ID the menu reads when the match starts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZENBERA.Menu
{
    [RequireComponent(typeof(SoundButton))]
    public class HelmetButton : MonoBehaviour
    {
        [SerializeField] private SmoothPositionAnimation _garageDoor;
        [SerializeField] private Image _helmetThumb;
        
        private ContentInfoScriptable _currentItem;
        private Vector3? _thumbScale;

        #region MonoBehaviour Lifecycle

        private void OnEnable()
        {
            Setup();
        }

        /// <summary>
        /// Editor wiring: fills references from the children HelmetMask/GarageDoor and
        /// HelmetMask/HelmetThumb.
        /// </summary>
        private void Reset()
        {
            if (_garageDoor == null && transform.Find("HelmetMask").Find("GarageDoor") is var garageDoor && garageDoor != null)
            {
                _garageDoor = garageDoor.GetComponent<SmoothPositionAnimation>();
            }
            
            if (transform.Find("HelmetMask").Find("HelmetThumb") is var helmetThumb && helmetThumb != null)
            {
                _helmetThumb = helmetThumb.GetComponent<Image>();
            }
        }
        #endregion
        
        #region Computed Properties

        public int ItemId => _currentItem.ID;
        
        public ContentInfoScriptable Item
        {
            set
            {
                if (value == null)
                {
                    _currentItem = null;
                    _helmetThumb.enabled = false;
                }
                else
                {
                    _currentItem = value;

                    _helmetThumb.enabled = true;
                    _helmetThumb.sprite = _currentItem.Thumb;
                    if (_thumbScale == null) _thumbScale = _helmetThumb.transform.localScale;
                    // Setting an item through this setter also scales the thumbnail to 2.
                    _helmetThumb.transform.localScale = new Vector3(2f, 2f, 2f);
                }
            }
        }
        #endregion
        
        private void Setup()
        {
            SoundButton button = GetComponent<SoundButton>();
            button.onClick.RemoveListener(OnPressButton);
            button.onClick.AddListener(OnPressButton);

            _currentItem = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(1);
            _helmetThumb.enabled = true;
            if (_thumbScale.HasValue) _helmetThumb.transform.localScale = _thumbScale.Value;
            _helmetThumb.sprite = _currentItem.Thumb;
            // Resetting before Play runs the door animation from its start each time the button is
            // enabled.
            _garageDoor.ResetAnimation();
            _garageDoor.Play();
        }

        private void OnPressButton()
        {
            ContentItemList.ListFilter filter = ContentItemList.ListFilter.Default;
            // The default types are cleared so the overlay lists helmets only.
            filter.itemTypes.Clear();
            filter.itemTypes.Add(Utils.ItemType.Helmet);
            
            ItemListOverlay.Show(filter, (item) =>
            {
                _helmetThumb.enabled = true;
                _helmetThumb.sprite = item.Thumb;
                _currentItem = item;
            }, false);
        }
    }
}
