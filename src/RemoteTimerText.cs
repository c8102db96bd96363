/*
 * Every second of real time, shows in this Text the time left from GameManager.today to the remote
 * offer's expiry.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RemoteTimerText : MonoBehaviour
{
    private Coroutine _coroutine;

    private Text _text;

    private void OnEnable()
    {
       // The coroutine waits a second before touching _text, so assigning it afterwards still
       // works.
       _coroutine = StartCoroutine(TimeCheck());
       _text = GetComponent<Text>();
    }

    private void OnDisable()
    {
        // Stopping the stored coroutine keeps repeated enabling from running two loops at once.
        StopCoroutine(_coroutine);
    }

    private System.Collections.IEnumerator TimeCheck()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(1f);

            System.DateTime today = SingletonBase<GameManager>.Instance.today;
            System.DateTime expires = SingletonBase<RemoteSettingsManager>.Instance.SoccerOfferExpires;

            _text.text = SingletonBase<LocalizationManager>.Instance.GetLocalizedTimer(today, expires);
        }
    }
}
