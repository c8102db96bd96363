/*
 * The inventory's scrolling list of collection pages, each page tagged with its level theme by a
 * CollectionPageInfo. Start spawns one theme tab per theme on the pages, in page order. Scrolling
 * raises OnCategoryChange with the theme of the page in view whenever that theme changes, and
 * ScrollTo brings the first page of a theme into view. Slots open their item dialog through
 * DialogManager and mark themselves as ActiveSlot.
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
		_pages.AddRange(_scrollRect.content.GetComponentsInChildren<CollectionPageInfo>());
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
		_scrollRect.onValueChanged.AddListener(position => UpdateCategory());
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
	/// Pages run along the scroll direction, so page i of n sits at normalized position i / (n - 1).
	/// </summary>
	private void SetPageInView(int index)
	{
		float position = _pages.Count > 1 ? (float)index / (_pages.Count - 1) : 0f;
		if (_scrollRect.vertical)
		{
			_scrollRect.verticalNormalizedPosition = 1f - position;
		}
		else
		{
			_scrollRect.horizontalNormalizedPosition = position;
		}
	}

	private int PageInView()
	{
		float position = _scrollRect.vertical ? 1f - _scrollRect.verticalNormalizedPosition : _scrollRect.horizontalNormalizedPosition;
		return Mathf.Clamp(Mathf.RoundToInt(position * (_pages.Count - 1)), 0, _pages.Count - 1);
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
