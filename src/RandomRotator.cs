/*
 * At Start, picks one entry of rotateAmounts at random and adds it to the z rotation of every
 * object in rotatingObjects; a zero entry leaves them untouched. For objects with a HingeJoint2D,
 * the connected body is moved by the world-space shift of the anchor, only along the axes enabled
 * by MoveX and MoveY. Objects with a Torquetor have its angular velocity negated.
 */
using UnityEngine;

public class RandomRotator : MonoBehaviour
{
    public Transform[] rotatingObjects;
    public float[] rotateAmounts;
    public bool MoveX;
    public bool MoveY;

    public bool swapDirectionOnNonZeroValues = true;

    void Start()
    {
        int chosenRotation = Random.Range(0, rotateAmounts.Length);
        foreach (Transform t in rotatingObjects)
        {
            if (rotateAmounts[chosenRotation] != 0)
            {
                Vector3 rot = t.rotation.eulerAngles;
                rot.z += rotateAmounts[chosenRotation];

                //Code to stay connected to another static object when rotating
                if (t.GetComponent<HingeJoint2D>() != null)
                {
                    HingeJoint2D joint = t.GetComponent<HingeJoint2D>();
                    Vector2 pivotPosition = joint.anchor;
                    // The anchor is in local space, so its world position is taken before and
                    // after the rotation. For example, an anchor at (1,0) on an unrotated object
                    // at the origin goes to (0,1) after 90 degrees, which gives moveBy (-1,1).
                    pivotPosition = t.transform.TransformPoint(pivotPosition);
                    t.rotation = Quaternion.Euler(rot);
                    Vector2 moveBy = t.transform.TransformPoint(joint.anchor);
                    moveBy -= pivotPosition;

                    RigidbodyConstraints2D originalContraint = joint.connectedBody.transform.GetComponent<Rigidbody2D>().constraints;
                    if (!MoveX)
                    {
                        moveBy.x = 0;
                    }
                    if (!MoveY)
                    {
                        moveBy.y = 0;
                    }
                    joint.connectedBody.transform.Translate(moveBy, Space.World);
                }
                else
                {
                    t.rotation = Quaternion.Euler(rot);
                }
                //Swap torque direction
                if (swapDirectionOnNonZeroValues && t.GetComponent<Torquetor>())
                {
                    t.GetComponent<Torquetor>().angularVelocity = -t.GetComponent<Torquetor>().angularVelocity;
                }
            }
        }
    }
}
