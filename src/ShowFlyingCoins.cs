/*
 * Holds only an empty Start, so adding it to an object changes nothing.
 */
using UnityEngine;

public class ShowFlyingCoins : MonoBehaviour {
    void Start () {
		
	}
}
