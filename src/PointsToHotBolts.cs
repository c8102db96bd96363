/*
 * Fills a reward panel for the special time-attack event when it is enabled. The first three
 * reward tiers each show a required score and a hot-bolt amount. The fourth tier shows its
 * required score and a car, whose thumbnail and name are looked up from that tier's value.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointsToHotBolts : MonoBehaviour {

    [SerializeField]
    Text _smallPoints;
    [SerializeField]
    Text _smallBolts;

    [SerializeField]
    Text _mediumPoints;
    [SerializeField]
    Text _mediumBolts;

    [SerializeField]
    Text _largePoints;
    [SerializeField]
    Text _largeBolts;

    [SerializeField]
    Text _maxPoints;

    [SerializeField]
    Image _carThumb;
    [SerializeField]
    Text _carName;

    /// <summary>
    /// Runs on every enable, so the labels match the reward list at the moment the panel is shown.
    /// The list is fetched again for each label, and it must hold at least four entries.
    /// </summary>
    void OnEnable()
    {
        _smallPoints.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_points", SingletonBase<PlayerDataManager>.Instance.GetTimeAttackRewards(Utils.TimeAttackEvent.Special)[0].requiredScore.ToString());
        _smallBolts.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_hot_bolts", SingletonBase<PlayerDataManager>.Instance.GetTimeAttackRewards(Utils.TimeAttackEvent.Special)[0].value.ToString());

        _mediumPoints.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_points", SingletonBase<PlayerDataManager>.Instance.GetTimeAttackRewards(Utils.TimeAttackEvent.Special)[1].requiredScore.ToString());
        _mediumBolts.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_hot_bolts", SingletonBase<PlayerDataManager>.Instance.GetTimeAttackRewards(Utils.TimeAttackEvent.Special)[1].value.ToString());

        _largePoints.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_points", SingletonBase<PlayerDataManager>.Instance.GetTimeAttackRewards(Utils.TimeAttackEvent.Special)[2].requiredScore.ToString());
        _largeBolts.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_hot_bolts", SingletonBase<PlayerDataManager>.Instance.GetTimeAttackRewards(Utils.TimeAttackEvent.Special)[2].value.ToString());

        _maxPoints.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("x_points", SingletonBase<PlayerDataManager>.Instance.GetTimeAttackRewards(Utils.TimeAttackEvent.Special)[3].requiredScore.ToString());

        // For this tier the value is read as an item id rather than a bolt count, and it is
        // resolved to the car's content info.
        int itemId = SingletonBase<PlayerDataManager>.Instance.GetTimeAttackRewards(Utils.TimeAttackEvent.Special)[3].value;
        CarContentInfoScriptable CarInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(itemId);

        _carName.text = SingletonBase<LocalizationManager>.Instance.GetString(CarInfo.NameKey);
        _carThumb.sprite = CarInfo.Thumb;
        // Resizes the image to the pixel size of the new sprite, because car thumbnails can differ
        // in size.
        _carThumb.SetNativeSize();
    }
}
