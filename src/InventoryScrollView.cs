/*
 * The inventory's horizontally scrolling list of collection pages, each tagged with its level
 * theme by a CollectionPageInfo. Start spawns one theme tab per theme on the pages, in page order.
 * Each frame the theme of the page in view is checked, and OnCategoryChange is raised whenever it
 * changes; ScrollTo brings the first page of a theme into view. Slots open their item dialog
 * through DialogManager and mark themselves as ActiveSlot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class InventoryScrollView : MonoBehaviour
{
	[SerializeField]
	private InventoryDialogManager _dialogManager;
	[SerializeField]
	private ScrollRect _scrollRect;
	[SerializeField]
	private RadioButtonController _radioButtonController;

	private List<CollectionPageInfo> _pages = new List<CollectionPageInfo>();
	private LevelTheme? _currentTheme;

	public event Action<LevelTheme> OnCategoryChange;

	public InventoryDialogManager DialogManager
	{
		get { return _dialogManager; }
	}

	public InventoryPageSlot ActiveSlot { get; set; }

	void Start()
	{
		_pages.AddRange(_scrollRect.GetComponentsInChildren<CollectionPageInfo>(true));
		var themes = new List<LevelTheme>();
		foreach (var page in _pages)
		{
			if (!themes.Contains(page.theme))
			{
				themes.Add(page.theme);
				if (_radioButtonController != null)
				{
					_radioButtonController.SpawnRadioButton(page.theme, this, themes.Count - 1);
				}
			}
		}
	}

	void Update()
	{
		UpdateCategory();
	}

	public bool HasTheme(LevelTheme theme)
	{
		return _pages.Exists(page => page.theme == theme);
	}

	public void ScrollTo(LevelTheme theme)
	{
		int index = _pages.FindIndex(page => page.theme == theme);
		if (index < 0)
		{
			return;
		}
		SetPageInView(index);
		UpdateCategory();
	}

	/// <summary>
	/// Pages run left to right, so page i of n sits at normalized position i / (n - 1).
	/// </summary>
	private void SetPageInView(int index)
	{
		_scrollRect.horizontalNormalizedPosition = _pages.Count > 1 ? (float)index / (_pages.Count - 1) : 0f;
	}

	private int PageInView()
	{
		return Mathf.Clamp(Mathf.RoundToInt(_scrollRect.horizontalNormalizedPosition * (_pages.Count - 1)), 0, _pages.Count - 1);
	}

	private void UpdateCategory()
	{
		if (_pages.Count == 0)
		{
			return;
		}
		LevelTheme theme = _pages[PageInView()].theme;
		if (_currentTheme != theme)
		{
			_currentTheme = theme;
			if (OnCategoryChange != null)
			{
				OnCategoryChange(theme);
			}
		}
	}
}
