/*
 * Shows collectable content as a grid scroller in which each scroll item is one row of _columns
 * entries. Setting Filter rebuilds the list, and so do NextTheme, PreviousTheme and CycleRarity,
 * which edit the filter and assign it back. A rebuild fetches content for the filter, sorts it,
 * destroys the old rows and resets the count. UpdateItemPositions places and scales the rows
 * around the scroll centre and asks ObjectAtIndex for them; ObjectAtIndex builds and caches each
 * row on demand. Owned items call the callback set by SetSelectionCallback when tapped, while the
 * others show how they unlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace ZENBERA.Menu {
	public class ContentItemList : ScrollViewBehavior
	{
		public delegate void ListUpdatedDelegate();
		/// <summary>
		/// Invoked at the end of every CreateList, after the new content and count are in place.
		/// </summary>
		public ListUpdatedDelegate OnListUpdated;

		[Header("Configuration")]
		[SerializeField] private IconMap _iconMap;
		[SerializeField] private int _columns = 4;
		[SerializeField] private Vector2Int _itemSize = new Vector2Int(75,75);
		/// <summary>
		/// Sideways shift per 80 units of distance from the centre in vertical mode; 0 keeps the
		/// rows in a straight column.
		/// </summary>
		[SerializeField] private float _secondaryAxisOffsetRatio;
		[SerializeField] private GameObject _itemTemplate;

		public class ListFilter {
			public List<UnlockedBy> unlocks = new List<UnlockedBy>();
			public List<Rarity> rarities = new List<Rarity>();
			public List<ItemType> itemTypes = new List<ItemType>();
			public List<LevelTheme> themes = new List<LevelTheme>();
			/// <summary>
			/// When true, NextTheme and PreviousTheme do nothing.
			/// </summary>
			public bool ThemeLocked;
			/// <summary>
			/// Owned items in this list are drawn like unowned ones and get no click handler.
			/// </summary>
			public List<ContentInfoScriptable> forceLockedItems = new List<ContentInfoScriptable>();
			/// <summary>
			/// Items of this theme sort ahead of other themes once ownership, unlockability and
			/// unlock level are tied.
			/// </summary>
			public LevelTheme forceFirstTheme = LevelTheme.ObdeLia;

			/// <summary>
			/// Builds a new filter on every read, asking for cars of all three rarities.
			/// </summary>
			public static ListFilter Default { get {
					ListFilter filter = new ListFilter ();
					filter.itemTypes.Add (ItemType.Car);
					filter.rarities.Add (Rarity.Common);
					filter.rarities.Add (Rarity.Rare);
					filter.rarities.Add (Rarity.Legendary);
					return filter;
			}}
			public static ListFilter Empty { get {
					ListFilter filter = new ListFilter ();
					return filter;
			}}
		}

		private List<ContentInfoScriptable> _content;
		private ListFilter _filter = ListFilter.Default;
		private Dictionary<int, GameObject> _itemCache;
		private Action<ContentInfoScriptable> _selectionCallback;

		public ListFilter Filter {
			get { return _filter; }
			// Every assignment rebuilds the list, even when the same object is assigned back after
			// being edited.
			set { _filter = value; CreateList (); }
		}

		public override void CreateList()
		{
			_content = new List<ContentInfoScriptable> ();

			var rarities = _filter.rarities;
			// An empty rarity list is refilled in place, so the filter's own list then holds all
			// three rarities; this is how CycleRarity's cleared state comes back as all rarities.
			if (rarities.Count == 0) {
				rarities.Add (Rarity.Common);
				rarities.Add (Rarity.Rare);
				rarities.Add (Rarity.Legendary);
			}

			_content.AddRange (ResourceManagerMono.Instance.GetContentInfos (Filter));
			SortContent (_content);
			
			_itemCache = new Dictionary<int, GameObject> ();
			// Rows are parented to this transform, so destroying its children removes the old rows
			// before the cache is replaced.
			foreach (Transform child in transform) {
				Destroy (child.gameObject);
			}
			// Rounded up, so 10 items in 4 columns make 3 rows, the last one partial.
			itemCount = (_content.Count + _columns - 1) / _columns;
			ItemCountChanged ();
			// Starting at the maximum position shows row 0 first, because ObjectAtIndex maps the
			// highest scroll index to row 0.
			_currentPosition = _scrollMaxPosition;
			if( OnListUpdated != null ) {
				OnListUpdated();
			}
		}

		private void SortContent(List<ContentInfoScriptable> content) {
			// Order: owned first, then unlockable, then lower UnlockLevel among unowned items,
			// then forceFirstTheme, then Theme, Rarity and ID in ascending order. The * -1 puts
			// true before false, since false compares lower.
			content.Sort((a, b) => {
				int c = 0;

				if( c == 0 ) {
					c = a.IsOwned.CompareTo( b.IsOwned ) * -1;
				}
				if( c == 0 ) {
					c = a.CanBeUnlocked.CompareTo( b.CanBeUnlocked ) * -1;
				}
				// IsOwned is already tied at this point, so checking a alone covers both items.
				if( c == 0 && !a.IsOwned ) {
					c = a.UnlockLevel.CompareTo( b.UnlockLevel );
				}
				if( c == 0 ) {
					if( Filter.forceFirstTheme.Equals( a.Theme ) && !Filter.forceFirstTheme.Equals( b.Theme ) ) {
						c = -1;
					} else if( Filter.forceFirstTheme.Equals( b.Theme ) && !Filter.forceFirstTheme.Equals( a.Theme ) ) {
						c = 1;
					}
				}
				if( c == 0 ) {
					c = a.Theme.CompareTo( b.Theme );
				}
				if( c == 0 ) {
					c = a.Rarity.CompareTo( b.Rarity );
				}
				if( c == 0 ) {
					c = a.ID.CompareTo( b.ID );
				}

				return c;
			});
		}

		public override GameObject	ObjectAtIndex(int index, bool loadIfNotInCache)
		{
			// Reverses the order: with 5 rows, scroll index 4 becomes row 0 and scroll index 0
			// becomes row 4.
			index = itemCount - (1 + index);
			if (!_itemCache.ContainsKey(index))
			{
				_itemCache[index] = CreateRow( index );
			}
			// Runs every time the row is requested, so the size is set again after each
			// positioning pass.
			StartCoroutine( ResetSize( _itemCache[index].GetComponent<RectTransform>() ) );
			return _itemCache[index];
		}

		/// <summary>
		/// Waits until the end of the frame, then sets the width delta to 0 so the row spans its
		/// horizontal anchors exactly, and sets the height to _itemSize.y.
		/// </summary>
		IEnumerator ResetSize( RectTransform rect ) {
			yield return new WaitForEndOfFrame ();
			rect.sizeDelta = new Vector2 (0f, _itemSize.y);
		}

		public override void ObjectHidden(GameObject item)
		{

		}

		private GameObject CreateRow( int row ) {
			GameObject holder = new GameObject( "Row " + row );
			// Row r covers content indices r*_columns through r*_columns+_columns-1, or up to the
			// last item for the final row.
			int startItem = row * _columns;
			holder.transform.SetParent (transform);
			RectTransform holderRect = holder.AddComponent<RectTransform> ();
			// The anchors span the full width at the vertical middle; ResetSize sets the height
			// later.
			holderRect.anchorMin = new Vector2 (0f, 0.5f);
			holderRect.anchorMax = new Vector2 (1f, 0.5f);

			SetupLayout (holder);

			for (int i = 0; i < _columns && startItem + i < _content.Count; i++) {
				CreateItem( holder.transform, _content [startItem + i] );
			}
			return holder;
		}

		private void SetupLayout( GameObject target ) {
			HorizontalLayoutGroup layout = target.AddComponent<HorizontalLayoutGroup> ();
			// Negative spacing makes neighbouring items overlap by 15 units.
			layout.spacing = -15;
			layout.childForceExpandWidth = false;
			layout.childForceExpandHeight = false;
			layout.childControlWidth = false;
			layout.childControlHeight = false;
			layout.childAlignment = TextAnchor.MiddleCenter;
		}

		private GameObject CreateItem( Transform parent, ContentInfoScriptable itemSource ) {
			GameObject item = Instantiate( _itemTemplate, parent );

			Image thumb = item.transform.Find( "Thumb" ).GetComponent<Image>();
			thumb.sprite = itemSource.Thumb;
			thumb.SetNativeSize();

			if( itemSource is HelmetContentInfoScriptable ) {
				// Helmet thumbnails are drawn at double size after SetNativeSize.
				thumb.transform.localScale = new Vector3( 2f, 2f, 2f );
			}

			GameObject rarity = item.transform.Find( "Rarity" ).gameObject;
			rarity.SetActive( true );
			rarity.GetComponent<Image>().sprite = _iconMap.GetRarityBorder( itemSource.Rarity );

			Image buttonSource = item.GetComponent<Image>(),
			frame = buttonSource,
			decoration = item.transform.Find( "Decoration" ).GetComponent<Image>();
			frame.sprite = _iconMap.GetFrame( itemSource.Theme );
			decoration.sprite = _iconMap.GetFrameDecoration( itemSource.Theme );
			// Themes without a decoration sprite hide the decoration image rather than drawing it
			// empty.
			if( decoration.sprite == null ) {
				decoration.enabled = false;
			}

			Text header = item.transform.Find("Extension").GetComponentInChildren<Text>();
			if (itemSource.IsOwned && !Filter.forceLockedItems.Contains(itemSource)) {
				SoundButton button = item.GetComponent<SoundButton>();
				// The handler calls _selectionCallback directly, so SetSelectionCallback must be
				// called before an owned item is tapped; taps made while scrolling are ignored.
				button.onClick.AddListener(() => {
					if (!IsScrolling) {
						_selectionCallback.Invoke(itemSource);
					}
				});
				header.text = "owned";
			} else if(itemSource.CanBeUnlocked) {
				// Unlockable items are greyed out, and the rest are blacked out.
				thumb.color = Color.gray;
				header.text = "unlock now";
			} else {
				// UnlockLevel is shown plus one, so a level of 4 reads as "lvl 5".
				header.text = "lvl "+(itemSource.UnlockLevel+1);
				thumb.color = Color.black;
			}

			return item;
		}

		public void SetSelectionCallback( Action<ContentInfoScriptable> callback ) {
			_selectionCallback = callback;
		}

		protected override void UpdateItemPositions()
		{
			if (!repeating)
			{
				//make scrolling stop at both ends
				_currentPosition = Mathf.Max(Mathf.Min(_currentPosition, _fullScrollingLength + 2 * _springLength), 0);
			}

			for (int i = 0; i < itemCount; i++)
			{
				// Row i sits at i*distanceBetweenItems+_springLength; its offset from
				// _currentPosition sets both its scale and its on-screen coordinate.
				float scrollPosition = i * distanceBetweenItems + _springLength;
				float distanceFromCenter = scrollPosition - _currentPosition;

				if (repeating)
				{
					// In repeating mode, an offset beyond half the range wraps by one full cycle
					// (the range plus one item) to the other side.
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

					// Scale is 1 within scalingMinDistance, minObjectScale beyond
					// scalingMaxDistance and linear in between; for example, min 50, max 150,
					// minObjectScale 0.5 and distance 100 give 0.75 before itemScaleFactor is
					// applied.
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

					// The shift along the other axis grows with distance: at distance 160 and
					// ratio 10 it is 20. Only the vertical layout uses it.
					var offset = ( distanceFromCenter / 80f ) * _secondaryAxisOffsetRatio;
					if (vertical)
					{
						item.transform.localPosition = new Vector3(offset, distanceFromCenter, 1);
					}
					else
					{
						item.transform.localPosition = new Vector3(distanceFromCenter, 0, 1);
					}
				}
				else
				{
					// Rows out of range are deactivated only if they are currently active under
					// this list.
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

		/// <summary>
		/// When not exactly one theme is selected, it jumps to the last enum name; otherwise it
		/// moves to the next name in Enum.GetNames order, wrapping around to the first.
		/// </summary>
		public void NextTheme() {
			if( Filter.ThemeLocked ) {
				return;
			}
			ListFilter filter = Filter;
			List<LevelTheme> themes = filter.themes;
			List<string> names = new List<string>( Enum.GetNames( typeof( LevelTheme ) ) );
			if( themes.Count != 1 ) {
				themes.Clear();
				themes.Add( (LevelTheme)Enum.Parse( typeof( LevelTheme ), names[ names.Count - 1 ] ) );
			} else {
				string selectedTheme = Enum.GetName( typeof( LevelTheme ), themes[0] );
				var index = names.IndexOf( selectedTheme ) + 1;
				if( index >= names.Count ) {
					index = 0;
				}
				themes.Clear();
				themes.Add( (LevelTheme)Enum.Parse( typeof( LevelTheme ), names[index] ) );
			}
			Filter = filter;
		}

		/// <summary>
		/// Mirrors NextTheme: it picks the first enum name when not exactly one theme is selected,
		/// otherwise the previous name, wrapping around to the last.
		/// </summary>
		public void PreviousTheme() {
			if( Filter.ThemeLocked ) {
				return;
			}
			ListFilter filter = Filter;
			List<LevelTheme> themes = filter.themes;
			List<string> names = new List<string>( Enum.GetNames( typeof( LevelTheme ) ) );
			if( themes.Count != 1 ) {
				themes.Clear();
				themes.Add( (LevelTheme)Enum.Parse( typeof( LevelTheme ), names[ 0 ] ) );
			} else {
				string selectedTheme = Enum.GetName( typeof( LevelTheme ), themes[0] );
				var index = names.IndexOf( selectedTheme ) - 1;
				if( index < 0 ) {
					index = names.Count - 1;
				}
				themes.Clear();
				themes.Add( (LevelTheme)Enum.Parse( typeof( LevelTheme ), names[index] ) );

			}
			Filter = filter;
		}

		/// <summary>
		/// Cycles several or none, then Common, Rare, Legendary, then cleared. CreateList turns the
		/// cleared list back into all three rarities, so the next call starts at Common again.
		/// </summary>
		public void CycleRarity() {
			ListFilter filter = Filter;
			List<Rarity> rarities = filter.rarities;
			if( rarities.Count > 1 || rarities.Count == 0 ) {
				rarities.Clear();
				rarities.Add( Rarity.Common );
			} else if( rarities.Contains( Rarity.Common ) ) {
				rarities.Clear();
				rarities.Add( Rarity.Rare );
			} else if( rarities.Contains( Rarity.Rare ) ) {
				rarities.Clear();
				rarities.Add( Rarity.Legendary );
			} else if( rarities.Contains( Rarity.Legendary ) ) {
				rarities.Clear();
			}

			Filter = filter;
		}
	}
}
