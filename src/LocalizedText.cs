/*
 * A Text subclass that switches to the current language's font family on Start. It is not updated
 * after a later language change.
 */
using UnityEngine.UI;

public class LocalizedText : Text
{
	protected override void Start()
	{
		base.Start();
		base.font = SingletonBase<LocalizationManager>.Instance.GetCurrentFontFamily();
	}
}
