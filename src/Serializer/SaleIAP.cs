/*
 * Decides whether a once-a-week sale popup may appear at a given popup slot, and builds that
 * popup. Its state is the sale weekday, the slot it appears in, whether it was bought and how
 * often it was requested on the sale day. CanBeShownAtPosition both reads and updates this state,
 * and saves through PlayerDataManager when it changes.
 */
using System;
using UnityEngine;

namespace Serializer
{
    [Serializable]
    public class SaleIAP
    {
        public int popUpPosition;
        public int dayOfTheWeek;
        public bool bought;
        public int timesShown;

        public SaleIAP()
        {
            popUpPosition = 0;
            // Weekdays here run from 1 to 7, because CanBeShownAtPosition adds 1 to DayOfWeek; 7
            // therefore matches Saturday (6 + 1).
            dayOfTheWeek = 7;
            bought = false;
            timesShown = 0;
        }

        public bool CanBeShownAtPosition(int pos)
        {
            // Never shows on the first run.
            if (PlayerDataManager.Instance.FirstRun)
            {
                return false;
            }

            int weekday = ((int)DateTime.Now.DayOfWeek) + 1;

            Debug.Log("SaleIap CanBeShownAtPosition: weekday " + weekday + " showday " + this.dayOfTheWeek);
            Debug.Log("SaleIap CanBeShownAtPosition: request pos " + pos + " showpos " + this.popUpPosition);

            // On any other day, a sale that was shown or bought is reset and moved at random to
            // slot 0 or 1, since an int Random.Range excludes its upper bound, so the next sale
            // day starts fresh.
            if (weekday != this.dayOfTheWeek)
            {
                if (bought || timesShown > 0)
                {
                    bought = false;
                    timesShown = 0;
                    popUpPosition = UnityEngine.Random.Range(0, 2);
                    PlayerDataManager.Instance.SaveGame();
                }
            }

            //special case for test purposes
            if(weekday == dayOfTheWeek && pos == -1)
            {
                // Returns before the bought check and without counting a show.
                return true;
            }

            //normal case
            if (weekday == this.dayOfTheWeek && !bought && pos == this.popUpPosition)
            {
                // Every matching request is counted, even when it then returns false, and the
                // count is saved.
                timesShown++;

                PlayerDataManager.Instance.SaveGame();

                // Over requests 1 to 7 on a sale day, the popup shows on the 1st, 3rd and 6th.
                if (timesShown % 3 == 0 || timesShown == 1) 
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Fills the given popup with the localized "only_today" title, a "-50%" label and the sale
        /// chest sprite, then returns that same instance. The main button hides the popup, and the
        /// cross button's delegate does nothing here.
        /// </summary>
        public Popup GetSaleIapPopupGameObj(Popup popup)
        {
            Popup.BtnDelegate btnDelegatePopupButton = () => 
            {
                popup.Hide(); 
            };

            Popup.BtnDelegate btnDelegateCrossButton = () => 
            {
            };

            UnityEngine.Sprite popupImage = AssetManager.Instance.GetSprite("sale_iap_chest");
            string popupContent = string.Empty; //no content needed

            popup.Init(LocalizationManager.Instance.GetString("only_today"), string.Empty, "-50%",
                popupContent, string.Empty, popupImage, new UnityEngine.Vector2(1f, 1f), 
                btnDelegatePopupButton, btnDelegateCrossButton);

            return popup;
                
        }
    }
}
