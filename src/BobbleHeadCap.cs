/*
 * Hides the cap whenever it is enabled at or after the moment held in stopShowingCap. The check
 * uses server time when available and device time otherwise.
 */
using UnityEngine;
using System;

public class BobbleHeadCap : MonoBehaviour {

    readonly DateTime stopShowingCap = new DateTime(2017, 1, 1, 6, 0, 0);

    
	void OnEnable() {        
		if (SingletonBase<GameManager>.Instance.GetServerOrDeviceTime () >= stopShowingCap) {
			this.gameObject.SetActive (false);
		}
	}
	
}
