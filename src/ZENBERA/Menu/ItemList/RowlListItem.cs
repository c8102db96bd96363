/*
 * An asset that supplies a one-item list holding its configured content item; the list is built on
 * the first call and rebuilt whenever the cached list is null or empty.
 */
using System.Collections.Generic;

using UnityEngine;

namespace ZENBERA.Menu.ItemList
{
    [CreateAssetMenu(menuName = "Item list/Row item", fileName = "RowItem")]
    public class RowlListItem : ItemListModifier
    {
        [SerializeField] private ContentInfoScriptable _item;
        [SerializeField] private GameObject _prefab;

        private List<ContentInfoScriptable> _cachedList;

        public override List<ContentInfoScriptable> GetItems()
        {
            if (_cachedList == null || _cachedList.Count == 0)
            {
                _cachedList = new List<ContentInfoScriptable>();
                _cachedList.Add(_item);
            }
            
            return _cachedList;
        }
    }
}
