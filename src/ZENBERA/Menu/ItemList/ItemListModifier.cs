/*
 * Base asset for objects that supply a list of content items.
 */
using System.Collections.Generic;

using UnityEngine;

namespace ZENBERA.Menu.ItemList
{
    public abstract class ItemListModifier : ScriptableObject
    {
        public abstract List<ContentInfoScriptable> GetItems();
    }
}
