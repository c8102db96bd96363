/*
 * Tests three UI parts in an empty engine, building their objects by hand and sending pointer
 * events straight through ExecuteEvents. The privacy policy button has to open a URL only while it
 * is interactable, which the test reads from Application.openedURLs. The slider's button has to
 * run its callback only while the slider object is active. CancelableTrigger has to drop clicks on
 * an EventTrigger from the start of a drag until the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class UITests
{
	/// <summary>
	/// Sends a single pointer click to the object, built on whatever EventSystem.current holds at
	/// that moment.
	/// </summary>
	static void Click(GameObject button) =>
		ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

	[Fact]
	public void PrivacyPolicyButtonOpensThePolicyOnlyWhileInteractable()
	{
		Engine.Reset();
		// An enabled EventSystem becomes EventSystem.current, which Click passes to each
		// PointerEventData.
		new GameObject("EventSystem", typeof(EventSystem));
		var popup = new GameObject("DeviceInfoPopup", typeof(DeviceInfoPopup));
		var button = new GameObject("PrivacyPolicy", typeof(Image), typeof(Button));
		button.transform.SetParent(popup.transform);
		// The popup's handler is wired by method name, so renaming OnClickPrivacyPolicy breaks
		// this test.
		button.GetComponent<Button>().onClick.AddPersistentListener(popup.GetComponent<DeviceInfoPopup>(), "OnClickPrivacyPolicy");
		// One step lets the new components start before any click.
		Engine.Step();

		button.GetComponent<Button>().interactable = false;
		Click(button);
		Assert.Empty(Application.openedURLs);

		button.GetComponent<Button>().interactable = true;
		Click(button);
		Assert.Equal(new[] { "http://www.studio.example/pdf/privacy_policy.pdf" }, Application.openedURLs);
	}

	[Fact]
	public void SliderButtonRunsItsCallbackUntilDisabled()
	{
		Engine.Reset();
		var button = new GameObject("Button", typeof(Image), typeof(Button));
		var sliderObject = new GameObject("Slider");
		// The slider is added and set up with Init while inactive, and only then activated, so its
		// buttonObj is set before it becomes active.
		sliderObject.SetActive(false);
		var slider = sliderObject.AddComponent<Slider>();
		slider.buttonObj = button;
		int clicks = 0;
		// The callback counts clicks, so each click that reaches it adds exactly one.
		slider.Init("content", "description", () => clicks++);
		sliderObject.SetActive(true);
		Engine.Step();

		Click(button);
		Assert.Equal(1, clicks);

		sliderObject.SetActive(false);
		// Once the slider is inactive, a click on its button no longer reaches the callback and
		// the count stays at 1.
		Click(button);
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void LongDragCancelsTheTriggerUntilTheDragEnds()
	{
		Engine.Reset();
		var steer = new GameObject("Steer", typeof(EventTrigger), typeof(CancelableTrigger));
		var trigger = steer.GetComponent<EventTrigger>();
		var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
		int clicks = 0;
		entry.callback.AddListener(data => clicks++);
		trigger.triggers.Add(entry);
		Engine.Step();

		// The pointer moves 20 pixels, from (100, 100) to (120, 100), between the start of the
		// drag and the drag event.
		var pointer = new PointerEventData(null) { position = new Vector2(100, 100) };
		ExecuteEvents.Execute(steer, pointer, ExecuteEvents.beginDragHandler);
		pointer.position = new Vector2(120, 100);
		ExecuteEvents.Execute(steer, pointer, ExecuteEvents.dragHandler);
		// A click during the drag is dropped, so the count stays at 0.
		ExecuteEvents.Execute(steer, pointer, ExecuteEvents.pointerClickHandler);
		Assert.Equal(0, clicks);

		// After the drag ends, the next click gets through and the count becomes 1.
		ExecuteEvents.Execute(steer, pointer, ExecuteEvents.endDragHandler);
		ExecuteEvents.Execute(steer, pointer, ExecuteEvents.pointerClickHandler);
		Assert.Equal(1, clicks);
	}
}
