/*
 * Fills a page's slots, in child order, from a list of items. The caller's list itself is padded
 * with nulls up to the slot count, so leftover slots show as disabled, and items beyond the slot
 * count are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryPage : MonoBehaviour {

	InventoryPageSlot[] _slots;

	public void InitInventoryPage( List<ContentInfoScriptable> infos )
	{
		_slots = GetComponentsInChildren<InventoryPageSlot>();
		
		if( infos.Count < _slots.Length )
		{
			int newItemsCount = _slots.Length - infos.Count;
			for( int i = 0 ; i < newItemsCount ; i++ )
			{
				infos.Add( null );
			}
		}
		
		for( int i = 0 ; i < _slots.Length ; i++ )
		{
			_slots[i].InitInventoryPageSlot();
			_slots[i].PopulateSlot( infos[i] );
		}
	}
}
