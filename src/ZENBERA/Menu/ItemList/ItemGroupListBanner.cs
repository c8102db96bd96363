/*
 * A list modifier asset, created from the Item list menu, whose GetItems returns null instead of a
 * list.
 */
using System.Collections.Generic;

using UnityEngine;

namespace ZENBERA.Menu.ItemList
{
    [CreateAssetMenu(menuName = "Item list/Item group", fileName = "ItemGroup")]
    public class ItemGroupListBanner : ItemListModifier
    {
        public override List<ContentInfoScriptable> GetItems()
        {
            return null;
        }
    }
}
