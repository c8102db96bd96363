/*
 * Fills one daily challenge row: the caller passes already formatted name, description, progress
 * and prize texts, which are copied as given, and the completed flag decides whether the checkmark
 * image is drawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeItem : MonoBehaviour {

    [SerializeField]
    private Text _missionName;
    [SerializeField]
    private Text _missionDescription;
    [SerializeField]
    private Text _progression;
    [SerializeField]
    private Text _prize;
    [SerializeField]
    private Image _checkmark;


    public void Setup(string missionName, string missionDescription, string progression, string prize, bool completed)
    {
        _missionName.text = missionName;
        _missionDescription.text = missionDescription;
        _progression.text = progression;
        _prize.text = prize;
        _checkmark.enabled = completed;

    }
}
