/*
 * Fills a text with a localized offer label. In countdown mode it refreshes the text every second
 * with the time left in the starter pack window. That window starts at the player's saved starter
 * pack start time and lasts STARTER_PACK_DURATION. The current time comes from the game's
 * server-or-device clock, converted by TimeManager. With the countdown off, the text shows a fixed
 * end-time string or just the label.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// This time counter is supposed to be used in combinintation with panels that have a set end date.
public class IAPOfferTimeCounter : MonoBehaviour
{
    public string static_end_time;
    public Text CounterText;
    public TimeSpan countdownTime = new TimeSpan(48, 0, 0);

    public string Counter_Text_Key = "offer_ends_in";
    private string _localizedCounterText = string.Empty;
    //attributes
    public bool useCountDown = true;
    /// <summary>
    /// Start of the offer window, read once in Awake.
    /// </summary>
    DateTime _time;

    void Awake()
    {
        _localizedCounterText = LocalizationManager.Instance.GetString(Counter_Text_Key);
        if (useCountDown)
        {
            _time = SingletonBase<PlayerDataManager>.Instance.PlayerData.StarterPackStartTime;
            StartCoroutine(UpdateTimeField());
        }
        else if (!static_end_time.Equals(string.Empty))
        {
            // The end time is appended exactly as entered, after a space; it is never parsed.
            string text = _localizedCounterText + " " + static_end_time;

            CounterText.text = text;
        }
        else
        {
            CounterText.text = _localizedCounterText;
        }
    }

    IEnumerator UpdateTimeField()
    {
        while (true)
        {
            DateTime timeNow = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
            DateTime adjustedTimeNow = TimeManager.networkTimeToPst(timeNow);
            TimeSpan timeUntilInvalid = Utils.GlobalConstants.STARTER_PACK_DURATION - (adjustedTimeNow.Subtract(_time));

            // Once the window has passed, the loop stops and the text is left as it was.
            if(timeUntilInvalid.Ticks < 0)
            {
                Debug.Log("Negative time. Returning");
                yield break;
            }

            string textPart = _localizedCounterText;

            string formatedTime = FormatTimePart(timeUntilInvalid);
            CounterText.text = textPart + " " + formatedTime;

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Example: 1 day, 3 h, 5 min and 9 s gives "01:03:05:09!". A Days value above 99 prints with
    /// more digits.
    /// </summary>
    private string FormatTimePart(TimeSpan timeLeft)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(string.Format("{0:D2}", timeLeft.Days));

        sb.Append(":");
        sb.Append(string.Format("{0:D2}", timeLeft.Hours));

        sb.Append(":");
        sb.Append(string.Format("{0:D2}", timeLeft.Minutes));

        sb.Append(":");
        sb.Append(string.Format("{0:D2}", timeLeft.Seconds));
        sb.Append('!');
        return sb.ToString();
    }
}
