/*
 * The popups' scene data: the daily login reward popup with its five day slots per strip, the daily
 * challenge popup with its row and the reward popup, the mascot on the main menu with the speech
 * bubbles it loads, the licence (nickname and age), consent and data request popups with their
 * fields and buttons, and the settings screen's button that opens the data request popup.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public static partial class Scenes
{
	static readonly string[] bubbles = { "BobbleheadBubble", "BobbleheadYoutubeBubble", "BobbleheadSubscribeYoutubeBubble",
		"BubbleStarterPack", "GoToStoreBubble", "BobbleheadSoccerOffer", "BubblePlayObdeLia" };

	static partial void PopupsMenu(GameObject canvas, MenuHandler handler)
	{
		DailyRewardPopup daily = handler.dailyRewardPopUpPrefab.GetComponent<DailyRewardPopup>();
		foreach (GameObject panel in new[] { daily.firstSetOfDaysPanel, daily.nextSetOfDaysPanel, daily.nextSetOfDaysAnimatedPanel }) {
			panel.AddComponent<RectTransform>();
			panel.AddComponent<Animator>();
			for (int day = 1; day <= 5; day++) {
				GameObject slot = Child(panel, "Day" + day);
				foreach (string image in new[] { "BaseImage", "Glow", "CheckMark", "RewardImage", "Coin" }) {
					Child(slot, image, typeof(Image));
				}
				Child(slot, "DayLabel", typeof(Text));
				Child(slot, "RewardLabel", typeof(Text));
			}
		}
		daily.spinLights = Enumerable.Range(1, 5).Select(i => Child(daily.gameObject, "SpinLight" + i)).ToArray();
		daily.sparkles = Enumerable.Range(1, 5).Select(i => Child(daily.gameObject, "Sparkles" + i, typeof(ParticleSystem)).GetComponent<ParticleSystem>()).ToArray();
		Child(daily.timeUntilRewardObj, "Label", typeof(Text));
		daily.exclamationBubble.AddComponent<Animator>();
		daily.closeButton.GetComponent<Button>().onClick.AddPersistentListener(daily, "OnClickExit");
		daily.spinButton.GetComponent<Button>().onClick.AddPersistentListener(daily, "OnClickCasino");

		DailyChallengePopup challenge = handler.dailyChallengePopupPrefab.AddComponent<DailyChallengePopup>();
		Fill(challenge);
		Buttons(challenge);
		GameObject row = Serialized<GameObject>(challenge, "_dailyChallengeItemPrefab");
		row.AddComponent<RectTransform>();
		Fill(row.AddComponent<DailyChallengeItem>());

		DriversLisence licence = handler.driversLisencePopup.AddComponent<DriversLisence>();
		Fill(licence);
		Serialized<InputField>(licence, "nicknameField").onEndEdit.AddPersistentListener(licence, "TypingEnded");
		Wire(licence, "ImOver16", "ImUnder16");

		handler.consentPopup.AddComponent<RectTransform>();
		Wire(handler.consentPopup.AddComponent<ConsentPopup>(), "IConsent", "IDoNotConsent", "OpenPrivacyPolicy");

		GDPRDataRequest request = handler.dataRequestPopup.AddComponent<GDPRDataRequest>();
		Fill(request);
		Buttons(request);
		Wire(request, "SendRequest");
		foreach (string mark in new[] { "checkmarkDataRetrieve", "checkmarkDataErasure", "checkmarkUnderstood" }) {
			Serialized<GameObject>(request, mark).SetActive(false);
		}
		Child(handler.settingsMenuObj, "DataRequest", typeof(SoundButton)).GetComponent<Button>().onClick.AddListener(() =>
			handler.ShowPopup(handler.GetPopup(Popups.dataRequestPopup)));

		BobbleheadController bobblehead = handler.mainMenuObj.GetComponent<MainMenu>().bobblehead;
		Fill(bobblehead.gameObject.AddComponent<HighlightableTutorialObject>());
	}

	static partial void PopupsResources()
	{
		foreach (string name in bubbles) {
			BobbleheadBubble bubble = Engine.Prefab(name).AddComponent<BobbleheadBubble>();
			bubble.button1 = Child(bubble.gameObject, "button1", typeof(SoundButton));
			bubble.button1Text = Child(bubble.button1, "Label", typeof(Text)).GetComponent<Text>();
			bubble.button2 = Child(bubble.gameObject, "button2", typeof(SoundButton));
			bubble.button2Text = Child(bubble.button2, "Label", typeof(Text)).GetComponent<Text>();
			bubble.replayImage = Child(bubble.gameObject, "replayImage", typeof(RawImage), typeof(ConstantWiggleMovement), typeof(SoundButton));
			Fill(bubble);
			bubble.button1.GetComponent<Button>().onClick.AddPersistentListener(bubble, "Btn1Selected");
			bubble.button2.GetComponent<Button>().onClick.AddPersistentListener(bubble, "Btn2Selected");
			bubble.replayImage.GetComponent<Button>().onClick.AddPersistentListener(bubble, "ReplayButtonSelected");
			Resources.Register("Menus/" + name, bubble.gameObject);
		}
	}

	/* A private serialized reference, as the editor shows it. */
	static T Serialized<T>(Component owner, string field)
	{
		return (T)owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
	}

	/* Buttons named after the handlers the scene wires them to (the handlers not named On…Click…). */
	static void Wire(Component target, params string[] handlers)
	{
		foreach (string handler in handlers) {
			GameObject button = Child(target.gameObject, handler, typeof(SoundButton));
			Child(button, "Label", typeof(Text));
			button.GetComponent<Button>().onClick.AddPersistentListener(target, handler);
		}
	}
}
