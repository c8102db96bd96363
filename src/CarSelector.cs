/*
 * Runs the car-picking panel for a RaidBossCarButton. ShowCarSrollSelector opens the panel,
 * records this selector as the static Instance and the button as the target, and previews that
 * button's current car. SetCar applies a picked ID to the target and the preview, and OnClickClose
 * hides the panel and drops the target. SetCar needs the target, so it is only valid between a
 * show and a close.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CarSelector : MonoBehaviour
{
    [SerializeField]
    private GameObject _carScrollSelector;
	
	[SerializeField]
	private CarPreview _carPreview;

	[SerializeField]
    private Text _carName;

	private RaidBossCarButton _target;

	//used to differentiate TA carSelector from RaidBoss
	[SerializeField] bool _timeAttackSelect;   

	private static CarSelector _instance;
	public static CarSelector Instance
	{
		get
		{
			return _instance; 
		}
	}
	
	public void ShowCarSrollSelector(RaidBossCarButton source)
	{
		_instance = this;
		_carScrollSelector.SetActive(true);

		if(source.Info != null)
		{
			_carPreview.SetCar(source.Info);
			_carName.text = SingletonBase<LocalizationManager>.Instance.GetString(source.Info.LocalizationKey);
			StartCoroutine(WaitForFrame(source));
		}
		_target = source;
	}

	/// <summary>
	/// WaitForEndOfFrame resumes once the current frame has rendered, so the just-activated scroll
	/// view has run before Select. source.Info is read when the coroutine resumes.
	/// </summary>
	IEnumerator WaitForFrame(RaidBossCarButton source)
	{
		yield return new WaitForEndOfFrame();
		// this part runs in the next Update() call
		_carScrollSelector.GetComponentInChildren<DualCarScrollView>().Select(source.Info);
	}

	public void SetCar(int id)
	{
		if (id == 0)
		{
			// ID 0 picks a random owned car. The int form of Random.Range excludes the top value,
			// so three owned IDs give an index from 0 to 2, and an empty list gives no valid
			// index.
			int[] ownedCarIds = new int[SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Count];
			SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.CopyTo(ownedCarIds);

			int index = Random.Range(0, SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds.Count);
			id = ownedCarIds[index];
		}

		CarContentInfoScriptable carInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(id);
		
		bool _isBossCar = false;
		
		// Boss cars are refused only in the raid boss selector; the time attack selector skips
		// this check.
		if(!_timeAttackSelect)
		{
            for (int i = 0; i < SingletonBase<PlayerDataManager>.Instance.GetBossCars().Length; i++)
            {
                if (SingletonBase<PlayerDataManager>.Instance.GetBossCars()[i] == id)
                {
                    _isBossCar = true;
                }
            }
		}

		// A missing, unowned or boss car leaves the target, preview and name unchanged.
		if (carInfo != null && (carInfo.IsOwned) && _isBossCar == false)
		{
			_target.SetCar(carInfo);
			_carPreview.SetCar(carInfo);
            _carName.text = SingletonBase<LocalizationManager>.Instance.GetString(carInfo.LocalizationKey);
		}
	}

	public void OnClickClose()
	{
		_carScrollSelector.SetActive(false);
        _carPreview.Clear();
        _target = null;
	}
}
