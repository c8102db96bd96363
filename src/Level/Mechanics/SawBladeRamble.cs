/*
 * RambleSawBlades gives each saw blade's StaticRotator a new random speed between -_randomSpeed
 * and _randomSpeed, so a blade may spin either way.
 */
using UnityEngine;

namespace Level.Mechanics
{
    public class SawBladeRamble : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _sawBlades;
        [SerializeField]
        private float _randomSpeed = 180;

        public void RambleSawBlades()
        {
            foreach (GameObject go in _sawBlades)
            {
                go.GetComponent<StaticRotator>().speed = Random.Range(-_randomSpeed, _randomSpeed);
            }
        }
    }
}
