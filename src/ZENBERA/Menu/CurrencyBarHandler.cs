/*
 * Shows only the currency counters that belong to the menu just loaded. The inspector list is
 * copied into a dictionary in OnEnable, each menu load from MenuHandler looks up that menu's
 * currencies, and menus without an entry use defaultCurrencies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZENBERA.Menu
{
    public class CurrencyBarHandler : MonoBehaviour
    {

        [Serializable]
        private struct MenuCurrency
        {
            public Utils.Menus menuName;
            public CurrencyType[] currencies;
        }

        [SerializeField]
        private GameObject[] currencyGameObjets;
        [SerializeField]
        private MenuCurrency[] menuCurrencies;
        [SerializeField]
        private CurrencyType[] defaultCurrencies;

        private MenuHandler menuHandler;
        private Dictionary<Utils.Menus, CurrencyType[]> menuCurrencyDictionary = new Dictionary<Utils.Menus, CurrencyType[]>();


        private void OnEnable()
        {
            menuHandler = GetComponentInParent<MenuHandler>();
            // Subscribing here and removing in OnDisable keeps one handler per enable; a repeated
            // menuName keeps its last entry.
            menuHandler.OnMenuLoaded += OnMenuChanged;

            for (int i = 0; i < menuCurrencies.Length; i++)
            {
                menuCurrencyDictionary[menuCurrencies[i].menuName] = menuCurrencies[i].currencies;
            }
        }

        void OnMenuChanged(Utils.Menus menu)
        {
            ShowSelectedCurrencies(menu);
        }

        private void OnDisable()
        {
            menuHandler.OnMenuLoaded -= OnMenuChanged;
        }

        void ShowSelectedCurrencies(Utils.Menus menu)
        {
            CurrencyType[] currencies;
            menuCurrencyDictionary.TryGetValue(menu, out currencies);
            // A menu with no entry, or an entry whose list is null, falls back to the defaults.
            if (currencies == null)
            {
                currencies = defaultCurrencies;
            }

            for (int i = 0; i < currencyGameObjets.Length; i++)
            {
                
                // Every counter is hidden first and turned back on if any listed currency matches;
                // each object needs a MenuCurrencyCounter.
                currencyGameObjets[i].SetActive(false);

                for (int j = 0; j < currencies.Length; j++)
                {
                    if (currencyGameObjets[i].GetComponent<MenuCurrencyCounter>().Currency == currencies[j])
                    {
                        currencyGameObjets[i].SetActive(true);
                    }
                }
            }
        }
    }
}
