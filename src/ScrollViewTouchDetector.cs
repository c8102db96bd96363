/*
 * Receives the pointer-down events of a scroll view; subclasses react to a touch on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollViewTouchDetector : MonoBehaviour, IPointerDownHandler
{
	public virtual void OnPointerDown(PointerEventData eventData)
	{
	}
}
