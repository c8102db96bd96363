/*
 * Holds a reference to a coin reward panel; Start does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplayReward : MonoBehaviour {

    public RectTransform coinRewardPanel;

	// Use this for initialization
	void Start ()
    {
	    
	}
}
