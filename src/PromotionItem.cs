/*
 * One promotion bubble for the bobblehead: its texts, buttons and their actions on the current
 * menu, the limits PromotionManager checks before showing it (views, show index, delays, region
 * restrictions, canShow), the bubble prefab and an optional video. ItemWithAction builds an item
 * and hands it to a setup delegate.
 */
using System;
using UnityEngine;

public class PromotionItem
{
	/// <summary>
	/// A video the bubble shows with its thumbnail; it counts as loaded once the thumbnail is
	/// there.
	/// </summary>
	public class Video
	{
		public string title;
		public string videoURL;
		public Texture thumbImage;
	}

	public int id;
	public string[] textKeys;
	public string[] promotionItemDescriptionReplaceStrings;
	public int priority;
	public int maxViewCount;
	public int minIndex;
	public int minShowDelay;
	/// <summary>
	/// In seconds.
	/// </summary>
	public int minTimeBetweenShows;
	public bool dismissable;
	public string bubblePrefabName;
	public string btn1TextKey;
	public string btn2TextKey;
	public Action<IMenuScreen> btn1Delegate;
	public Action<IMenuScreen> btn2Delegate;
	public Func<bool> canShow;
	public Action onShow;
	public RestrictedPromotionItemEntry[] Restrictions;
	public Video video;
	public Video loadedVideo;

	public static PromotionItem ItemWithAction(Action<PromotionItem> setup)
	{
		var item = new PromotionItem();
		setup(item);
		return item;
	}

	public void Preload()
	{
		if (video != null && video.thumbImage != null)
		{
			loadedVideo = video;
		}
	}

	public void OnShow()
	{
		if (onShow != null)
		{
			onShow();
		}
	}
}
