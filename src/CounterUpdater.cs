// <summary>
// Shows the owned / total counts of cars, helmets and arenas.
// </summary>

using UnityEngine;
using UnityEngine.UI;
using System.Text;
using Utils;

public class CounterUpdater : MonoBehaviour
{
    public Text carsTotalText;
    public Text levelsTotalText;
    public Text helmetsTotalText;

    public Text helmetsTotalText2;

	/// <summary>
	/// Recounts every time the panel is enabled, so the text shows ownership at that moment and
	/// does not follow later changes while it stays open.
	/// </summary>
	private void OnEnable()
	{
        UpdateCounters();
	}

	/// <summary>
	/// Each label field must be assigned, since every one is written without a null check.
	/// </summary>
	public void UpdateCounters()
    {
        GameManager gm = SingletonBase<GameManager>.Instance;

        carsTotalText.text = GetContentItemString(Utils.ItemType.Car);
        helmetsTotalText.text = GetContentItemString(Utils.ItemType.Helmet);
        // The second helmet label copies the first string, so both show the same count.
        helmetsTotalText2.text = helmetsTotalText.text;
        levelsTotalText.text = GetContentItemString(Utils.ItemType.Level);
    }

    /// <summary>
    /// Builds "owned/total" for one item type: 3 owned of 12 cars gives "3/12". Each case passes a
    /// rarity set to both the player's count and ResourceManagerMono's total, so both numbers cover
    /// the listed rarities. Any other item type leaves both counts at zero and returns "0/0".
    /// </summary>
    private string GetContentItemString(Utils.ItemType itemType)
    {
        GameManager gm = SingletonBase<GameManager>.Instance;
        StringBuilder text = new StringBuilder();

        int playerItemCount = 0;
        int totalCount = 0;
        switch (itemType)
        {
            case Utils.ItemType.Car:
                playerItemCount = SingletonBase<PlayerDataManager>.Instance.GetPlayersCarCount(new Rarity[] { Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia});
                totalCount = SingletonBase<ResourceManagerMono>.Instance.TotalCarCount(new Rarity[] { Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia});
                break;
            case Utils.ItemType.Helmet:
                playerItemCount = SingletonBase<PlayerDataManager>.Instance.GetPlayersHelmetCount(new Rarity[] { Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia});
                totalCount = SingletonBase<ResourceManagerMono>.Instance.TotalHelmetCount(new Rarity[] { Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia});
                break;
            case Utils.ItemType.Level:
                playerItemCount = SingletonBase<PlayerDataManager>.Instance.GetPlayersArenaCount(new Rarity[] { Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia });
                totalCount = SingletonBase<ResourceManagerMono>.Instance.TotalArenaCount(new Rarity[] { Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia,
                                                                                                        Rarity.LegendaryObdelia, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia});
                break;
        }

        text.Append(playerItemCount.ToString());
        text.Append("/");
        text.Append(totalCount.ToString());

        return text.ToString();
    }
}
