/*
 * Fills a reward panel. For a new car, helmet or arena, it shows that icon and a collection
 * counter that first reads one less than the owned count, then shows the full count after one
 * second. For bolts, it shows the bolt icon and rolls the counter up from the pre-reward total to
 * the current total. The caller must already have added the item or bolts in PlayerDataManager,
 * because both paths derive the earlier value from the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using Utils;
using System.Collections;

public class fillInventoryPanelData : MonoBehaviour
{
	public Text counterText;

	public Image helmet;
	public Image car;
	public Image arena;
	public Image bolt;
	
	/// <summary>
	/// Set by GetContentItemString and shown later by updateCounter.
	/// </summary>
	private string _completeText;


	public void fillInfo(ItemType itemType, bool addItem = false, int bolts = 0)
	{
        // All icons are hidden first so that a reused panel shows at most one.
        this.helmet.gameObject.SetActive(false);
        this.car.gameObject.SetActive(false);
        this.arena.gameObject.SetActive(false);
		this.bolt.gameObject.SetActive(false);
		
		if (addItem)
		{
			this.counterText.text = GetContentItemString(itemType, addItem);
			
			// Any other item type shows no icon.
			switch (itemType)
			{
			case ItemType.Car:
				this.car.gameObject.SetActive(true);
				break;
				
			case ItemType.Helmet:
                this.helmet.gameObject.SetActive(true);
				break;
				
			case ItemType.Level:
                this.arena.gameObject.SetActive(true);
				break;
			}

			// Invoked by name, so renaming updateCounter breaks this call without a compile error.
			this.Invoke ("updateCounter", 1f);
		}
		else
		{
			this.bolt.gameObject.SetActive(true);
			
			GameManager gman = SingletonBase<GameManager>.Instance;
			// For example, holding 1120 bolts after a reward of 120 starts the counter at 1000.
			int initialBolts = SingletonBase<PlayerDataManager>.Instance.GetBoltsCount() - bolts;

			this.counterText.text = (initialBolts) + string.Empty;
			
			StartCoroutine (rollCounter (initialBolts, bolts));
		}

	}

	private IEnumerator rollCounter(float current, float reward)
	{
		yield return new WaitForSeconds (1.7f);

		// Fifty steps 0.05 seconds apart take about 2.5 seconds; a reward of 120 adds 2.4 per
		// step, showing 1002, 1004, 1007 and so on.
		float addition = reward / 50;
		
		for (int i = 50; i > 0; i--)
		{
			current += addition;
			counterText.text = (int)current + string.Empty;
			
			yield return new WaitForSeconds (0.05f);
		}
		
		GameManager gman = SingletonBase<GameManager>.Instance;

		// The final value is read from the saved count, so truncation during the steps cannot
		// leave the counter short.
		counterText.text = SingletonBase<PlayerDataManager>.Instance.GetBoltsCount() + string.Empty;
	}

	private void updateCounter ()
	{
		counterText.text = _completeText;
	}

	private string GetContentItemString(ItemType itemType, bool addItem = false)
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		StringBuilder sb = new StringBuilder();
		
		int count = 0;
		int totalCount = 0;

		// An item type not listed leaves both counts at zero and gives "0/0".
		switch (itemType)
		{
		case ItemType.Car:
			// The owned count spans the seven rarities listed, while the total counts only items
			// unlocked by SlotMachine.
			count = SingletonBase<PlayerDataManager>.Instance.GetPlayersCarCount(new [] { Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia});
			totalCount = SingletonBase<ResourceManagerMono>.Instance.TotalCarCount(new [] { UnlockedBy.SlotMachine });
			break;
			
		case ItemType.Helmet:
			count = SingletonBase<PlayerDataManager>.Instance.GetPlayersHelmetCount(new [] { Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia});
			totalCount = SingletonBase<ResourceManagerMono>.Instance.TotalHelmetCount(new [] { UnlockedBy.SlotMachine });
			break;
			
		case ItemType.Level:
			count = SingletonBase<PlayerDataManager>.Instance.GetPlayersArenaCount(new [] { Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia});
			totalCount = SingletonBase<ResourceManagerMono>.Instance.TotalArenaCount(new [] { UnlockedBy.SlotMachine });
			break;
		}
		
		// The full count is stored before the decrement below, for the delayed update.
		this._completeText = count.ToString() + "/" + totalCount.ToString();
		
		if (addItem) {
			count--;
		}
		
		sb.Append(count.ToString());
		sb.Append("/");
		sb.Append(totalCount.ToString());
		
		return sb.ToString();
	}
}
