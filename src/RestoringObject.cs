/*
 * Records the object's position at Start. Whenever the object moves past x ±260 or below y −200,
 * it is moved back to that position and a blue spawn effect is created there.
 */
using UnityEngine;

public partial class RestoringObject : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.position.x > 260f ||
            transform.position.x < -260f ||
            transform.position.y < -200f)
        {
            transform.position = startPos;

            GameObject obj = (GameObject)Instantiate(Resources.Load("Level Items/CarSpawnEffect_Blue"), startPos, Quaternion.identity);
        }
    }
}
