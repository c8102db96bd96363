/*
 * A theme tab for the inventory list. Clicking it toggles it through the controller, and it
 * scrolls the InventoryScrollView to its theme when that theme is present. In turn, the scroll
 * view's category change event turns this tab on when its theme comes up and off otherwise. A tab
 * whose theme is restricted destroys itself during init without registering.
 */
using UnityEngine;

public class InventoryRadioButton : IconRadioButton
{
	public InventoryScrollView scrollView;
	public Utils.LevelTheme theme;

	public override void InitRadioButton(int ID)
	{
		bool shouldRemove = SingletonBase<ResourceManagerMono>.Instance.IsRestrictedTheme(theme);

		if(shouldRemove)
		{
			// SetScrollView has already subscribed the handler, so it is removed before the object
			// is destroyed.
			SubscribeToCollection(false);
			Destroy(gameObject);
			
		}
		else
		{
			base.InitRadioButton(ID);
			SubscribeToCollection(true);
		}
	}
	
	private bool OwnsSomeObdeliaContent()
	{
		foreach (int id in SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds)
		{
			CarContentInfoScriptable car = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(id);
			if(car.Theme == Utils.LevelTheme.ObdeLia)
			{
				return true;
			}
		}
		
		foreach (int id in SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds)
		{
			ArenaContentInfoScriptable arena = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(id);
			if(arena.Theme == Utils.LevelTheme.ObdeLia)
			{
				return true;
			}
		}
		
		return false;
	}

    public override void OnRadioButtonClick()
    {
        base.OnRadioButtonClick();
        if (scrollView.HasTheme(theme))
        {
            scrollView.ScrollTo(theme);
        }
    }

    private void SubscribeToCollection(bool subscribe)
    {
        // Removing first keeps a single handler attached, even though SetScrollView and init both
        // subscribe.
        scrollView.OnCategoryChange -= OnCategoryChange;
        if (subscribe)
        {
            scrollView.OnCategoryChange += OnCategoryChange;
        }
    }

    public void SetScrollView(InventoryScrollView targetScrollView)
    {
        scrollView = targetScrollView;
        SubscribeToCollection(true);
    }

    private void OnDestroy()
    {
        SubscribeToCollection(false);
    }

    private void OnCategoryChange(Utils.LevelTheme currentTheme)
    {
        if (currentTheme == theme)
        {
            // Set directly rather than through the controller, so the controller's record of the
            // toggled ID is not updated.
            IsToggled = true;
        }
        else
        {
            IsToggled = false;
        }
    }
}
