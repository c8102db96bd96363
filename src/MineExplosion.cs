/*
 * Removes the explosion when its animation ends, unparenting children first so they remain.
 */
using UnityEngine;

public class MineExplosion : MonoBehaviour {

    public void OnExplosionAnimationFinished() {
        for (int i = transform.childCount - 1; i >= 0; i--) {
            transform.GetChild(i).parent = null;
        }

        Destroy(gameObject);
    }
}
