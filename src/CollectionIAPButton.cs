/*
 * Collection button whose label is set to the localized "view" string on every refresh.
 */
using UnityEngine.UI;

public class CollectionIAPButton: CollectionButton
{

	public override void Refresh()
	{
		base.Refresh();
		
		GetComponentInChildren<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("view");
	}
}
