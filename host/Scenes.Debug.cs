/*
 * The debug tools' scene data: the Menu scene's testing panel (DebugToolsBehaviour with its content tabs,
 * mission lists, language buttons and the FPS counter) and the Game scene's in-game debug menu. As in the
 * game's scenes they are always placed and remove themselves outside a development build (GAME_DEVELOPMENT_BUILD).
 * Each of the panel's actions is a button named after its method, with its argument where it takes one:
 * DebugTools/ChangeCoinBalance(100), DebugTools/OnClickBossStatus(True), DebugTools/AddAllContentItems(CAR) …
 */
using System;
using System.Linq;
using System.Reflection;
using QuameLio;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public static partial class Scenes
{
	static partial void DebugMenu(GameObject canvas, MenuHandler handler)
	{
		var panel = new GameObject("DebugTools", typeof(RectTransform), typeof(Canvas));
		GameObject tabView = Child(panel, "TabViewParent");
		DebugToolsBehaviour tools = panel.AddComponent<DebugToolsBehaviour>();
		tools.tabView = tabView;
		Fill(tools);
		foreach (ItemType type in new[] { ItemType.Car, ItemType.Helmet, ItemType.Level }) {
			DebugToolsScrollView tab = Child(tabView, type + "Tab").AddComponent<DebugToolsScrollView>();
			tab.itemType = type;
			tab.buttonPrefab = DebugContentButton();
			tab.content = Child(tab.gameObject, "Content").transform;
		}
		DebugToolsMissionList missions = Child(tabView, "MissionTab").AddComponent<DebugToolsMissionList>();
		missions.buttonPrefab = DebugContentButton();
		missions.content = Child(missions.gameObject, "Content").transform;
		DebugToolsMissionPoolList pools = Child(tabView, "MissionPoolTab").AddComponent<DebugToolsMissionPoolList>();
		pools.poolButtonPrefab = DebugButton(Engine.Prefab("PoolButton"));
		pools.content = Child(pools.gameObject, "Content").transform;
		pools.missionList = missions;
		Child(tabView, "Languages").AddComponent<DebugToolsLanguageSelector>().buttonTemplate = DebugButton(Engine.Prefab("LanguageButton")).gameObject;
		Child(panel, "FpsCounter", typeof(Text)).AddComponent<FpsCounter>();
		foreach (MethodInfo m in typeof(DebugToolsBehaviour).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(m => m.ReturnType == typeof(void) && !m.IsSpecialName)) {
			ParameterInfo[] parameters = m.GetParameters();
			if (parameters.Length == 0) {
				DebugButton(Child(panel, m.Name)).onClick.AddPersistentListener(tools, m.Name);
			}
			else if (parameters.Length == 1 && DebugArguments(m).Length > 0) {
				foreach (object argument in DebugArguments(m)) {
					DebugButton(Child(panel, m.Name + "(" + argument + ")")).onClick.AddPersistentListener(tools, m.Name, argument);
				}
			}
		}
	}

	static partial void DebugGame(GameObject canvas, GameUI ui)
	{
		GameObject menu = Child(canvas, "InGameDebugMenu");
		Buttons(menu.AddComponent<InGameDebugMenu>());
	}

	/* The arguments the panel's buttons give a method that takes one: amounts up and down, every stage, both states, each item type. */
	static object[] DebugArguments(MethodInfo m)
	{
		Type type = m.GetParameters()[0].ParameterType;
		if (m.Name == "OnClickSetPhase") {
			return new object[] { 0, 1, 2, 3 };
		}
		if (type == typeof(int)) {
			return new object[] { 100, -100 };
		}
		if (type == typeof(bool)) {
			return new object[] { true, false };
		}
		return type.IsEnum ? Enum.GetValues(type).Cast<object>().ToArray() : new object[0];
	}

	static Button DebugButton(GameObject holder)
	{
		holder.AddComponent<Image>();
		Child(holder, "Label", typeof(Text));
		return holder.AddComponent<Button>();
	}

	/* A content tab's toggle: background and icon images, id and name texts. */
	static DebugToolsContentButton DebugContentButton()
	{
		GameObject prefab = Engine.Prefab("DebugToolsContentButton");
		DebugButton(prefab);
		Child(prefab, "Icon", typeof(Image));
		Child(prefab, "Name", typeof(Text));
		DebugToolsContentButton button = prefab.AddComponent<DebugToolsContentButton>();
		button.missionThemes = new QuameLioMissionTheme[0];
		return button;
	}
}
