/*
 * When enabled with no real event mission for today, hides the configured elements and refreshes
 * the timer text; with a real event mission, it leaves the scene setup as it is.
 */
using Utils;

public class EventCalendarButton : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField] private UnityEngine.GameObject[] disabledElements;
    [UnityEngine.SerializeField] private SoundButton button;
    [UnityEngine.SerializeField] private UnityEngine.UI.Text timerText;

    void OnEnable()
    {
        var mission = SingletonBase<MissionManager>.Instance.GetDailyMission(SingletonBase<GameManager>.Instance.today, CalendarType.Event);

        if (mission.IsGeneratedMission) {
            DisableButton();
            return;
        }        
    }

    /// <summary>
    /// Elements are only ever deactivated here; nothing turns them back on during a later enable.
    /// </summary>
    private void DisableButton()
    {
        foreach (var disabled in disabledElements)
        {
            disabled.SetActive(false);
        }

        UpdateTimerText();
    }

    private void UpdateTimerText()
    {
    }
}
