/*
 * One car slot tied to a raid boss menu or a time attack menu; _index picks which of that menu's
 * cars it shows. Clicking opens the item overlay with the menu's chosen items forced locked, and
 * the picked item comes back through SetCar. SetCar draws the thumbnail and border and, unless
 * silent, writes the car ID back to the menu. Refresh draws the menu's car silently, so it never
 * writes back.
 */
using System.Collections.Generic;
using ZENBERA.Menu;
using UnityEngine;
using UnityEngine.UI;

public class RaidBossCarButton : MonoBehaviour
{
    [SerializeField]
    private RaidBossMenu _raidBossMenu;
    [SerializeField]
    private TimeAttackMenu _timeAttackMenu;
    [SerializeField]
    private CarSelector _carSelector;
    [SerializeField]
    private Image _carSprite;
    [SerializeField]
    private Text _text;
    [SerializeField]
    private Sprite _highlightBorder;
    [SerializeField]
    private Sprite _normalRarityBorder;
	[SerializeField]
	private Sprite _rareRarityBorder;
	[SerializeField]
	private Sprite _legendaryRarityBorder;

    [Tooltip("Nth car to play")]
    [SerializeField] private int _index;

    private CarContentInfoScriptable _carInfo;

    public CarContentInfoScriptable Info { get { return _carInfo; } }

    public void OnClick()
    {
        ContentItemList.ListFilter filter = ContentItemList.ListFilter.Default;
        List<ContentInfoScriptable> items = new List<ContentInfoScriptable>();

        // If both menus are set the time attack one wins here, and only it forces the ObdeLia
        // theme first.
        if (_timeAttackMenu != null)
        {
            items.AddRange(_timeAttackMenu.GetSelectedItems());
            filter.forceFirstTheme = Utils.LevelTheme.ObdeLia;
        }
        else if (_raidBossMenu != null)
        {
            items.AddRange(_raidBossMenu.GetSelectedItems());
        }
        filter.forceLockedItems.AddRange(items);

        // A picked item that is not a car becomes null through the cast, which SetCar treats as an
        // empty slot.
        ItemListOverlay.Show(filter,
            (ContentInfoScriptable item) => { SetCar(item as CarContentInfoScriptable); }, true);
    }

    public void Blink(bool on)
    {
        Image img = GetComponent<Image>();

        // Highlighting affects only an empty slot; once a car is set, its rarity border stays.
        if (_carInfo == null) img.sprite = on ? _highlightBorder : _normalRarityBorder;
    }

    public void Refresh()
    {
        int id = 0;

        if (_raidBossMenu != null)
        {
            id = _raidBossMenu.CarAt(_index);
        }

        // If both menus are set, the time attack ID overwrites the raid boss one.
        if (_timeAttackMenu != null)
        {
            id = _timeAttackMenu.CarAt(_index);
        }

        CarContentInfoScriptable carInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(id);

        SetCar(carInfo, true);
    }

    public void SetCar(CarContentInfoScriptable carInfo, bool silent = false)
    {
        Image img = GetComponent<Image>();
        // An empty slot shows the placeholder text and the normal border. _carInfo keeps any
        // earlier car, so Info and Blink still see it.
        if (carInfo == null)
        {
            img.sprite = _normalRarityBorder;
            _carSprite.gameObject.SetActive(false);
            _text.gameObject.SetActive(true);
            return;
        }
        _carSprite.gameObject.SetActive(true);
        _text.gameObject.SetActive(false);
        _carInfo = carInfo;
        _carSprite.sprite = _carInfo.Thumb;
		// Only Rare and Legendary get their own borders; every ObdeLia rarity and any other
		// value use the normal border.
		switch (_carInfo.Rarity)
		{
		case Rarity.Rare:
			img.sprite = _rareRarityBorder;
			break;
		case Rarity.Legendary:
			img.sprite = _legendaryRarityBorder;
			break;
		case Rarity.CommonObdelia:
		    img.sprite = _normalRarityBorder;
		    break;
		case Rarity.RareObdelia:
		    img.sprite = _normalRarityBorder;
		    break;
		case Rarity.EpicObdelia:
		    img.sprite = _normalRarityBorder;
		    break;
		case Rarity.LegendaryObdelia:
		    img.sprite = _normalRarityBorder;
		    break;
		default:
			img.sprite = _normalRarityBorder;
			break;
		}
        if (!silent)
        {
            if (_raidBossMenu != null)
            {
                _raidBossMenu.SetCar(_index, _carInfo.ID);
            }
            if (_timeAttackMenu != null)
            {
                _timeAttackMenu.SetCar(_index, _carInfo.ID);
            }
        }

    }
}
