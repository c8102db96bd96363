/*
 * Decides once per day whether to show a daily reward popup and keeps the streak count. Nothing
 * shows on the first run. Otherwise, once today reaches nextRewardTime, the next time moves to
 * tomorrow's midnight, the streak continues only if today is the day after the last reward, and
 * the popup is initialised with the new count.
 */
using System;
using UnityEngine;


namespace Serializer
{
	[Serializable]
	public class DailyReward
	{
        public DailyReward()
		{
			consecutiveDays = 0;
		}

		public DailyRewardPopup TryGetDailyRewardPopup(DailyRewardPopup dailyRewardPopupScript)
		{
			if (SingletonBase<PlayerDataManager>.Instance.FirstRun) 
			{
				return null;
			}

			
			DateTime currDate = SingletonBase<GameManager>.Instance.today;
			Debug.Log("CURR TIME " + currDate.ToString());
			Debug.Log("NEXT REWARD TIME " + nextRewardTime.ToString());
			if(currDate >= nextRewardTime) {
				nextRewardTime = currDate.AddDays(1).Date;

				// Example: the last reward was on day 10. Claiming on day 11 raises a streak of 1
				// to 2, but claiming on day 12 restarts the streak at 1.
				if (!currDate.Date.Equals(previousRewardDate.AddDays(1).Date))
				{
					consecutiveDays = 0;
				}

				previousRewardDate = currDate.Date;
				consecutiveDays += 1;
				dailyRewardPopupScript.Init(consecutiveDays, nextRewardTime);
				SingletonBase<PlayerDataManager>.Instance.SaveGame();
				return dailyRewardPopupScript;
			}

			// Regular path
			SingletonBase<PlayerDataManager>.Instance.SaveGame();
			return null;
		}


		public int consecutiveDays;
		public DateTime previousRewardDate;
		public DateTime nextRewardTime;

	}
}
