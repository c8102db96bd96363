/*
 * Feeds touches to a scrolling area each frame, then runs its ScrollUpdate. A touch may begin only
 * inside the area's rect, unless allowTouchFromAnywhere; moves, ends and cancels go on to the
 * subclass for every id, which follows only the touch it accepted. Positions are in the area's
 * local units (the menus' canvas overlays the screen, so a screen point is a canvas point). While
 * touchEnabled is off no touch is passed on, but ScrollUpdate still runs.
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
				Touch touch = Input.GetTouch(i);
				Vector2 position = transform.InverseTransformPoint(touch.position);
				switch (touch.phase)
				{
					case TouchPhase.Began:
						if (allowTouchFromAnywhere || _rectTransform == null || _rectTransform.rect.Contains(position))
						{
							TouchBegan(touch.fingerId, position);
						}
						break;
					case TouchPhase.Moved:
					case TouchPhase.Stationary:
						TouchMoved(touch.fingerId, position);
						break;
					case TouchPhase.Ended:
						TouchEnded(touch.fingerId, position);
						break;
					case TouchPhase.Canceled:
						TouchCanceled(touch.fingerId);
						break;
				}
			}
		}
		ScrollUpdate();
	}

	public abstract void ScrollUpdate();
	public abstract void TouchBegan(int id, Vector2 position);
	public abstract void TouchMoved(int id, Vector2 position);
	public abstract void TouchEnded(int id, Vector2 position);
	public abstract void TouchCanceled(int id);
}
