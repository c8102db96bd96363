/*
 * A UI button that plays its click sound through the AudioManager when a press reaches it; the
 * onClick listeners, interactable state and sprite swap are those of the plain Button.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SoundButton : Button
{
	public string clickSound;

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (IsActive() && IsInteractable() && !string.IsNullOrEmpty(clickSound))
		{
			SingletonBase<AudioManager>.Instance.FXPlayOneShot(clickSound);
		}
		base.OnPointerClick(eventData);
	}
}
