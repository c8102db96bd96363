/*
 * On each enable, hides the object when p2AIOn is false and a mission is set.
 */
using UnityEngine;

public class DisableInEventMode : MonoBehaviour {
	void OnEnable()
	{
		if (!SingletonBase<MatchSettings>.Instance.p2AIOn && SingletonBase<MissionManager>.Instance.Mission != null) {
			gameObject.SetActive(false);
		}
	}

}
