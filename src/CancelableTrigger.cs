/*
 * Switches the EventTrigger on the same object off during a drag and back on when the drag ends.
 * OnBeginDrag stores the pointer position, and OnDrag disables the trigger whenever the pointer is
 * more than 10 units from that start. OnEndDrag re-enables it every time. Start must have run
 * first so _eventTrigger is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class CancelableTrigger : MonoBehaviour, IEndDragHandler, IDragHandler, IBeginDragHandler
{
    EventTrigger _eventTrigger;
    private float _cancelDistance = 10;

    // Use this for initialization
    void Start()
    {
        _eventTrigger = GetComponent<EventTrigger>();
    }

    #region IDragHandler implementation
    public void OnDrag(PointerEventData eventData)
    {
        float dragDistance = (eventData.position - _dragStartPosition).magnitude;
        if (dragDistance > _cancelDistance)
        {
            _eventTrigger.enabled = false;
        }
    }

    #endregion

    #region IEndDragHandler implementation
    public void OnEndDrag(PointerEventData eventData)
    {
        _eventTrigger.enabled = true;
        print("Pointer click Canceled!");
    }
    #endregion            

    #region IBeginDragHandler implementation
    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragStartPosition = eventData.position;
    }
    #endregion
}
