/*
 * Shows one inventory item in a page slot and opens its dialog on tap. InventoryPage calls
 * InitInventoryPageSlot, which looks up the child images and the thumbnail, before PopulateSlot.
 * PopulateSlot either draws the item or hides the slot for a null entry. Refresh shows owned items
 * at full colour and others with their colour scaled by _dim.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class InventoryPageSlot : MonoBehaviour {

	[Header( "Item info" )]
	public SlotThumbBehavior thumbBehavior;
	public Image slotBackground;

	
	RarityFrameBehaviour _rarityFrame;
	ContentInfoScriptable _info;

	#region Properties
	
	public bool HasContent
	{
		get{ return _hasContent; }
		private set{ _hasContent = value; }
	}

	public ContentInfoScriptable Info
	{
		get{ return _info; }
		set{ _info = value; }
	}


	
	#endregion
	
	#region Private functionality

	Image[] _slotImages;
	float _dim = 0.5f;
	bool _hasContent;
	#endregion
	
	#region Public methods
	public void InitInventoryPageSlot()
	{
		_slotImages = GetComponentsInChildren<Image>();
		thumbBehavior = GetComponentInChildren<SlotThumbBehavior>();
	}
	
	public void PopulateSlot( ContentInfoScriptable info )
	{
		if( _rarityFrame == null )
		{
			_rarityFrame = GetComponentInChildren<RarityFrameBehaviour>();
		}
		
		GetComponentInChildren<SoundButton>().onClick.AddListener(()=>{ OnSlotButtonClick(); });
		if( info != null )
		{
			_info = info;
			HasContent = true;
			Refresh();
		}
		else
		{
			HasContent = false;
			DisableSlot();
		}
	}
	
	public void Refresh()
	{
		if( _info == null )
		{
			return;
		}
		
		thumbBehavior.ThumbImage = SingletonBase<ResourceManagerMono>.Instance.GetBlueItemThumb(_info.ItemType, _info.ID);
		_rarityFrame.Rarity = _info.Rarity;
		
		if( SingletonBase<PlayerDataManager>.Instance.PlayerHasContentItem(_info.ItemType, _info.ID) )
		{
			thumbBehavior.SetThumbImageColor( new Color( 1.0f, 1.0f, 1.0f, 1.0f ) );
			GetComponentInChildren<SlotButtonBehaviour>().RefreshSlotButton( _info );
		}
		else
		{
			// For a missing item, each colour channel of the current thumbnail colour is
			// multiplied by _dim and alpha is forced to 1. For example, _dim 0.5 turns (1,1,1)
			// into (0.5,0.5,0.5).
			Color thumbColor = thumbBehavior.GetThumbColor();
			thumbBehavior.SetThumbImageColor( new Color( thumbColor.r * _dim,
			                                          thumbColor.g * _dim,
			                                          thumbColor.b * _dim, 1.0f ) );
			GetComponentInChildren<SlotButtonBehaviour>().RefreshSlotButton( _info );
		}

		switch(_info.ItemType)
		{
		case Utils.ItemType.Car:
			thumbBehavior.SetThumbImageSize(new Vector2(1.15f,1.15f));
			break;
		case Utils.ItemType.Helmet:
			thumbBehavior.SetThumbImageSize(new Vector2(3f,3f));
			break;
		case Utils.ItemType.Level:
			thumbBehavior.SetThumbImageSize(new Vector2(0.8f,0.8f));
			break;
		}
	}
	
	/// <summary>
	/// Marks this slot as the active one on the parent scroll view, then asks that view's dialog
	/// manager to show the item.
	/// </summary>
	void OnSlotButtonClick()
	{
		InventoryScrollView inventoryScrollView = GetComponentInParent<InventoryScrollView>();
		inventoryScrollView.ActiveSlot = this;
		inventoryScrollView.DialogManager.ShowContentItemInfoDialog( _info, true );
	}

	/// <summary>
	/// Used for null padding entries. It hides the thumbnail, frame and background and disables the
	/// slot button.
	/// </summary>
	void DisableSlot()
	{
		thumbBehavior.gameObject.SetActive( false );
		_rarityFrame.gameObject.SetActive(false);
		GetComponentInChildren<SlotBackground>().IsActive = false;
		GetComponentInChildren<SlotButtonBehaviour>().DisableButton();
	}
	
	#endregion
}
