/*
 * Removes the explosion when its animation ends, unparenting children first so they remain.
 */
using UnityEngine;

public class MineExplosion : MonoBehaviour {

    public void OnExplosionAnimationFinished() {
        foreach (Transform child in transform) {
            child.parent = null;
        }

        Destroy(gameObject);
    }
}
