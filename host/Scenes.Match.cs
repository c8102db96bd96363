/*
 * The match area's scene data: the on-screen steering buttons of the game canvas (pointer down
 * and up through an EventTrigger to GameUI's handlers), the garage lists' arrow buttons and the
 * red lists' player index, the end screen's ad buttons and the Resources a match loads.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void MatchMenu(GameObject canvas, MenuHandler handler)
	{
		CarSelectionMenu garage = handler.carSelectionMenuObj.GetComponent<CarSelectionMenu>();
		foreach (GameObject list in new[] { garage.scrollViewCarsBlue, garage.scrollViewCarsRed, garage.scrollViewHelmetsBlue, garage.scrollViewHelmetsRed, garage.scrollViewArenas }) {
			ScrollViewBehavior scroll = list.GetComponent<ScrollViewBehavior>();
			/* Beside the list, not in it: a list's Refresh hides all its children. */
			Child(garage.gameObject, list.name + "Left", typeof(SoundButton)).GetComponent<Button>().onClick.AddPersistentListener(scroll, "OnLeftClick");
			Child(garage.gameObject, list.name + "Right", typeof(SoundButton)).GetComponent<Button>().onClick.AddPersistentListener(scroll, "OnRightClick");
		}
		garage.scrollViewCarsRed.GetComponent<CarScrollView>().playerIndex = 2;
		garage.scrollViewHelmetsRed.GetComponent<HelmetScrollView>().playerIndex = 2;
		/* The Play button is the one the garage greys out while a locked item is picked. */
		UnityEngine.Object.DestroyImmediate(garage.startGameButton);
		garage.startGameButton = garage.transform.Find("playButton").gameObject;
	}

	static partial void MatchGame(GameObject canvas, GameUI ui)
	{
		Steering(ui, ui.panel1PControls, "Left", "P1Left");
		Steering(ui, ui.panel1PControls, "Right", "P1Right");
		Steering(ui, ui.panel2PControls, "P1Left", "P1Left");
		Steering(ui, ui.panel2PControls, "P1Right", "P1Right");
		Steering(ui, ui.panel2PControls, "P2Left", "P2Left");
		Steering(ui, ui.panel2PControls, "P2Right", "P2Right");
		/* Online each side steers its own car with player one's axis (Multiplayer reads HumanController(1)). */
		foreach (GameObject panel in new[] { ui.panelMultiplayerControlsBlue, ui.panelMultiplayerControlsRed }) {
			Steering(ui, panel, "Left", "P1Left");
			Steering(ui, panel, "Right", "P1Right");
			panel.SetActive(false);
		}
		/* The end screen's game-over offer (x times the reward for an ad) waits hidden. */
		GameOverOffer offer = ui.panelClassicModeUI.GetComponent<ClassicModeUI>()._gameOverOffer;
		Child(offer.gameObject, "Offer", typeof(SmoothPositionAnimation));
		Buttons(offer);
		offer.gameObject.SetActive(false);
	}

	static partial void MatchResources()
	{
		/* The sponsor popup shown over the match while an interstitial starts. */
		GameObject sponsor = Engine.Prefab("InterstitialPopup");
		sponsor.AddComponent<RectTransform>();
		sponsor.AddComponent<Image>().sprite = new Sprite { name = "sponsor_popup" };
		Resources.Register("Menus/InterstitialPopup", sponsor);
		/* The liquids of sudden death: a trigger on the Water layer that drowns helmets; water shows its surface frames. */
		foreach (string liquid in new[] { "Water", "Lava", "Oil" }) {
			GameObject prefab = Engine.Prefab(liquid);
			prefab.layer = LayerMask.NameToLayer("Water");
			prefab.tag = "Water";
			prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = liquid.ToLower() };
			prefab.AddComponent<PolygonCollider2D>().isTrigger = true;
			if (liquid == "Water") {
				foreach (string part in new[] { "bottom", "front1", "front2", "front3", "back1", "back2", "back3" }) {
					Child(prefab, part, typeof(SpriteRenderer));
				}
			}
			Resources.Register("Sudden Death Prefabs/" + liquid, prefab);
		}
	}

	/* A steering button: held down it steers (OnBtnDown…), let go it stops (OnBtnUp…). */
	static void Steering(GameUI ui, GameObject panel, string name, string handler)
	{
		GameObject button = Child(panel, name, typeof(Image), typeof(EventTrigger));
		button.GetComponent<Image>().sprite = new Sprite { name = "button_" + name.ToLower() };
		EventTrigger trigger = button.GetComponent<EventTrigger>();
		foreach (var entry in new[] { (EventTriggerType.PointerDown, "OnBtnDown"), (EventTriggerType.PointerUp, "OnBtnUp") }) {
			var e = new EventTrigger.Entry { eventID = entry.Item1 };
			e.callback.AddPersistentListener(ui, entry.Item2 + handler);
			trigger.triggers.Add(e);
		}
	}
}
