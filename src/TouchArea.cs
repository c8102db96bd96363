/*
 * Feeds touches to a scrolling area each frame, then runs its ScrollUpdate. A touch may begin only
 * inside the area's rect, unless allowTouchFromAnywhere; moves, ends and cancels go on to the
 * subclass for every id, which follows only the touch it accepted. Positions are in the area's
 * local units. While touchEnabled is off no touch is passed on, but ScrollUpdate still runs.
 */
using UnityEngine;

public abstract class TouchArea : MonoBehaviour
{
	public bool touchEnabled = true;
	public bool allowTouchFromAnywhere;

	RectTransform _rectTransform;

	protected virtual void Start()
	{
		_rectTransform = GetComponent<RectTransform>();
	}

	protected virtual void Update()
	{
		if (touchEnabled)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				var touch = Input.GetTouch(i);
				HandleTouch(touch.fingerId, touch.phase, touch.position);
			}
		}
		ScrollUpdate();
	}

	void HandleTouch(int id, TouchPhase phase, Vector2 screenPosition)
	{
		Vector2 position = _rectTransform != null ? (Vector2)_rectTransform.InverseTransformPoint(screenPosition) : screenPosition;
		switch (phase)
		{
			case TouchPhase.Began:
				if (allowTouchFromAnywhere || _rectTransform == null || _rectTransform.rect.Contains(position))
				{
					TouchBegan(id, position);
				}
				break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				TouchMoved(id, position);
				break;
			case TouchPhase.Ended:
				TouchEnded(id, position);
				break;
			case TouchPhase.Canceled:
				TouchCanceled(id);
				break;
		}
	}

	public abstract void ScrollUpdate();
	public abstract void TouchBegan(int id, Vector2 position);
	public abstract void TouchMoved(int id, Vector2 position);
	public abstract void TouchEnded(int id, Vector2 position);
	public abstract void TouchCanceled(int id);
}
