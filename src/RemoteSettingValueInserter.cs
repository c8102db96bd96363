/*
 * At Start, reads the event-calendar cost selected by remoteValue from the remote settings. It
 * passes that value as the only replacement to the LocalizedLabel on the same object and sets the
 * label's own key again. The options are the opening price for the present day, the price for a
 * past day, and the increase for future days.
 */
using UnityEngine;

public class RemoteSettingValueInserter : MonoBehaviour
{
    private LocalizedLabel label;

    [SerializeField]
    private RemoteValue remoteValue;

    private void Start()
    {
        label = GetComponent<LocalizedLabel>();
        // Stays an empty string if remoteValue matches no case.
        string[] replacements = new string[1] { string.Empty };
        switch (remoteValue)
        {
            case RemoteValue.EventCurrentDayCost:
                replacements[0] = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePresentDay + string.Empty;
                break;
            case RemoteValue.EventPreviousDayCost:
                replacements[0] = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePastDay + string.Empty;
                break;
            case RemoteValue.EventFutureCostIncrease:
                replacements[0] = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizeFutureIncrease + string.Empty;
                break;
        }
        label.SetKey(label.localizationKey, replacements);
    }

    private enum RemoteValue
    {
        EventCurrentDayCost,
        EventPreviousDayCost,
        EventFutureCostIncrease
    }
}
