/*
 * Chooses the offers shown on each store tab. Every GetIAPList call rebuilds CurrentlyActiveIaps
 * in UpdateSetList. Default-store offers go in first at priority 0, then offers from each set
 * template active today at that set's priority. Any offer whose content the player owns, or whose
 * special condition fails, is swapped for the first eligible filler of its category.
 * CreateIapDictionary then groups the list by category and OrderIapList sorts the requested tab,
 * using priorities that UpdateSetList wrote onto the shared assets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;

namespace IapControllers
{
	public class IAPRotationController : MonoBehaviour
	{
		// where to put the default store asset
		[SerializeField]
		private IAPSetTimeTemplate DefaultStore;

		/// <summary>
		/// Rebuilt from scratch on every GetIAPList call; insertion order matters because
		/// CanAddBigIAP compares against offers already in it.
		/// </summary>
		private List<IAPContentInfo> CurrentlyActiveIaps;


		[SerializeField]
		private IAPSetTimeTemplate[] _setTemplates;

		public IAPSetTimeTemplate[] SetTemplates
		{
			get { return _setTemplates; }
		}

		Dictionary<IAPTabCategory, List<IAPContentInfo>> TabDictionary;

		[SerializeField]
		private bool PrintIapInformation;

		/// <summary>
		/// The whole pipeline runs per call, so the result follows current player data, today's
		/// date and remote settings. A category with no active offer yields an empty array.
		/// </summary>
		public List<IAPContentInfo> GetIAPList(Utils.IAPTabCategory category)
		{
			UpdateSetList();
			CreateIapDictionary();
			if (PrintIapInformation) PrintIapInfo();
			if (TabDictionary.ContainsKey(category))
			{

				var items = OrderIapList(TabDictionary[category]);
				return new List<IAPContentInfo>(items);
			}

			return new List<IAPContentInfo>();
		}

		/// <summary>
		/// Every list created here holds at least one offer, which OrderIapList relies on when it
		/// reads the first element.
		/// </summary>
		private void CreateIapDictionary()
		{
			TabDictionary = new Dictionary<IAPTabCategory, List<IAPContentInfo>>();
			foreach (var iap in CurrentlyActiveIaps)
			{
				if (TabDictionary.ContainsKey(iap.Category))
				{
					TabDictionary[iap.Category].Add(iap);
				}
				else
				{
					TabDictionary.Add(iap.Category, new List<IAPContentInfo> { iap });
				}
			}
		}

		/// <summary>
		/// Checks whether the Player owns all content in the IAP.
		/// </summary>
		/// <returns><c>true</c>, if does not own all content, <c>false</c> otherwise.</returns>
		/// <param name="iap">Iap.</param>
		private bool PlayerDoesNotOwnAllContent(IAPContentInfo iap)
		{

			// Counts owned items per kind and returns true if any non-empty kind has an unowned
			// item, or if the offer has no content at all. Two cars with one owned gives true;
			// both cars owned and no helmets or arenas gives false.
			int carCounter = 0;
			int helmetCounter = 0;
			int arenaCounter = 0;
			bool valueAdded = false;

			foreach (var carID in iap.CarContent)
			{
				if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Contains((int)carID))
					carCounter++;

			}
			foreach (var helmetID in iap.HelmetContent)
			{
				if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds.Contains((int)helmetID))
					helmetCounter++;

			}
			foreach (var levelID in iap.ArenaContent)
			{
				if (SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds.Contains((int)levelID))
					arenaCounter++;

			}

			bool playerDoesNotOwnEverything = false;
			if (iap.CarContent.Length > 0 && iap.CarContent.Length > carCounter)
			{
				playerDoesNotOwnEverything = true;

			}
			if (iap.HelmetContent.Length > 0 && iap.HelmetContent.Length > helmetCounter)
			{
				playerDoesNotOwnEverything = true;

			}
			if (iap.ArenaContent.Length > 0 && iap.ArenaContent.Length > arenaCounter)
			{
				playerDoesNotOwnEverything = true;

			}
			if (iap.CarContent.Length == 0 && iap.HelmetContent.Length == 0 && iap.ArenaContent.Length == 0)
			{
				playerDoesNotOwnEverything = true;
			}

			if (playerDoesNotOwnEverything)
			{
				return true;
			}
			return false;

		}


		/// <summary>
		/// Checks whether all special requirements are met.
		/// </summary>
		/// <returns><c>true</c>, if special conditions are true, <c>false</c> otherwise.</returns>
		/// <param name="iap">Iap.</param>
		private bool CheckSpecialConditions(IAPContentInfo iap)
		{
            // Offers without the flag always pass. For the starter pack, IsStarterPackActive
            // already stamps the start time on its first call, so the check below writes only if
            // it is still the default, and both branches return true. The Facebook button passes
            // until its reward is reclaimed, and any other SKU passes.
            if (iap.HasSpecialAvailabilityRequirement)
			{
				switch (iap.IAPSKUString)
				{
					case "sku_starter_pack":

                            if (DriveAheadStoreAssets.IsStarterPackActive())
                        {
							// starter pack information is stored in playerdata now (timespan the player has left until reset)
							if (SingletonBase<PlayerDataManager>.Instance.PlayerData.StarterPackStartTime.Equals(new System.DateTime())){
								var networkTime = SingletonBase<GameManager>.Instance.GetRawServerTime();
        						var pstNetworkTime = TimeManager.networkTimeToPst(networkTime);
								SingletonBase<PlayerDataManager>.Instance.PlayerData.StarterPackStartTime = pstNetworkTime;
								return true;
							}else{
								return true;
							}
						}
						else
						{
							return false;
						}
					case "sku_facebookButton":
						if (SingletonBase<PlayerDataManager>.Instance.PlayerData.fbLikeRewardReclaimed)
						{
							return false;
						}
						else
						{
							return true;
						}
					default:
						return true;
				}
			}
			return true;
		}



		/// <summary>
		/// Sorts the list by priority. Left is greater.
		/// </summary>
		/// <returns>The sorted list</returns>
		/// <param name="iaps">Iaps which need to be sorted.</param>
		private IAPContentInfo[] OrderIapList(List<IAPContentInfo> iaps)
		{
			// Higher Priority comes first, then lower WithinSetPriority: offers A (2, 1), B (2, 0)
			// and C (0, 0) sort to B, A, C.
			iaps.Sort(new Comparison<IAPContentInfo>((x, y) =>
			{
				if (x.Priority > y.Priority) return -1;
				if (x.Priority < y.Priority) return 1;

				if (x.WithinSetPriority < y.WithinSetPriority) return -1;
				if (x.WithinSetPriority > y.WithinSetPriority) return 1;

				// they are equal
				return 0;
			}));

			Debug.Log("Highest priority is: " + iaps.First().name);
			return iaps.ToArray();
		}

		/// <summary>
		/// Only default-store offers and their fillers go through this check, so while remote
		/// settings are missing the default store contributes nothing. A SKU's setting is a string
		/// searched for today's lower-case English day name, so "monday,friday" disables the offer
		/// on Fridays.
		/// </summary>
		private bool IsIAPDisabledToday(IAPContentInfo iap)
		{
			// remote settings arent loaded yet so we pretend the IAP is disabled.
			if (!SingletonBase<RemoteSettingsManager>.Instance.RemoteSettingsLoaded)
			{
				return true;
			}
			string disabledStringsByWeekdays;
			SingletonBase<RemoteSettingsManager>.Instance.DisabledIAPsByWeekdays.TryGetValue(iap.IAPSKUString, out disabledStringsByWeekdays);
            
            
			if (disabledStringsByWeekdays != null)
			{
				var iapday = SingletonBase<GameManager>.Instance.today.DayOfWeek.ToString().ToLower();
				if (disabledStringsByWeekdays.Contains(iapday))
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Which Iaps are viewable should update once a day (if the date changes)
        /// Which Iap is in each slot by order of priority
        /// </summary>
        private void UpdateSetList()
        {
        	// Default-store offers take Priority 0 and a running counter, so they keep asset order
        	// and sort behind any set with a positive SetPriority.
        	CurrentlyActiveIaps = new List<IAPContentInfo>();
            int counterCurrentSet = 0;
		
        	// extract the important IAPS from the default store
        	foreach (var iap in DefaultStore.IapContent)
			{
				// Because of short-circuiting, CheckSpecialConditions, which can stamp the
				// starter-pack start time, runs only for offers whose content is not fully owned.
				if (PlayerDoesNotOwnAllContent(iap) && CheckSpecialConditions(iap) && !IsIAPDisabledToday(iap))
				{
					iap.Priority = 0;
					iap.WithinSetPriority = counterCurrentSet;
					counterCurrentSet++;
					CurrentlyActiveIaps.Add(iap);
				}
				else
				{
					// change the IAP to a filler IAP if the player owns all the content
					foreach (var fillIAP in DefaultStore.FillContent)
					{
						// The first same-category filler whose content is not fully owned and that
						// passes its special condition takes the slot. The weekday check here uses
						// the filler's own SKU, and if no filler qualifies the slot is left
						// out.
						if (fillIAP.Category == iap.Category)
						{
							if (PlayerDoesNotOwnAllContent(fillIAP) && !IsIAPDisabledToday(fillIAP))
							{
								// preserve the special checks
								if (CheckSpecialConditions(fillIAP))
								{
									Debug.Log("Changing " + iap.name  + " to " + fillIAP.name);
									fillIAP.Priority = 0;
									fillIAP.WithinSetPriority = counterCurrentSet;
									counterCurrentSet++;
									CurrentlyActiveIaps.Add(fillIAP);
									break;
								}
							}
							else
							{
								continue;
							}
						}

				    }
				}
			}


			// extract important IAPs from the components
			// To keep everything ordered by priorities, we iterate through the sets, and the takes the IAPS by order of defined
			// priority when filling in the list of IAPs
			foreach (var currentSet in SetTemplates)
			{
                int counterInCurrentSet = 0;
				if (currentSet.isActive(SingletonBase<GameManager>.Instance.today))
				{

					for (int i = 0; i < currentSet.IapContent.Length; i++)
					{

						var iap = currentSet.IapContent[i];
                		bool iapIsViable = true;

						// Weekday disabling is not applied to set offers: only ownership and
						// special conditions trigger a filler swap, and with no eligible filler
						// the slot is dropped.
						if (!PlayerDoesNotOwnAllContent(iap) || !CheckSpecialConditions(iap))
						{
							iapIsViable = false;
							foreach (var fillIap in currentSet.FillContent)
							{
								if (iap.Category == fillIap.Category)
								{
									if (PlayerDoesNotOwnAllContent(fillIap))
									{
										if (CheckSpecialConditions(fillIap))
										{
											Debug.Log("Changing " + iap.name + " to " + fillIap.name);
											iap = fillIap;
											iapIsViable = true;
											break;
										}
									}
									else
									{
										continue;
									}
								}
							}

						}

						if (iapIsViable)
						{
							// if iap is already added just reject
							if (CurrentlyActiveIaps.Contains(iap))
							{
								Debug.Log("Iap already added, not adding again");
							}
							else
							{
                            	iap.Priority = currentSet.SetPriority;
								iap.WithinSetPriority = counterInCurrentSet;
								// The counter advances even when CanAddBigIAP rejects the offer,
								// leaving a gap that does not change relative order.
								counterInCurrentSet++;
								Debug.Log("Adding iap " + iap.name);
								if (iap.IsBigIap)
								{

									if (CanAddBigIAP(iap))
									{
										CurrentlyActiveIaps.Add(iap);
									}
								}
								else
								{
									CurrentlyActiveIaps.Add(iap);
								}
							}
						}
					}
				}
			}

        }

        /*
         *  * Should always show the IAP with the highest priority
         * If you replace it: make sure that the replaced one not remain but only the iap that has the highest priority.
         */
        bool CanAddBigIAP(IAPContentInfo iap)
        {
            // Allows a big offer when its category has none yet, or removes an existing one whose
            // Priority is lower. It refuses when the existing priority is equal or higher. An
            // existing big offer at priority 1 and a new one at 3 removes the old one and returns
            // true.
            int indexToRemove = -1;

            bool bigIapInSetExists = false;

            for (int i = 0; i < CurrentlyActiveIaps.Count; i++)
            {
                var alreadyAddedIap = CurrentlyActiveIaps[i];
                if (alreadyAddedIap.Category == iap.Category && alreadyAddedIap.IsBigIap)
                {
                    bigIapInSetExists = true;

                    if (alreadyAddedIap.Priority < iap.Priority)
                    {
                        Debug.Log("Replacing " + alreadyAddedIap.name + " priority  is: " + alreadyAddedIap.Priority);
                        Debug.Log("Replacee " + iap.name + " priority  is: " + iap.Priority);

                        indexToRemove = i;
                    }
                }
            }

            if (indexToRemove != -1)
            {
                CurrentlyActiveIaps.RemoveAt(indexToRemove);

                return true;
            }
            else if (!bigIapInSetExists)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

		private void PrintIapInfo()
		{
			// currentMonth holds the number of days in the current month, 29 for a leap-year
			// February, and the loop logs one line per day listing the set templates active that
			// day.
			int currentMonth = System.DateTime.DaysInMonth(SingletonBase<GameManager>.Instance.today.Year,SingletonBase<GameManager>.Instance.today.Month);
			string text = "Iaps Active this month\n";
			for (int i = 1; i <= currentMonth; i++)
			{
			    var dayString = new System.DateTime(SingletonBase<GameManager>.Instance.today.Year, SingletonBase<GameManager>.Instance.today.Month, i);

				string day = dayString.ToShortDateString() + " ";
				foreach (var currentSet in SetTemplates)
				{
					if (currentSet.isActive(dayString))
					{
						day += currentSet.name + ", ";
					}
				}
				text += day + "\n";
			}
			Debug.Log(text);
		}

	}
}
