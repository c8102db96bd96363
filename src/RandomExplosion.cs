/*
 * Each time the object is enabled, waits three seconds and then rolls once per second, with a 10
 * in 100 chance to explode. An explosion deactivates every object in _disabled and activates the
 * explosion object. The loop then ends, so each enable explodes at most once.
 */
using System.Collections;
using UnityEngine;

public class RandomExplosion : MonoBehaviour
{
    //A list of disabled objects
    [SerializeField]
    GameObject[] _disabled;

    //The explosion effect
    [SerializeField]
    GameObject _explosion;

    void OnEnable()
    {
        StartCoroutine(ticktock());
    }

    IEnumerator ticktock()
    {
        yield return new WaitForSeconds(3f);

        bool exploded = false;
        while (!exploded)
        {
            yield return new WaitForSeconds(1f);
            //Basically chance of explosion : every second
            if (Random.Range(0, 100) < 10 && !exploded)
            {
                exploded = true;
                foreach (GameObject g in _disabled)
                {
                    g.SetActive(false);
                }

                _explosion.SetActive(true);
            }
        }
    }
}
