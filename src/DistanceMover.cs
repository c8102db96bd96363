/*
 * Keeps this object on a fixed line through its anchor point. It moves the object along that line
 * in proportion to how far the target is from the target's own anchor point.
 */
using UnityEngine;

public partial class DistanceMover : MonoBehaviour
{
    public GameObject target;
    private float _direction; // In radians, from anchor.y to anchor.x axis
    private float _defaultDistance;

    private float _targetDefaultDistance;
    private void Start()
    {
        Vector2 localPosition = transform.localPosition;

        _direction = Mathf.Atan2(-anchor.y, -anchor.x);
        _defaultDistance = anchor.magnitude;

        // Anchor point in parent space. Because _unit points from it back toward the start, a
        // weight of 1 puts the object exactly where it began.
        _anchorLocalPosition = localPosition + anchor;

        _targetAnchorLocalPosition = (Vector2)target.transform.localPosition + targetAnchor;

        _targetDefaultDistance = targetAnchor.magnitude;

        // Direction from the anchor point toward the starting position; for anchor (0,-10) this is
        // (0,1).
        _unit = (-(anchor)).normalized;
    }
    private void Update()
    {
        Vector2 targetPos = new Vector2(target.transform.localPosition.x, target.transform.localPosition.y) - _targetAnchorLocalPosition; // Target position from zero (Absolute position)
        float targetDistance = targetPos.magnitude; // Target distance from zero (Absolute distance)

        // Example: if targetAnchor has length 20 and the target is 10 from its anchor point,
        // weight is 0.5. With _defaultDistance 10, the object then sits 5 from its anchor point,
        // halfway back.
        float weight = targetDistance / _targetDefaultDistance;

        float newDistanceToAnchor = _defaultDistance * weight; // new distance to hold

        Vector2 newPos = _unit * newDistanceToAnchor;

        transform.localPosition = _anchorLocalPosition + newPos;
    }
}
