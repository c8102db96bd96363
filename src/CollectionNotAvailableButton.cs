/*
 * Collection button whose label is set to the localized "not_available" string on every refresh.
 */
using UnityEngine.UI;

public class CollectionNotAvailableButton : CollectionButton
{

    public override void Refresh()
    {
        base.Refresh();

        GetComponentInChildren<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("not_available");
    }
}
