/*
 * Animates the mascot and hands its bubble the next promotion item. AppearAnimation asks
 * PromotionManager for an item: a fixed item during the tutorial, a weighted pick otherwise. Only
 * if one is available does it swing the body and hand from their start angles toward the end
 * angles over appearTime. FixedUpdate runs that swing, then starts a looping wobble and calls
 * ShowBubble, which creates the item's bubble prefab at defaultBubble and consumes the item. Hide
 * swings back and deactivates the object, and the _hidden flag stops it running twice.
 */
using UnityEngine;

public class BobbleheadController : MonoBehaviour
{

    float _timer;
    /// <summary>
    /// Left at its default of 0 by this class, as is _handEndRotation, so both swings end at angle
    /// 0.
    /// </summary>
    float _endRotation;
    float _handEndRotation;

    public float appearTime = 0.4f;

    public float rotation;
    public GameObject rotationPoint;
    public GameObject handRotationPoint;
    public AnimationCurve easingCurve;
    public AnimationCurve wobbleCurve;
    public float wobbleTime = 1f;
    public float wobbleAngle = 10f;
    /// <summary>
    /// -1 means no wobble; 0 or more is the position within the current wobble cycle.
    /// </summary>
    float _wobbleTimer = -1;
    public GameObject torso;
    public Rigidbody2D head;

    BobbleheadBubble _bubble;
    public BobbleheadBubble defaultBubble;

    float _startRotation = -60f;
    float _handStartRotation = 90f;

    /// <summary>
    /// True while appearing and false while disappearing; FixedUpdate uses it to pick the swing
    /// direction and the action at the end.
    /// </summary>
    bool _direction = true;

    /// <summary>
    /// Starts true, is cleared only when an item is available to show, and is set again by Hide.
    /// </summary>
    bool _hidden = true;

    public bool isHidden()
    {
        return _hidden;
    }

    public void AppearAnimation()
    {
        // Check if tutorial is done and step into the next promotion item if so
        if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
        {
			// Each listed tutorial step maps to its own fixed promotion id; at any other tutorial
			// step nothing is set up here.
			TutorialSteps.Steps currentStep = SingletonBase<PlayerDataManager>.Instance.GetCurrentTutorialStep();
            
            // setup promotion item according to tutorial checkpoint
            if (currentStep == TutorialSteps.Steps.PlayPrizeMachineOne)
            {
                SingletonBase<GameManager>.Instance.PromotionManager.SetupSpecificPromotionItem(46);
            }
            else if (currentStep == TutorialSteps.Steps.PlayClassicMatch)
            {
                SingletonBase<GameManager>.Instance.PromotionManager.SetupSpecificPromotionItem(47);
            }
            else if (currentStep == TutorialSteps.Steps.CraftVehicle)
            {
                SingletonBase<GameManager>.Instance.PromotionManager.SetupSpecificPromotionItem(48);
            }
            else if (currentStep == TutorialSteps.Steps.PlayPrizeMachineTwo)
            {
                SingletonBase<GameManager>.Instance.PromotionManager.SetupSpecificPromotionItem(49);
            }
            else if (currentStep == TutorialSteps.Steps.DailyChallenge)
            {
                SingletonBase<GameManager>.Instance.PromotionManager.SetupSpecificPromotionItem(50);
            }
        }
        else
        {
            // default bobblehead setup
            SingletonBase<GameManager>.Instance.PromotionManager.SetupNextPromotionItem();
        }

        // When no item was chosen, nothing about the mascot changes.
        if (SingletonBase<GameManager>.Instance.PromotionManager.IsNextPromotionItemAvailable())
        {
            // Setting _timer to appearTime starts the swing in FixedUpdate, and the angles snap to
            // the start pose first so the swing begins there.
            _timer = appearTime;
            _hidden = false;
            _direction = true;

            rotationPoint.transform.localEulerAngles = new Vector3(0.0f, 0f, _startRotation);
            handRotationPoint.transform.localEulerAngles = new Vector3(0.0f, 0f, _handStartRotation);

            gameObject.SetActive(true);

            // If still in tutorial, highlight the bobblehead icon in main menu
            if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
            { 
                TutorialSteps.Steps currentStep = SingletonBase<PlayerDataManager>.Instance.GetCurrentTutorialStep();
                if (currentStep == TutorialSteps.Steps.PlayPrizeMachineOne ||
                    currentStep == TutorialSteps.Steps.PlayClassicMatch ||
                    currentStep == TutorialSteps.Steps.CraftVehicle ||
                    currentStep == TutorialSteps.Steps.PlayPrizeMachineTwo ||
                    currentStep == TutorialSteps.Steps.DailyChallenge)
                {
                    GetComponent<HighlightableTutorialObject>().HighLight();
                }
            }
        }
    }

    public void DisappearAnimation()
    {
        _timer = appearTime;
        _direction = false;
        _wobbleTimer = -1;
        // Requires a HighlightableTutorialObject on the same object, as the tutorial highlight
        // above does.
        GetComponent<HighlightableTutorialObject>().Unhighlight();
    }

    void FixedUpdate()
    {
        // Appear rotation
        if (_timer > 0)
        {
            _timer -= Time.fixedDeltaTime;
            // When the swing ends while appearing, the bubble shows unless Hide ran meanwhile, and
            // the wobble starts. When it ends while disappearing, the object is deactivated.
            if (_timer <= 0)
            {
                _timer = 0;
                if (_direction)
                {
                    if (!_hidden)
                    {
                        ShowBubble();
                    }
                    _wobbleTimer = 0;
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }

            // Progress runs from 0 to 1 as _timer falls from appearTime to 0; with appearTime 0.4
            // and 0.1 left, progress is 0.75 before easing.
            float particular = 1f - (_timer / appearTime);
            particular = easingCurve.Evaluate(particular);

            if (_direction)
            {
                rotationPoint.transform.localEulerAngles = new Vector3(0.0f, 0f, _startRotation + (particular * (_endRotation - _startRotation)));
                handRotationPoint.transform.localEulerAngles = new Vector3(0.0f, 0f, _handStartRotation + (particular * (_handEndRotation - _handStartRotation)));
            }
            else
            {
                // Disappearing interpolates from the end angles back to the start angles.
                rotationPoint.transform.localEulerAngles = new Vector3(0.0f, 0f, _endRotation + (particular * (_startRotation - _endRotation)));
                handRotationPoint.transform.localEulerAngles = new Vector3(0.0f, 0f, _handEndRotation + (particular * (_handStartRotation - _handEndRotation)));
            }
        }

        // Wobble
        if (_wobbleTimer >= 0)
        {
            _wobbleTimer += Time.fixedDeltaTime;
            if (_wobbleTimer >= wobbleTime)
            {
                // Subtracting instead of zeroing carries the overshoot into the next cycle, so
                // every cycle keeps its length.
                _wobbleTimer -= wobbleTime;
            }

            float particular = _wobbleTimer / wobbleTime;
            particular = wobbleCurve.Evaluate(particular);

            // The body sways from half wobbleAngle below the end angle to half above it, so 10
            // degrees gives -5 to +5; the hand moves the opposite way. Because this block runs
            // after the swing, it overrides the swing's angles on the step where the wobble
            // starts.
            rotationPoint.transform.localEulerAngles = new Vector3(0.0f, 0f, _endRotation - (wobbleAngle * 0.5f) + (particular * wobbleAngle));
            handRotationPoint.transform.localEulerAngles = new Vector3(0.0f, 0f, _handEndRotation + (wobbleAngle * 0.5f) - (particular * wobbleAngle));
        }
    }

    void ShowBubble()
    {
        if (SingletonBase<GameManager>.Instance.PromotionManager.IsNextPromotionItemAvailable())
        {
            PromotionItem item = SingletonBase<GameManager>.Instance.PromotionManager.GetNextPromotionItem();

            // Items without a prefab name get the default bubble path written back onto the item
            // itself.
            if (item.bubblePrefabName == null)
            {
                item.bubblePrefabName = "Menus/BobbleheadBubble";
            }
            // Update UI according to item loaded
            GameObject newBubble = (GameObject)Instantiate(Resources.Load(item.bubblePrefabName));
            newBubble.transform.position = defaultBubble.transform.position;
            // SetParent keeps the world position just set while placing the bubble under
            // defaultBubble's parent.
            newBubble.transform.SetParent(defaultBubble.transform.parent);
            _bubble = newBubble.GetComponent<BobbleheadBubble>();
            _bubble.Refresh(item);

            // Consuming the item means the next AppearAnimation must choose again.
            SingletonBase<GameManager>.Instance.PromotionManager.ConsumeNextPromotionItem();
        }
    }

    public void Hide()
    {
        // Repeated calls do nothing until AppearAnimation shows an item again.
        if (_hidden)
        {
            return;
        }
        if (_bubble != null)
        {
            _bubble.Hide();
        }
        _hidden = true;
        DisappearAnimation();
    }

    public void HeadTouched()
    {
        float force = 15;
        // Picks an angle between about -90 and -36 degrees, so with force 15 the impulse (15 cos
        // a, 15 sin a) points down and to the right.
        float angle = Random.Range((-3.14f * 0.5f), -0.2f * 3.14f);

        Vector2 forceVector = new Vector2(force * Mathf.Cos(angle), force * Mathf.Sin(angle));
        head.AddForce(forceVector, ForceMode2D.Impulse);
    }

    public void DismissSelected()
    {
        if (_bubble != null)
        {
            // Only dismissable items close this way; _bubble is the bubble most recently shown.
            if (_bubble.item.dismissable)
            {
                Hide();
            }
        }
    }

}
