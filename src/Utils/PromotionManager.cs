/*
 * Chooses which promotion item the mascot shows next and records each showing in the saved player
 * data. Candidates come from PromotionData.PromotionItems. Either setup method stores one in
 * nextItem, IsNextPromotionItemAvailable reports whether one is held, GetNextPromotionItem records
 * the view and returns it, and ConsumeNextPromotionItem clears it. Per-item view records keyed by
 * id, plus one global seen counter, feed the eligibility filters. GetNextPromotionItem therefore
 * must follow a setup call that left nextItem non-null.
 */
using System;
using System.Collections.Generic;
using Networking;
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
	public class PromotionManager
	{
		private PromotionItem nextItem;

		public PromotionManager ()
		{
		}

		public void Initialize ()
		{
			PreloadItems ();
		}

		public void PreloadItems ()
		{
			foreach (PromotionItem item in PromotionData.PromotionItems) {
				// Check for region restriction
				if (!IsRestricted (item)) {
					item.Preload ();
				}
			}
		}

		/// <summary>
		/// True when any restriction entry's country code equals the player's region; a null
		/// restrictions array means the item is unrestricted.
		/// </summary>
		private bool IsRestricted (PromotionItem item)
		{
			bool restricted = false;
			RestrictedPromotionItemEntry[] restrictions = item.Restrictions;
			CountryCodes region = GameManager.Instance.PlayerRegion;

			if (restrictions != null) {
				for (int i = 0; i < restrictions.Length; i++) {
					if (restrictions [i].CountryCode == region) {
						restricted = true;
						break;
					}
				}
			}

			return restricted;
		}

		public void DismissPromotionItem ()
		{
			UnityEngine.Object.FindObjectOfType<BobbleheadController> ().Hide ();
		}

		public bool IsNextPromotionItemAvailable ()
		{
			return !(nextItem == null);
		}

		public void ConsumeNextPromotionItem ()
		{
			nextItem = null;
		}

		/// <summary>
		/// Stops at the first id match and takes it only if its canShow check passes or is absent;
		/// with no match or a failed check nextItem keeps its previous value.
		/// </summary>
		public void SetupSpecificPromotionItem (int id)
		{
			foreach (PromotionItem item in PromotionData.PromotionItems) {
				if (item.id == id) {
					// Check if item can be shown
					if (item.canShow == null || item.canShow ()) {
						nextItem = item;
					}
					break;
				}
			}
		}

		public void SetupNextPromotionItem ()
		{
			int seenCount = PlayerDataManager.Instance.PlayerData.seenPromotionItemsCount;
			int prioritySum = 0;
			PromotionItem specialItem = null;
			List<PromotionItem> nonSpecialItems = new List<PromotionItem> ();
			foreach (PromotionItem item in PromotionData.PromotionItems) {
				PromotionSeenData seenItem = null;
				if (PlayerDataManager.Instance.PlayerData.seenPromotionItems.ContainsKey (item.id)) {
					seenItem = PlayerDataManager.Instance.PlayerData.seenPromotionItems [item.id];
				}

				int seenTimes = 0;
				int seenIndex = -1;
				// Fallback for never-seen items, lying far enough back that the time-between-shows
				// filter passes.
				DateTime seenTime = DateTime.Parse ("2016-05-05");
				if (seenItem != null) {
					seenTimes = seenItem.times;
					seenIndex = seenItem.lastIndex;
					seenTime = seenItem.lastDateTime;
				}

				// Disqualify because of too many views
				if (item.maxViewCount > 0 && seenTimes >= item.maxViewCount) {
					continue;
				}

				// Disqualify because of minIndex
				if (seenCount < item.minIndex) {
					continue;
				}

				// Disqualify because of missing minShowDelay
				int seenEverywhereSince = seenCount - seenIndex - 1;
				if (seenIndex >= 0 && seenEverywhereSince < item.minShowDelay) {
					continue;
				}

				// Disqualify because of missing minTimeBetweenShows
				int timeSince = (int)(GameManager.Instance.GetServerOrDeviceTime () - seenTime).TotalSeconds;
				if (timeSince < item.minTimeBetweenShows) {
					continue;
				}

				// Disqualify because of missing video resource
				if (item.video != null && item.loadedVideo == null) {
					continue;
				}

				// Disqualify because the item doesn't want to be shown
				if (item.canShow != null && !item.canShow ()) {
					continue;
				}

				// A priority of 10000 or more marks a special item that is taken at once and ends
				// the scan, so the first qualifying one in list order wins.
				if (item.priority >= 10000) {
					specialItem = item;
					break;
				} else {
					nonSpecialItems.Add (item);
					prioritySum += item.priority;
				}
			}

			// Check for special items
			if (specialItem != null) {
				nextItem = specialItem;
				return;
			}

			// Weighted pick. With priorities 3 and 5, a target of 1 to 3 selects the first item
			// and 4 to 8 the second. Priority 0 items are never picked. If nothing qualified,
			// prioritySum is 0, Range(1, 1) gives 1, the loop has nothing to visit and nextItem
			// keeps its prior value.
			int targetPriority = UnityEngine.Random.Range (1, prioritySum + 1);
			int currentPriority = 0;
			for (int i = 0; i < nonSpecialItems.Count; i++) {
				PromotionItem item = nonSpecialItems [i];
				currentPriority += item.priority;
				if (targetPriority <= currentPriority) {
					nextItem = item;
					break;
				}
			}
		}

		public PromotionItem GetNextPromotionItem ()
		{
			ShowItem ();
			return nextItem;
		}

		/// <summary>
		/// Creates the view record on first showing. It then stamps the time, stores the current
		/// global count as lastIndex before incrementing it, bumps the item's own count and saves.
		/// Requires nextItem to be non-null.
		/// </summary>
		private void ShowItem ()
		{
			PromotionSeenData seenItem = null;
			if (PlayerDataManager.Instance.PlayerData.seenPromotionItems.ContainsKey (nextItem.id)) {
				seenItem = PlayerDataManager.Instance.PlayerData.seenPromotionItems [nextItem.id];
			}

			if (seenItem == null) {
				seenItem = new PromotionSeenData ();
				PlayerDataManager.Instance.PlayerData.seenPromotionItems.Add (nextItem.id, seenItem);
			}

			seenItem.lastDateTime = GameManager.Instance.GetServerOrDeviceTime ();
			seenItem.lastIndex = PlayerDataManager.Instance.PlayerData.seenPromotionItemsCount++;
			seenItem.times++;
			PlayerDataManager.Instance.SaveGame ();
		}
	}
}
