/*
 * Drives one button in the debug panel's lists, set up for a car, helmet or arena, for a mission,
 * or for a UI theme. Content and mission buttons drop to 40% alpha when off. Every toggle,
 * including the one made while initialising, writes through to DebugToolsBehaviour's
 * AddContentToPlayer or RemoveContentFromPlayer. These buttons also subscribe to the parent's
 * OnDebugToolsRefreshed, so bulk changes make them re-read player or mission state. Theme buttons
 * skip all of this and only apply a theme and reload Menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using System.Text;
using Utils;
using UnityEngine.SceneManagement;

namespace QuameLio
{
	public class DebugToolsContentButton : MonoBehaviour
	{
		/// <summary>
		/// Table of pool type to colour and icon, used to style mission buttons.
		/// </summary>
		public QuameLioMissionTheme[] missionThemes;
		private int id;
		private DebugToolsContentItemType debugToolsItemType;

		private Image[] _buttonImages;
		private Text[] _buttonTexts;

		/// <summary>
		/// Starts true; initialisation sets it to match the real state.
		/// </summary>
		private bool _isToggeled = true;

		/// <summary>
		/// Setting IsToggled both stores the value and runs Toggle, so it changes player data as
		/// well as the look.
		/// </summary>
		public bool IsToggled
		{
			get
			{
				return _isToggeled;
			}
			set
			{
				_isToggeled = value;
				Toggle(_isToggeled);
			}
		}

		/// <summary>
		/// Texts and images are addressed by index in GetComponentsInChildren order: text 0 gets
		/// the id, text 1 the localized name, and image 1 the icon.
		/// </summary>
		public void InitContentButton(ContentInfoScriptable info, ItemType itemType)
		{
			CacheComponents();
			_buttonTexts[0].text = info.ID.ToString();
			_buttonTexts[1].text = SingletonBase<LocalizationManager>.Instance.GetString(info.LocalizationKey);

			Sprite itemSprite = null;
			id = info.ID;

			if (itemType == ItemType.Car)
			{
				itemSprite = ((CarContentInfoScriptable) info).Icon;
				debugToolsItemType = DebugToolsContentItemType.CAR;
			}
			else if (itemType == ItemType.Helmet)
			{
				itemSprite = ((HelmetContentInfoScriptable)info).Icon;
				debugToolsItemType = DebugToolsContentItemType.HELMET;
			}
			else if (itemType == ItemType.Level)
			{
				itemSprite = ((ArenaContentInfoScriptable)info).Icon;
				debugToolsItemType = DebugToolsContentItemType.LEVEL;
			}
			else
			{
				Debug.LogError("ERROR! sprite for given item type not found");
			}

			// The initial state comes from GameManager's unlocked list for this item type and
			// availability. Either branch calls Toggle, which writes that same state back to the
			// player.
			if (SingletonBase<GameManager>.Instance.GetUnlockedItems(itemType, info.GameAvailibility).Contains(info.ID))
			{
				Toggle(true);
			}
			else
			{
				Toggle(false);
				// Toggle does not touch the field, so it is set here to match.
				_isToggeled = false;
			}

			_buttonImages[1].sprite = itemSprite;

			GetComponentInParent<DebugToolsBehaviour>().OnDebugToolsRefreshed += RefreshButton;
		}

		/// <summary>
		/// Mission variant. The label gets a localized hardcore prefix for hardcore versions, and
		/// the background colour and icon come from the theme matching the mission's pool type.
		/// </summary>
		public void InitContentButton(RuntimeMission mission)
		{
			CacheComponents();

			id = mission.MissionID;
			debugToolsItemType = DebugToolsContentItemType.MISSION;

			_buttonTexts[0].text = mission.MissionID.ToString();
			if (mission.IsHardCoreVersion)
			{
				StringBuilder missionName = new StringBuilder();
				missionName.Append(SingletonBase<LocalizationManager>.Instance.GetString("hardcore"));
				missionName.Append(" ");
				missionName.Append(SingletonBase<LocalizationManager>.Instance.GetString(mission.MissionName));
				_buttonTexts[1].text = missionName.ToString();
			}
			else
			{
				_buttonTexts[1].text = SingletonBase<LocalizationManager>.Instance.GetString(mission.MissionName);
			}

			bool themeFound = false;
			Debug.Log("mission themes length: " + missionThemes.Length);
			for (int i = 0; i < missionThemes.Length; i++)
			{
				Debug.Log("theme: " + missionThemes[i].theme.ToString());
			}

			// There is no break, so if several themes share a pool type, the last one wins.
			for (int t = 0; t < missionThemes.Length; t++)
			{
				if (mission.MissionPoolType == missionThemes[t].theme)
				{
					QuameLioMissionTheme theme = missionThemes[t];
					_buttonImages[0].color = theme.activeColor;
					_buttonImages[1].sprite = theme.icon;
					themeFound = true;
				}
			}

			if (!themeFound)
			{
				Debug.LogError("Error! Pool type couldn't be resolved! poold id: " + mission.MissionPoolType.ToString());
			}

			// The button is turned on when MissionManager reports the mission completed, and off
			// otherwise. Each assignment runs Toggle.
			if (SingletonBase<MissionManager>.Instance.IsMissionCompleted(mission.MissionID))
			{
				IsToggled = true;
			}
			else
			{
				IsToggled = false;
			}

			GetComponentInParent<DebugToolsBehaviour>().OnDebugToolsRefreshed += RefreshButton;
		}

		/// <summary>
		/// Theme buttons skip CacheComponents, so they get no toggle listener and no refresh
		/// subscription.
		/// </summary>
		public void InitContentButton(string themeName)
		{
			GetComponentInChildren<Text>().text = themeName;
			GetComponent<Button>().onClick.AddListener(() => { OnThemeButton(themeName); });
		}

		public void OnToggleButton()
		{
			IsToggled = !IsToggled;
		}

		/// <summary>
		/// Must run before the index lookups in the init methods; it also wires the click to
		/// OnToggleButton.
		/// </summary>
		private void CacheComponents()
		{
			Button button = GetComponent<Button>();
			button.onClick.AddListener(() => { OnToggleButton(); });

			_buttonImages = GetComponentsInChildren<Image>();
			_buttonTexts = GetComponentsInChildren<Text>();
		}

		/// <summary>
		/// Keeps each graphic's colour but sets alpha to 1 when on or 0.4 when off, then pushes the
		/// state to player data.
		/// </summary>
		private void Toggle(bool active)
		{
			Graphic[] graphics = GetComponentsInChildren<Graphic>();
			foreach (var g in graphics)
			{
				g.color = active ? new Color(g.color.r, g.color.g, g.color.b, 1.0f) : new Color(g.color.r, g.color.g, g.color.b, 0.4f);
			}

			if (active)
			{
				AddContentItemToPlayer();
			}
			else
			{
				RemoveContentItemFromPlayer();
			}
		}

		private void AddContentItemToPlayer()
		{
			GetComponentInParent<DebugToolsBehaviour>().AddContentToPlayer(debugToolsItemType, id);
		}

		private void RemoveContentItemFromPlayer()
		{
			GetComponentInParent<DebugToolsBehaviour>().RemoveContentFromPlayer(debugToolsItemType, id);
		}

		/// <summary>
		/// Handler for OnDebugToolsRefreshed. It rereads ownership or completion for this id and
		/// assigns the result to IsToggled, which runs Toggle.
		/// </summary>
		private void RefreshButton()
		{
			switch (debugToolsItemType)
			{
				case DebugToolsContentItemType.CAR:
					IsToggled = SingletonBase<PlayerDataManager>.Instance.PlayerData.HasItem(ItemType.Car, id);
					break;
				case DebugToolsContentItemType.HELMET:
					IsToggled = SingletonBase<PlayerDataManager>.Instance.PlayerData.HasItem(ItemType.Helmet, id);
					break;
				case DebugToolsContentItemType.LEVEL:
					IsToggled = SingletonBase<PlayerDataManager>.Instance.PlayerData.HasItem(ItemType.Level, id);
					break;
				case DebugToolsContentItemType.MISSION:
					IsToggled = SingletonBase<MissionManager>.Instance.IsMissionCompleted(id);
					break;
				case DebugToolsContentItemType.THEME:
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Reloading Menu lets the freshly built scene pick up the new theme.
		/// </summary>
		private void OnThemeButton(string theme)
		{
			SingletonBase<GameManager>.Instance.ThemeManager.SetTheme(theme);
			SceneManager.LoadScene("Menu");
		}
	}
}
