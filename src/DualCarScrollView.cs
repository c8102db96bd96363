/*
 * Lays the car list out in two rows, pairing consecutive entries into columns, with the random
 * entry still at index 0. It reuses CarScrollView's list building and item creation. It overrides
 * the cache lookup, the positioning pass and the scroll range to suit the two-row layout. Select
 * scrolls toward a car and preselects its item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DualCarScrollView : CarScrollView {

	public override void CreateList ()
	{
		// The base CreateList clears only the cache, so the existing item objects are destroyed
		// here first.
		foreach (Transform child in transform) {
			GameObject.Destroy (child.gameObject);
		}
		base.CreateList ();
	}

	public void Select( CarContentInfoScriptable info ) {
		// If no car matches, num stays -1, so (num + 1) / 2 gives column 0 and the random entry at
		// index 0 is preselected.
		int num = -1;
		for( int i = 0, L = _cars.Count; i < L; i++ ) {
			if( _cars[i].ID == info.ID ) {
				num = i;
				break;
			}
		}
		GoToItem( (num + 1) / 2 );
		// Car i's item lives at index i+1 because of the random slot.
		var item = ObjectAtIndex( num + 1, true ).GetComponent<DualCarSelectionScrollViewItem>();
		item.PreSelect();
	}

	public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
	{
		GameObject item = null;
		try
		{
			item = _itemCache[index];
			CarSelectionScrollViewItem currentItem = item.GetComponent<CarSelectionScrollViewItem>();
			if(currentItem.isLocked && PlayerDataManager.Instance.PlayerData.openCarIds.Contains(currentItem.objectId))
			{
				currentItem.infobuttonObj.SetActive (false);
				currentItem.nameObj.SetActive (true);

				currentItem.imageObj.GetComponent<Image> ().color = Color.white;

			} 
		}
		catch (KeyNotFoundException)
		{
			item = null;
		}

		if(item == null && loadIfNotInCache)
		{
			// index must be at most _cars.Count, since _cars[index-1] is read without a check.
			int carIndex = index - 1;

			item = CreateCarScrollViewItem((playerIndex == 1), (index == 0 ? null : _cars [carIndex]));

			_itemCache[index] = item;
		}

		return item;
	}

	protected override void UpdateItemPositions()
	{
		if (!repeating)
		{
			//make scrolling stop at both ends
			_currentPosition = Mathf.Max(Mathf.Min(_currentPosition, _fullScrollingLength + 2 * _springLength), 0);
		}

		int itemNum = 0;
		for (int i = 0; i < itemCount; i++)
		{
			// itemNum runs 0,1,1,2,2,3 for i = 0 to 5; together with the one-column shift for odd
			// i below, the pairs (0,1), (2,3) and (4,5) share columns 0, 1 and 2.
			itemNum += i % 2;
			float scrollPosition = itemNum * distanceBetweenItems + _springLength;
			float distanceFromCenter = scrollPosition - _currentPosition;

			if (repeating)
			{
				if (distanceFromCenter > _fullScrollingLength * 0.5f)
				{
					distanceFromCenter -= _fullScrollingLength + distanceBetweenItems;
				}
				else if (distanceFromCenter < -_fullScrollingLength * 0.5f)
				{
					distanceFromCenter += _fullScrollingLength + distanceBetweenItems;
				}
			}

			float absDistance = Mathf.Abs(distanceFromCenter);
			if (absDistance <= distanceItemVisible)
			{
				float scale;

				GameObject item = ObjectAtIndex(i, true);

				if (item.transform.parent == null || !item.activeSelf)
				{
					item.transform.SetParent(transform);
					item.SetActive(true);
				}

				if (absDistance < scalingMaxDistance)
				{
					if (absDistance > scalingMinDistance)
					{
						float objectDistanceFromScaleMin = absDistance - scalingMinDistance;
						float fullScaleDistance = scalingMaxDistance - scalingMinDistance;
						if (fullScaleDistance <= 0)
						{
							scale = 1;
						}
						else
						{
							scale = Mathf.Min(minObjectScale + (1 - objectDistanceFromScaleMin / fullScaleDistance) * (1 - minObjectScale), 1);
						}
					}
					else
					{
						scale = 1;
					}
				}
				else
				{
					scale = minObjectScale;
				}

				scale = Mathf.Min(scale * itemScaleFactor, itemScaleFactor);
				item.transform.localScale = new Vector3(scale, scale, item.transform.localScale.z);

				if (vertical)
				{
					item.transform.localPosition = new Vector3(0, distanceFromCenter, 1);
				}
				else
				{
					float rowHeight = 30;
					// Even indices sit at height 30 and odd ones at -20, one column to the left;
					// this shift comes after scale and visibility were worked out from the
					// unshifted distance.
					if (i % 2 == 1) {
						rowHeight += -50f;
						distanceFromCenter -= distanceBetweenItems;
					}
					item.transform.localPosition = new Vector3 (distanceFromCenter, rowHeight, 1);
				}
			}
			else
			{
				GameObject item = ObjectAtIndex(i, false);
				if (item != null)
				{
					if (item.transform.parent == transform && item.activeSelf)
					{
						item.SetActive(false);
						ObjectHidden(item);
					}
				}
			}
		}
	}

	protected override void ItemCountChanged()
	{
		//set the range that's freely scrollable
		_fullScrollingLength = ((itemCount - 1) * distanceBetweenItems) /2f;
		_scrollMinPosition = _springLength;
		_scrollMaxPosition = _fullScrollingLength + _springLength;
	}

}
