/*
 * Sets up the event arena entry button each time it is enabled. Below player level 2 the button is
 * locked. When today has only a generated mission, the button shows as disabled with a countdown
 * to the next event. When today has a real event mission, it is active with a days-remaining
 * label. Event days are found by asking MissionManager for each calendar day's event mission and
 * treating any non-generated one as an event day.
 */
using Utils;

public class EnterEventStadium : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField] private UnityEngine.GameObject disabled;
    [UnityEngine.SerializeField] private UnityEngine.UI.Text disabledText;
    [UnityEngine.SerializeField] private UnityEngine.GameObject effects;

    private SoundButton button;

    void OnEnable()
    {
        button = GetComponent<SoundButton>();

        CheckButtonState();
    }

    private void CheckButtonState()
    {
        if (SingletonBase<GameManager>.Instance.PlayerLevel < 2) {
            button.interactable = false;
            disabled.SetActive(true);
            // The level shown in the text is the literal 3.
            disabledText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("opens_at_level_x", 3.ToString());
            effects.SetActive(false);
            return;
        }

        var now = SingletonBase<GameManager>.Instance.today;
        // Drops the time of day so that today and every stepped date fall on midnight.
        var today = new System.DateTime(now.Year, now.Month, now.Day);

        var tomorrow = today;

        var mission = SingletonBase<MissionManager>.Instance.GetDailyMission(today, CalendarType.Event);
        if (mission.IsGeneratedMission) {
            button.interactable = false;
            effects.SetActive(false);
            disabled.SetActive(true);
            disabledText.text = string.Empty;

            // Looks at most 5 days ahead; if none of them has an event, the text stays empty.
            for (int i = 5; i > 0; i--) {

                tomorrow = tomorrow + new System.TimeSpan(1, 0, 0, 0);

                var generical = SingletonBase<MissionManager>.Instance.GetDailyMission(tomorrow, CalendarType.Event);
                if (!generical.IsGeneratedMission) {
                    var startString = SingletonBase<LocalizationManager>.Instance.GetString("starts_in");
                    // For example, with an event two days ahead, the timer spans from today's
                    // midnight to that day's midnight.
                    disabledText.text = startString + "\n" + SingletonBase<LocalizationManager>.Instance.GetLocalizedTimer(today, tomorrow);
                    break;
                }
            }

            return;
        }

        // Always true here, because the generated case has already returned.
        if (!mission.IsGeneratedMission) {
            disabled.SetActive(false);

            var exceededDays = 90;

            var endDateCalculator = today;
            var exceededDaysCounter = 0;

            // Counts the consecutive days, up to 90, following today that have an event mission; for
            // example, if only days 1 to 4 ahead are event days, the label reads 4 days.
            for (int i = exceededDays; i > 0; i--) {
                endDateCalculator = endDateCalculator + new System.TimeSpan(1, 0, 0, 0);

                var generical = SingletonBase<MissionManager>.Instance.GetDailyMission(endDateCalculator, CalendarType.Event);
                if (!generical.IsGeneratedMission) {
                    exceededDaysCounter++;
                } else {
                    break;
                }
            }

            disabledText.text = SingletonBase<LocalizationManager>.Instance.GetString("ends_in") + " " + exceededDaysCounter + " " + SingletonBase<LocalizationManager>.Instance.GetString("days");

            button.interactable = true;
            effects.SetActive(true);
        }
    }
}
