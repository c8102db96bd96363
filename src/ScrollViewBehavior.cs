/*
 * Turns touches, controller axes and buttons into one scroll position along a single axis, then
 * lays out a subclass's items around that position. Each frame ScrollUpdate reads controller input
 * when no finger is down and derives the current index from the position. It then advances one
 * scroll state (coasting, an eased move to a slot, or a spring overshoot and return), fires
 * OnItemSelected when the index changes, and positions, scales, shows or hides the items. The
 * touch callbacks only record finger data and set the position and state; ScrollUpdate does the
 * motion. Subclasses set itemCount in CreateList and supply items through ObjectAtIndex, and
 * ItemCountChanged must run afterwards so the scroll bounds match the count.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ScrollViewBehavior : TouchArea
{
    #region Public Narrowed
    public bool vertical;
    public bool flipDirection = false;
    [HideInInspector]
    public float fullScrollingLength = 0;
    #endregion

    #region Private Constants
    /// <summary>
    /// Caps the fling velocity kept at release, and scales _swipingDelta into units per second
    /// while coasting (delta × deltaTime × 60).
    /// </summary>
    private const float MAX_SCROLL_SWIPING_DELTA = 60f;

    private const float INPUT_CONTROL_MULTIPLIER = 10f;//Ctrl input damn fast when input is axis controlled, need to slove this problem
    #endregion

    #region Public Controls
    public bool snapToClosest = true;
    public bool repeating = true;
    /// <summary>
    /// Final multiplier on item scale; the distance-based scale is also capped at this value, so a
    /// factor of 2 gives items between 2 × minObjectScale and 2.
    /// </summary>
    public float itemScaleFactor = 1f;
    public float minObjectScale = 0.5f;
    public float minObjectOpacity = 1f;
    /// <summary>
    /// Items whose offset from the scroll position exceeds this many units are deactivated and
    /// passed to ObjectHidden.
    /// </summary>
    public float distanceItemVisible = 100f;
    /// <summary>
    /// Between scalingMinDistance and scalingMaxDistance from the centre, the scale falls linearly
    /// from 1 to minObjectScale.
    /// </summary>
    public float scalingMaxDistance = 100f;
    public float scalingMinDistance = 50f;
    /// <summary>
    /// Spacing of item slots in scroll units; item i rests at i × distanceBetweenItems + the spring
    /// length.
    /// </summary>
    public float distanceBetweenItems = 70;
    /// <summary>
    /// Units per second added to the position at full axis deflection when the stick scrolls
    /// freely.
    /// </summary>
    public float inputControlSpeed = 600f;
    public bool inputControlEnabled;
    #endregion

    #region Private Controls
    private bool _inputUsed = false;
    private bool _touchEndedThisFrame = false;
    private float _previousInput;
    #endregion

    #region Protected Narrowed
    protected int itemCount;
    #endregion

    #region private parameters
    private int _currentItem;
    private int _previousItem = -1;
    /// <summary>
    /// Id of the one finger being followed; -2 means none, and controller input is read only while
    /// this stays below -1.
    /// </summary>
    private int _currentTouchIndex = -2;

    protected float _scrollMinPosition;
    protected float _scrollMaxPosition;
    protected float _springLength = 30f;

    /// <summary>
    /// Distance from the first slot to the last, (itemCount - 1) × distanceBetweenItems; one full
    /// loop is this plus one spacing, i.e. itemCount × distanceBetweenItems.
    /// </summary>
    protected float _fullScrollingLength;
    private float _distanceToStartScrolling = 3f;

    private bool _touchMovedEnoughToStartScrolling = false;
    /// <summary>
    /// While dragging, the last event's finger movement with reversed sign; after release, the
    /// coasting velocity; in the spring states, the spring velocity.
    /// </summary>
    private float _swipingDelta;
    private int _deltaDataCount = 0;
    private float _swipeStartPosition;
    private float _swipeStartListPosition;
    private float _swipeLastPosition;

    /// <summary>
    /// Scroll coordinate of the view centre; it equals an item's slot when that item is centred.
    /// </summary>
    protected float _currentPosition = 30;
    private float _snapSpeed = 1f;
    private float _cameraMoveTimePosition;
    private float _cameraMoveTime;
    private float _cameraStartingPosition;
    private float _cameraMovementLength;
    private float _cameraMovementPosition;

    /// <summary>
    /// While a finger is down, counts ScrollUpdate calls since the last finger move; see the idle
    /// reset in ScrollUpdate.
    /// </summary>
    private bool _fingerIdleCounterEnabled;
    private int _fingerIdleCounter;
    #endregion

    #region Events
    public delegate void ItemSelectedDelegate(GameObject item, ScrollViewBehavior sender);
    public event ItemSelectedDelegate OnItemSelected;
    #endregion

    #region Interfaces
    public int CurrentItem {
        get {
            return _currentItem;
        }
        // Jumps straight to the clamped index without animation. For example, value 9 with 5 items
        // lands on 4 at position spring + 4 × spacing. It then fires the selection event and lays
        // the items out.
        set {
            int maxItemIndex = itemCount - 1;
            //Clamp
            int currentItem = Mathf.Min(maxItemIndex, value);
            currentItem = Mathf.Max(currentItem, 0);

            //Set _currentItem
            _currentItem = currentItem;
            _currentPosition = _springLength + currentItem * distanceBetweenItems;

            UpdateDelegate();
            UpdateItemPositions();
        }
    }

    public int ItemCount {
        get {
            return itemCount;
        }
    }

    public float SpringLength {
        get {
            return _springLength;
        }
        // Changing the spring moves both bounds but leaves _fullScrollingLength as it is.
        set {
            _springLength = value;
            _scrollMinPosition = _springLength;
            _scrollMaxPosition = _fullScrollingLength + _springLength;
        }
    }

    /// <summary>
    /// Motion modes run by ScrollUpdate: None snaps back to the current slot when idle, Sliding
    /// coasts on _swipingDelta, CameraMoving eases to a slot set by GoToItem, and the two spring
    /// states overshoot and pull back at an end of a non-repeating list.
    /// </summary>
    protected enum ScrollState {
        None,
        Sliding,
        CameraMoving,
        EnteringSpring,
        ReturningSpring
    }

    public enum ListType 
    { 
        Helmets,
        Cars,
        Levels
    }

    protected ScrollState _scrollState { get; private set; }

    /// <summary>
    /// Uses the same 0.1 threshold that TouchEnded uses to choose between a fling and a snap.
    /// </summary>
    protected bool IsScrolling {
        get {
            return Mathf.Abs(_swipingDelta) > 0.1f;
        }
    }
    #endregion

    /// <summary>
    /// Finger travel along the scroll axis since the touch started, measured from the point where
    /// the start dead zone was passed.
    /// </summary>
    public float currentScrollDistance()
    {
        return Mathf.Abs(_swipeLastPosition - _swipeStartPosition);
    }

	// Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    private bool isCreated = false;

    /// <summary>
    /// Builds the list only the first time the component is enabled; later enables keep the
    /// existing items and position.
    /// </summary>
    protected virtual void OnEnable()
    {
        if(isCreated == true)
        {
            return;
        }
        Debug.Log("CREATING CAR LIST A");
        CreateList();
        ItemCountChanged();
        isCreated = true;
    }

    /// <summary>
    /// Override this method to fill the scroll view with objects
    /// </summary>
	public abstract void CreateList();

    /// <summary>
    /// Overridden by child class and called by the UpdateItemPositions method. 
    /// </summary>
    public abstract GameObject ObjectAtIndex(int index, bool loadIfNotInCache);

    public abstract void ObjectHidden(GameObject item);

    protected virtual void ItemCountChanged()
    {
        // Must run after itemCount changes. It places the bounds on the slots of the first and
        // last item: 5 items, spacing 70 and spring 30 give 30 and 310.
        _fullScrollingLength = (itemCount - 1) * distanceBetweenItems;
        _scrollMinPosition = _springLength;
        _scrollMaxPosition = _fullScrollingLength + _springLength;
    }

	public override void ScrollUpdate()
    {
        // Per-frame driver; it returns at once for an empty list, which also keeps the modulo
        // below off a zero count.
        if (itemCount == 0) {
            return;
        }

        // Controller input is read only when no finger is tracked and not in the update right
        // after a touch ended, so it cannot override the fling or snap that TouchEnded set up.
        float input = 0f;

        //handle input
        //Check to see if we can get input from the controller right now
        if (inputControlEnabled && _currentTouchIndex < -1 && !_touchEndedThisFrame) {
            //Called every frame that we CAN get input.
            input = Input.GetAxis("HorizontalP1");

            //Get the other input if the first input was not used.
            if (input == 0f) {
                input = Input.GetAxis("HorizontalP2");
            }

            bool usedInputForChange = false;

            // The axis is negated before use, so the step branches below see the opposite sign of
            // the raw stick value.
            input *= -1;

            // A step happens only on the frame the axis goes from exactly 0 to full deflection, so
            // holding the stick moves one item. The index wraps from last to 0 and from 0 to last
            // even when repeating is off.
            if (_previousInput == 0f && input == 1f) {
                //right
                int newIndex = _currentItem >= (itemCount - 1) ? 0 : _currentItem + 1;
                GoToItem(newIndex);
                usedInputForChange = true;
            } else if (_previousInput == 0f && input == -1f) {
                //left
                int newIndex = _currentItem <= 0 ? (itemCount - 1) : _currentItem - 1;
                GoToItem(newIndex);
                usedInputForChange = true;
            }

            //bumpers
            if (input == 0f && _scrollState != ScrollState.CameraMoving) {
                // GetButton reports a held button, so holding a bumper steps again each time the
                // 0.2 s move finishes; the CameraMoving check blocks it during the move. R1R2
                // steps back and L1L2 steps forward.
                if (Input.GetButton("R1R2P1") || Input.GetButton("R1R2P2")) {
                    //Right
                    int newIndex = _currentItem <= 0 ? (itemCount - 1) : _currentItem - 1;
                    GoToItem(newIndex);
                    usedInputForChange = true;
                } else if (Input.GetButton("L1L2P1") || Input.GetButton("L1L2P2")) {
                    //Left
                    int newIndex = _currentItem >= (itemCount - 1) ? 0 : _currentItem + 1;
                    GoToItem(newIndex);
                    usedInputForChange = true;
                }
            }

            //If we didn't move a whole upgrade increment, then just nudge it a little bit.
            if (!usedInputForChange && input != 0f) {
                // Partial deflection scrolls freely: the position moves inputControlSpeed units
                // per second at full tilt. A tenth of that per-frame step is kept as
                // _swipingDelta, so the list coasts once the stick is released.
                _currentPosition += input * inputControlSpeed * Time.deltaTime;
                _swipingDelta = input * (inputControlSpeed / INPUT_CONTROL_MULTIPLIER) * Time.deltaTime;
                _inputUsed = true;
                _scrollState = ScrollState.None;

                if (_currentPosition < _scrollMinPosition) {
                    //Loop Around
                    if (repeating) {
                        // Adding one full loop (itemCount × spacing) shows the same item, so the
                        // wrap is invisible; for example, 5 items at spacing 70 shift by 350.
                        _currentPosition += _fullScrollingLength + distanceBetweenItems;
                    }
                    //Bounce Against the end.
                    else {
                        // Rubber band: the overshoot is mapped through a quarter sine, so the list
                        // never goes more than one spring length past the end. With a spring of
                        // 30, an overshoot of 100 gives sin(0.25π) × 30 ≈ 21, and 200 or more
                        // gives the full 30.
                        float bounceRatio = (_currentPosition - _scrollMinPosition) / 200f;
                        bounceRatio = Mathf.Abs(bounceRatio);
                        bounceRatio = Mathf.Min(bounceRatio, 1f);
                        float offsetPosition = Mathf.Sin(bounceRatio * Mathf.PI * .5f) * _springLength;
                        _currentPosition = _scrollMinPosition - offsetPosition;
                    }
                } else if (_currentPosition > _scrollMaxPosition) {
                    if (repeating) {
                        _currentPosition -= _fullScrollingLength + distanceBetweenItems;
                    } else {
                        float bounceRatio = (_currentPosition - _scrollMaxPosition) / 200f;
                        bounceRatio = Mathf.Abs(bounceRatio);
                        bounceRatio = Mathf.Min(bounceRatio, 1f);
                        float offsetPosition = Mathf.Sin(bounceRatio * Mathf.PI * .5f) * _springLength;
                        _currentPosition = _scrollMaxPosition + offsetPosition;
                    }
                }
            } else if (_inputUsed) {
                // When the stick returns to rest after a free scroll, the stored delta is handed
                // to Sliding to coast and then snap.
                _inputUsed = false;
                _scrollState = ScrollState.Sliding;
            }

            _previousInput = input;
        }

        //Update current item as we scroll
        if (repeating) {
            //So that we don't get a halfway index.
            float currentPositionF = Mathf.Floor(_currentPosition - _springLength) / distanceBetweenItems + 0.5f;
            // The index is the nearest slot: subtract the spring, divide by the spacing and add
            // 0.5 before truncating. With spring 30, spacing 70 and 5 items, position 212 gives
            // 2.6 + 0.5 → 3. Position -20 gives -0.71 + 0.5 = -0.21, which is floored to -1 and
            // wrapped to item 4.
            int intPositionF;
            if (currentPositionF < 0) {
                //I hate this, but c# won't let me use a ternary if using two different conversions
                intPositionF = (int) Mathf.Floor(currentPositionF);
                if (intPositionF < 0) {
                    intPositionF += itemCount;
                }
            } else {
                intPositionF = (int) currentPositionF;
            }

            // The modulo folds positions beyond the last slot back to the start, e.g. 5.2 → 5 → 0
            // for 5 items.
            _currentItem = intPositionF % itemCount;
        } else {
            // Without looping, the index is rounded the same way and held at 0 from below.
            _currentItem = Mathf.Max((int)(Mathf.Floor(_currentPosition - _springLength) / distanceBetweenItems + 0.5f), 0);
        }

        //_scrollStates
        switch (_scrollState) {
            case ScrollState.None:
            // Idle snap: when no finger is down, no axis input is held and the position is more
            // than 0.1 from the current item's slot, an eased move back to that slot starts.
            if (Mathf.Abs(_currentPosition - (_springLength + _currentItem * distanceBetweenItems)) > 0.1f && _currentTouchIndex < -1 && input == 0f) {
                GoToItem(_currentItem);
            }
            break;

            case ScrollState.Sliding:
            //hit right boundary
            if (_swipingDelta < 0 && _currentPosition < _scrollMinPosition) {
                    // A negative delta moves toward the first slot and a positive one toward the
                    // last. Crossing an end either wraps by one loop or hands over to the spring
                    // states, and in both cases the position is not advanced that frame.
                    if (repeating) {
                        _currentPosition += _fullScrollingLength + distanceBetweenItems;
                    } else {
                        _scrollState = ScrollState.EnteringSpring;
                    }
            }
            //hit left boundary
            else if (_swipingDelta > 0 && _currentPosition > _scrollMaxPosition) {
                if (repeating) {
                    _currentPosition -= _fullScrollingLength + distanceBetweenItems;
                } else {
                    _scrollState = ScrollState.EnteringSpring;
                }
            }
            //no boundary hit
            else {
                // Coasting: each frame the position moves by delta × 60 units per second, and the
                // delta loses 3 × deltaTime of itself, about 5% per frame at 60 fps. Once it drops
                // below _snapSpeed (1), the list snaps to the current item if snapping is on.
                _currentPosition += _swipingDelta * Time.deltaTime * MAX_SCROLL_SWIPING_DELTA;
                _swipingDelta -= _swipingDelta * Time.deltaTime * 3;

                if (snapToClosest && Mathf.Abs(_swipingDelta) < _snapSpeed) {
                    GoToItem(_currentItem);
                }
            }
            break;

            case ScrollState.CameraMoving:
            _cameraMoveTimePosition += Time.deltaTime;

            if (_cameraMoveTimePosition >= _cameraMoveTime) {
                _scrollState = ScrollState.None;
                _currentPosition = _cameraMovementPosition;
            } else {
                // Cosine ease: (1 - cos(πt/T)) / 2 runs from 0 to 1 with a slow start and end, so
                // halfway through the 0.2 s move the list has covered half the distance. At the
                // end the position is set exactly on the target.
                _currentPosition = _cameraStartingPosition + ((-Mathf.Cos((_cameraMoveTimePosition / _cameraMoveTime) * Mathf.PI) + 1) / 2) * _cameraMovementLength;
            }
            break;

            case ScrollState.EnteringSpring:
            // While this holds, the list keeps drifting on a decaying delta at half the sliding
            // speed (factor 30 instead of 60). Otherwise the overshoot past an end becomes a delta
            // of overshoot / spring × 60, so an overshoot of one full spring gives 60, and
            // ReturningSpring takes over. Inside the bounds, the state returns to Sliding.
            float drift = _swipingDelta / MAX_SCROLL_SWIPING_DELTA * _springLength;
            if ((_currentPosition - _scrollMaxPosition > drift && _swipingDelta < 0) || (_currentPosition - _scrollMinPosition < drift && _swipingDelta > 0)
                || (_currentPosition > _scrollMaxPosition && _currentPosition - _scrollMaxPosition < drift) || (_currentPosition < _scrollMinPosition && _currentPosition - _scrollMinPosition > drift)) {
                _swipingDelta -= _swipingDelta * Time.deltaTime * 3;
                _currentPosition += _swipingDelta * Time.deltaTime * 30;
            } else if (_currentPosition > _scrollMaxPosition) {
                _swipingDelta = (_currentPosition - _scrollMaxPosition) / _springLength * MAX_SCROLL_SWIPING_DELTA;
                _scrollState = ScrollState.ReturningSpring;
            } else if (_currentPosition < _scrollMinPosition) {
                _swipingDelta = (_currentPosition - _scrollMinPosition) / _springLength * MAX_SCROLL_SWIPING_DELTA;
                _scrollState = ScrollState.ReturningSpring;
            } else {
                _scrollState = ScrollState.Sliding;
            }
            break;

            case ScrollState.ReturningSpring:
            if (_swipingDelta > 0) {
                // The position is derived from the delta rather than stepped: delta 60 puts it one
                // spring length past the end, with positive values on the upper end and negative
                // values on the lower end.
                _currentPosition = _scrollMaxPosition + _swipingDelta / MAX_SCROLL_SWIPING_DELTA * _springLength;
            } else {
                _currentPosition = _scrollMinPosition + _swipingDelta / MAX_SCROLL_SWIPING_DELTA * _springLength;
            }
            if ((_currentPosition > _scrollMaxPosition && _swipingDelta > 0.2f) || (_currentPosition < _scrollMinPosition && _swipingDelta < -0.2f)) {
                // The delta shrinks by 6 × deltaTime of itself per frame, pulling the list back.
                // Once it is within 0.2 of zero or the list is inside the bounds, the position is
                // set onto the end and the state goes idle.
                _swipingDelta -= _swipingDelta * 6f * Time.deltaTime;
            } else {
                if (_swipingDelta > 0) {
                    _currentPosition = _scrollMaxPosition;
                } else {
                    _currentPosition = _scrollMinPosition;
                }
                _swipingDelta = 0;
                _scrollState = ScrollState.None;
            }
            break;
        }

        // If a finger stays still for 6 updates, the velocity and move count are cleared, so
        // lifting it afterwards snaps instead of flinging.
        if (_fingerIdleCounterEnabled) {
            _fingerIdleCounter++;
            if (_fingerIdleCounter == 6) {
                _swipingDelta = 0;
                _deltaDataCount = 0;
            }
        }


        UpdateDelegate();
        UpdateItemPositions();
        // Cleared here, so the block on controller input lasts only until this update has run.
        _touchEndedThisFrame = false;
    }

    /// <summary>
    /// Arrow-button step to the next index, wrapping from last to 0.
    /// </summary>
    public void OnRightClick() {
        int newIndex = _currentItem >= (itemCount - 1) ? 0 : _currentItem + 1;
        GoToItem(newIndex);
    }

    public void OnLeftClick() {
        int newIndex = _currentItem <= 0 ? (itemCount - 1) : _currentItem - 1;
        GoToItem(newIndex);
    }

    /// <summary>
    /// Starts a 0.2 s eased move to the clamped index's slot (e.g. index 7 with 5 items goes to
    /// item 4) and drops any coasting velocity.
    /// </summary>
    protected void GoToItem(int itemIndex) {
        int maxItemIndex = itemCount - 1;
        //Clamp
        itemIndex = Mathf.Min(maxItemIndex, itemIndex);
        itemIndex = Mathf.Max(itemIndex, 0);

        if (repeating) {
            // Folds a position more than half a slot past either end back by one loop, so the
            // tween starts from the equivalent on-screen place. The target is always the index's
            // own slot, so wrapping from the last item to item 0 animates back across the whole
            // list.
            if (_currentPosition < _scrollMinPosition - (distanceBetweenItems * 0.5f)) {
                _currentPosition += _fullScrollingLength + distanceBetweenItems;
            } else if (_currentPosition > _scrollMaxPosition + (distanceBetweenItems * 0.5f)) {
                _currentPosition -= _fullScrollingLength + distanceBetweenItems;
            }

            _cameraMovementPosition = itemIndex * distanceBetweenItems + _springLength;
            _cameraMoveTime = 0.2f;
            _cameraMoveTimePosition = 0;
            _cameraStartingPosition = _currentPosition;
            _cameraMovementLength = _cameraMovementPosition - _currentPosition;
            _swipingDelta = 0;
            _scrollState = ScrollState.CameraMoving;
        } else {
            _cameraMovementPosition = itemIndex * distanceBetweenItems + _springLength;
            _cameraMoveTime = 0.2f;
            _cameraMoveTimePosition = 0;
            _cameraStartingPosition = _currentPosition;
            _cameraMovementLength = _cameraMovementPosition - _currentPosition;
            _swipingDelta = 0;
            _scrollState = ScrollState.CameraMoving;
        }
    }

    /// <summary>
    /// Fires OnItemSelected only when the index differs from the last one reported. _previousItem
    /// starts at -1, so the first call always fires, and the item is created if it is not cached.
    /// </summary>
    private void UpdateDelegate()
    {
        if(_currentItem != _previousItem)
        {
            if(OnItemSelected != null)
            {
                OnItemSelected(this.ObjectAtIndex(_currentItem, true), this);
            }
            _previousItem = _currentItem;
        }
    }

    /// <summary>
    /// Lays out every item relative to _currentPosition. Visible items are fetched (created if
    /// needed), parented, activated, scaled and placed on the scroll axis; the rest are deactivated
    /// if they were shown.
    /// </summary>
    protected virtual void UpdateItemPositions()
    {
        if(repeating == false)
        {
            // Without looping, the position is held between 0 and one spring beyond the last slot,
            // i.e. at most one spring length past either bound.
            _currentPosition = Mathf.Max(Mathf.Min(_currentPosition, _fullScrollingLength + 2 * _springLength), 0);
        }
        for(int i = 0; i < itemCount; i++)
        {
            float position = i * distanceBetweenItems + _springLength;
            float offset = position - _currentPosition;
            
            if(repeating)
            {
                // Wrapping the offset into about ±half a loop makes items across the seam appear
                // next to each other. With 5 items at spacing 70 and item 0 centred, item 4's
                // offset of 280 becomes -70, one slot to the left.
                if(offset > _fullScrollingLength * 0.5f)
                {
                    offset -= _fullScrollingLength + distanceBetweenItems;
                }
                else if(offset < -_fullScrollingLength * 0.5f)
                {
                    offset += _fullScrollingLength + distanceBetweenItems;
                }
            }

            float abosuteOffset = Mathf.Abs(offset);

            if(abosuteOffset <= distanceItemVisible)
            {
                //get scaling
                float scaling;
                GameObject objectAtIndex = ObjectAtIndex(i, true);

                //activate object
                if (objectAtIndex.transform.parent == null || !objectAtIndex.activeSelf) {
                    // Items are created unparented or may have been hidden, so they are attached
                    // to this transform and switched on when they first come into range.
                    objectAtIndex.transform.SetParent(transform);

                    objectAtIndex.SetActive(true);
                }

                if(abosuteOffset < scalingMaxDistance)
                {
                    if(abosuteOffset > scalingMinDistance)
                    {
                        float x = abosuteOffset - scalingMinDistance;
                        float deltaD = (scalingMaxDistance - scalingMinDistance);
                        // A zero or negative span between the two distances gives full scale.
                        if(deltaD <= 0)
                        {
                            scaling = 1f;
                        }
                        else
                        {
                            // Linear falloff between the two distances: with min 50, max 100 and
                            // minObjectScale 0.5, an offset of 75 gives 0.5 + 0.5 × 0.5 = 0.75.
                            scaling = Mathf.Min(minObjectScale + (1.0f - (x / deltaD )) * (1.0f - minObjectScale), 1.0f);
                        }
                    }
                    else
                    {
                        scaling = 1f;
                    }
                }
                else
                {
                    scaling = minObjectScale;
                }

                //scale the item itemScaleFactor can cause shrink of some objects in swipe view
                scaling = Mathf.Min(scaling * itemScaleFactor, itemScaleFactor);
                
                objectAtIndex.transform.localScale = new Vector3(scaling, scaling, objectAtIndex.transform.localScale.z);

                if (vertical) {
                    // Items sit on the scroll axis at their offset, with z fixed at 1.
                    objectAtIndex.transform.localPosition = new Vector3(0, offset, 1);
                } else {
                    objectAtIndex.transform.localPosition = new Vector3(offset, 0, 1);
                }
            }
            else
            {
                // Out-of-range items are looked up without creating them. Only items that exist,
                // belong to this view and are active get hidden, so ObjectHidden runs once per
                // hide.
                GameObject item = ObjectAtIndex(i, false);

                //quick checking chain to determine whether item is created or not
                if(item != null && item.transform.parent == this.transform && item.activeSelf)
                {
                    item.SetActive(false);
                    ObjectHidden(item);
                }
            }

        }
    }

    public override void TouchBegan(int id, Vector2 position)
    {
        Debug.Log("Touch " + id + " began at " + position.x + ", " + position.y);
        // Only one finger is followed, and a touch arriving while another is tracked is ignored.
        // Beginning a touch records the start point and list position and stops any running move,
        // coast or spring.
        if(_currentTouchIndex > -2)
        {
            Debug.Log("Current touch found, discard touch");
            return;
        }

        _currentTouchIndex = id;
        _touchMovedEnoughToStartScrolling = false;

        if(vertical)
        {
            _swipeStartPosition = position.y;
        }
        else
        {
            _swipeStartPosition = position.x;
        }

        _swipeLastPosition = _swipeStartPosition;
        _swipeStartListPosition = _currentPosition;
        _fingerIdleCounter = 0;
        _deltaDataCount = 0;
        _swipingDelta = 0;

        _scrollState = ScrollState.None;
        _fingerIdleCounterEnabled = true;
    }

    public override void TouchMoved(int id, Vector2 position)
    {
        if(id != _currentTouchIndex)
        {
            return;
        }

        float deltaPosition;
        if(vertical)
        {
            // _swipingDelta is the last event's movement with reversed sign and serves as the
            // fling velocity on release; deltaPosition is the total travel from the start point.
            _swipingDelta = _swipeLastPosition - position.y;
            _swipeLastPosition = position.y;
            deltaPosition = position.y - _swipeStartPosition;
        }
        else
        {
            _swipingDelta = _swipeLastPosition - position.x;
            _swipeLastPosition = position.x;
            deltaPosition = position.x - _swipeStartPosition;
        }

        //Waiting for touch moved enough to star scrolling
        if(_touchMovedEnoughToStartScrolling == false)
        {
            // A 3-unit dead zone: once it is passed, the start point moves to the current point so
            // the list does not jump by the dead-zone distance.
            if(Mathf.Abs(deltaPosition) > _distanceToStartScrolling)
            {
                _touchMovedEnoughToStartScrolling = true;
                _swipeStartPosition = vertical ? position.y : position.x;
                deltaPosition = 0;
            }
            else
            {
                return;
            }
        }
        
        //This just lets touch moved and touch ended fire off properly.
        _deltaDataCount++;
        _fingerIdleCounter = 0;

        // The list follows the finger one to one from where it was when the touch began. Looping
        // or the rubber band is applied afresh on every event because each event starts from
        // _swipeStartListPosition.
        _currentPosition = _swipeStartListPosition - deltaPosition;

        //no repeatition, need to add sliddering effect
        if(_currentPosition < _scrollMinPosition)
        {
            //loop around
            if (repeating) {
                _currentPosition += _fullScrollingLength + distanceBetweenItems;
            }
            //Bounce against the end
            else {
                float bounceRatio = (_currentPosition - _scrollMinPosition) / 200f;
                bounceRatio = Mathf.Abs(bounceRatio);
                bounceRatio = Mathf.Min(bounceRatio, 1f);
                float offsetPosition = Mathf.Sin(bounceRatio * Mathf.PI * .5f) * _springLength;
                _currentPosition = _scrollMinPosition - offsetPosition;
            }
            
        }
        else if(_currentPosition > _scrollMaxPosition)
        {
            if (repeating) {
                _currentPosition -= _fullScrollingLength + distanceBetweenItems;
            } else {
                float bounceRatio = (_currentPosition - _scrollMaxPosition) / 200f;
                bounceRatio = Mathf.Abs(bounceRatio);
                bounceRatio = Mathf.Min(bounceRatio, 1f);
                float offsetPosition = Mathf.Sin(bounceRatio * Mathf.PI * .5f) * _springLength;
                _currentPosition = _scrollMaxPosition + offsetPosition;
            }
        }
    }

    public override void TouchEnded(int id, Vector2 position)
    {
        if(id != _currentTouchIndex)
        {
            return;
        }

        _currentTouchIndex = -2;
        _fingerIdleCounterEnabled = false;

        // Fewer than two counted moves keeps no velocity, so a tap or a barely moved touch does
        // not fling.
        if (_deltaDataCount < 2) {
            _swipingDelta = 0;
        }

        // A fast enough last movement becomes a fling in Sliding, capped at ±60 (e.g. 120 → 60,
        // which moves 60 units in the first 60 fps frame); otherwise the list snaps to the current
        // item.
        if (Mathf.Abs(_swipingDelta) > 0.1f) {
            _scrollState = ScrollState.Sliding;

            _swipingDelta = Mathf.Min(_swipingDelta, MAX_SCROLL_SWIPING_DELTA);
            _swipingDelta = Mathf.Max(_swipingDelta, -MAX_SCROLL_SWIPING_DELTA);
        } else if(snapToClosest) {
            GoToItem(_currentItem);
        }

        // A non-repeating list released past an end goes to EnteringSpring, overriding the fling
        // or snap chosen above.
        if (repeating == false) {
            if (_currentPosition > _scrollMaxPosition) {
                _scrollState = ScrollState.EnteringSpring;
            } else if (_currentPosition < _scrollMinPosition) {
                _scrollState = ScrollState.EnteringSpring;
            }
        }

        // Blocks controller input in the following ScrollUpdate.
        _touchEndedThisFrame = true;
    }

    /// <summary>
    /// Frees the finger without a fling; if the list rests between slots, the idle branch of
    /// ScrollUpdate snaps it once no touch is tracked.
    /// </summary>
    public override void TouchCanceled(int id)
    {
        if(id == _currentTouchIndex)
        {
            _currentTouchIndex = -2;
            Debug.Log("Touch " + id + " canceled");
        }
    }

    /// <summary>
    /// Drops the tracked finger without ending the touch, so later moves and the release of that
    /// finger are ignored.
    /// </summary>
    public void CancelAllTouches()
    {
        _currentTouchIndex = -2;
    }

    /// <summary>
    /// Needs to Refresh the ScrollView if not used as singleton,
    /// Since that dumb behaviour will keep the gameobjects active.
    /// </summary>
    public void Refresh()
    {
        // Deactivating every child lets UpdateItemPositions switch on only the items in range on
        // the next layout, since it activates any in-range item that is inactive.
        foreach(Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }
}
