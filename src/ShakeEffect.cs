/*
 * Moves the object back and forth on x and y every frame by fixed steps, so speeds and distances
 * are per frame, not per second. The counters start at half the distance, so the first leg is half
 * as long as later legs.
 */
using UnityEngine;

public class ShakeEffect : MonoBehaviour
{
	public float horizontalDistance;
	public float verticalDistance;
	public float horizontalSpeed;
	public float verticalSpeed;

	private Transform myTransform;

	private int horizontalDirection;
	private int verticalDirection;
	private float movedVertical;
	private float movedHorizontal;

	void Awake()
	{
		myTransform = transform;
	}

	void OnEnable()
	{
		movedVertical = verticalDistance / 2;
		movedHorizontal = horizontalDistance / 2;
		horizontalDirection = 1;
		verticalDirection = 1;
	}

	void Update()
	{
		float xSpeed = horizontalSpeed;
		float ySpeed = verticalSpeed;
		movedVertical += verticalSpeed;
		movedHorizontal += horizontalSpeed;

		if (movedVertical > verticalDistance)
		{
			// The last step of each leg is cut short so the leg covers exactly the distance. With
			// distance 4, speed 1.5 and a start of 2, the steps are 1.5 and 0.5, then 1.5, 1.5 and
			// 1.0.
			ySpeed = verticalSpeed - (movedVertical - verticalDistance);
		}
		if (movedHorizontal > horizontalDistance)
		{
			xSpeed = horizontalSpeed - (movedHorizontal - horizontalDistance);
		}

		Vector3 transformTranslation = new Vector3(horizontalDirection * xSpeed, verticalDirection * ySpeed, 0);
		myTransform.position += transformTranslation;

		if (movedVertical >= verticalDistance)
		{
			movedVertical = 0;
			verticalDirection *= -1;
		}
		if (movedHorizontal >= horizontalDistance)
		{
			movedHorizontal = 0;
			horizontalDirection *= -1;
		}
	}
}
