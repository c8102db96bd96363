/*
 * Shows this offer panel, deactivates the object named Retry and plays the child position
 * animation; Hide only deactivates the panel.
 */
using UnityEngine;

public class TrySoccerOverOffer : MonoBehaviour {

    public void Show()
    {
        gameObject.SetActive(true);        
        GameObject.Find("Retry").SetActive(false);
        GetComponentInChildren<SmoothPositionAnimation>().Play();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
