/*
 * Drives one wheel of a car and reports its contacts to the parent CarBehavior, registering with
 * it in Awake. Hits on ground, detached parts or props mark the wheel grounded. Water and left or
 * right booster trigger layers are passed on to the car, and objects tagged BoosterController are
 * kept in a list that the boost queries read. Each frame Update applies the velocity set by
 * SetVelocity as angular velocity, aims the dust particles and then clears that velocity, so
 * SetVelocity must be called every frame to keep the wheel driven. BreakJoint turns the wheel into
 * a loose part after strong hits, explosions or overstretching.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using Utils;

public class TyreBehaviour : MonoBehaviour
{
    private CarBehavior _carScript;
    private GameObject _myGameobject;
    /// <summary>
    /// Holds a layer index from NameToLayer, not a bit mask; it is compared directly with
    /// GameObject.layer, as are the two booster fields below.
    /// </summary>
    private int _waterLayerMask;
    private int _rightBoosterLayerMask;
    private int _leftBoosterLayerMask;
    private bool _onGround;
    private Transform _transform;
    private Rigidbody2D _rigidBody2D;
    private static readonly Vector3 smokeEmitterRightRotation = new Vector3(330f, 90f, 270f);
    private static readonly Vector3 smokeEmitterLeftRotation = new Vector3(330f, -90f, 90f);
    private ParticleSystem _particleSystem;
    private float _radius;
    /// <summary>
    /// Angular velocity requested through SetVelocity for the current frame; Update applies it and
    /// then resets it to zero.
    /// </summary>
    private float _givenVelocity = 0f;

    public bool useCustomSuspensionAngle = false;
    /// <summary>
    /// Set by BreakJoint; while true, entering a booster layer sets the recording metadata flag
    /// detachedBoost.
    /// </summary>
    private bool _isDetached;

    /// <summary>
    /// When true, Update breaks the joint once its translation leaves the range of plus or minus
    /// _breakDistance.
    /// </summary>
    [SerializeField]
    private bool _wheelJointBreaksWhenStuck = false;

    public bool addWheelJointAutomatically = true;

    public WheelJoint2D wheelJoint;

    public float customSuspensionAngle = 90f;

    /// <summary>
    /// When false, BreakJoint returns before detaching anything, so hits, explosions and stretching
    /// can't remove the wheel.
    /// </summary>
    [SerializeField]
    private bool _makeJointBreakable = true;

    [SerializeField]
    private float _breakDistance = 8f;

    /// <summary>
    /// Boosters whose BoosterController trigger the wheel is currently inside; entries are added on
    /// enter and removed on exit, so a booster entered twice stays listed until it is exited twice.
    /// </summary>
    private List<BoosterBehaviour> _affectingBoosters = new List<BoosterBehaviour>();

    public bool isGrounded()
    {
        return this._onGround;
    }

    private void Awake()
    {
        this._waterLayerMask = LayerMask.NameToLayer("Water");
        this._rightBoosterLayerMask = LayerMask.NameToLayer("BoosterRight");
        this._leftBoosterLayerMask = LayerMask.NameToLayer("BoosterLeft");
        this._transform = base.transform;
        // The collider radius scales the dust effect and offsets the emitter to the bottom of the
        // wheel.
        this._radius = this._transform.GetComponent<CircleCollider2D>().radius;
        // The wheel must be a direct child of an object with CarBehavior; it registers itself with
        // that car right away.
        this._carScript = this._transform.parent.GetComponent<CarBehavior>();
        this._myGameobject = base.gameObject;
        this._rigidBody2D = GetComponent<Rigidbody2D>();
        this._carScript.AddTyreBehaviour(this);
    }

    private void Start()
    {
        if (this.useCustomSuspensionAngle && this.wheelJoint != null)
        {
            // JointSuspension2D is a struct, so it is copied, changed and assigned back for the
            // new angle to take effect.
            JointSuspension2D suspension = this.wheelJoint.suspension;
            suspension.angle = this.customSuspensionAngle;
            this.wheelJoint.suspension = suspension;
        }
    }

    private void Update()
    {
        // HandleVelocity writes angular velocity only when a nonzero value was given; otherwise
        // physics keeps spinning the wheel freely.
        this.HandleVelocity(this._givenVelocity);

        if (this._particleSystem != null)
        {
            if (this._onGround)
            {
                // Keeps the dust at the contact point, one radius below the wheel centre.
                this._particleSystem.transform.position = new Vector3(this._transform.position.x, this._transform.position.y - this._radius);

                // When no network server is running, the negated Input of the car picks the smoke
                // direction instead of the given velocity.
                if (NetworkServer.active)
                {
                    this.HandleTyreSmokeEmission(this._givenVelocity);
                }
                else
                {
                    this.HandleTyreSmokeEmission(-this._carScript.Input);
                }
            }
            else
            {
                this.HandleTyreSmokeEmission(0f);
            }
        }
        // Cleared after use, so a velocity set once lasts for only one frame.
        this._givenVelocity = 0f;

        if (this.wheelJoint != null)
        {
            if (this._wheelJointBreaksWhenStuck)
            {
                // With _breakDistance 8, a translation of 8.5 or -8.5 breaks the joint, while
                // exactly 8 does not.
                if (this.wheelJoint.jointTranslation > this._breakDistance || this.wheelJoint.jointTranslation < -this._breakDistance)
                {
                    this.BreakJoint();
                }
            }
        }
    }

    private void OnDestroy()
    {
        if (this._particleSystem != null)
        {
            UnityEngine.Object.Destroy(this._particleSystem.gameObject);
        }
    }

    private void OnDisable()
    {
        if (this._particleSystem != null)
        {
            UnityEngine.Object.Destroy(this._particleSystem.gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject other = collision.gameObject;
        Transform parent = other.transform.parent;

        // A wheel that is not tagged DetachedPart records ground contact; a detached one instead
        // checks whether it was hit by a part of a car.
        if (this.gameObject.tag != "DetachedPart")
        {
            if (other.CompareTag("Ground") || other.CompareTag("DetachedPart") || other.CompareTag("Prop"))
            {
                this._carScript.TyreTouchedGround(this._myGameobject);
                this._onGround = true;
            }
        }
        else if (parent != null && parent.tag.Equals("Car"))
        {
            // Only parts whose parent is tagged Car and carries CarBehavior are considered.
            CarBehavior CarScript = parent.GetComponent<CarBehavior>();
            if (CarScript != null)
            {
                // Only parts of the other player's car can trigger a break.
                if (CarScript.GetPlayer() != this._carScript.GetPlayer())
                {
                    Rigidbody2D rb2d = other.GetComponent<Rigidbody2D>();

                    // num4 is the squared relative speed times the summed mass of both bodies,
                    // twice a kinetic energy computed with that summed mass.
                    float magnitude = (rb2d.velocity - this._rigidBody2D.velocity).magnitude;
                    float num2 = magnitude * magnitude;
                    float num3 = rb2d.mass + this._rigidBody2D.mass;
                    float num4 = num2 * num3;

                    // The threshold scales with this car's totalMass: for totalMass 10 the product
                    // must exceed 600000, as with relative speed 100 and combined mass 61
                    // (610000), and then a break has a 25 percent chance.
                    if (num4 > 1000f * 60f * this._carScript.totalMass)
                    {
                        if (UnityEngine.Random.Range(0f, 1f) < 0.25f)
                        {
                            this.BreakJoint();
                        }
                    }
                }
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        // Leaving any one of these surfaces clears _onGround, even if another contact remains.
        if (collision.gameObject.CompareTag("Ground") || collision.gameObject.CompareTag("DetachedPart") || collision.gameObject.CompareTag("Prop"))
        {
            this._carScript.TyreLeftGround(this._myGameobject);
            this._onGround = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Objects tagged BoosterController are tracked apart from the booster layers below, and
        // one trigger may match both checks.
        if (other.gameObject.tag == "BoosterController")
        {
            this.HandleSmartBooster(other.gameObject, true);
        }

        if (other.gameObject.layer == this._waterLayerMask)
        {
            this._carScript.TyreEnteredWater(this._myGameobject);
        }

        if (other.gameObject.layer == this._leftBoosterLayerMask)
        {
            if (_isDetached)
            {
                SingletonBase<GameManager>.Instance.VideoRecordingManager.metadata.detachedBoost = true;
            }
            // Triggers tagged AIhelper report the AI variant of the direction, so the car can tell
            // them from regular boost zones.
            this._carScript.TyreEnteredBooster(this._myGameobject, other.gameObject.tag == "AIhelper" ? "AIleft" : "left");
        }

        if (other.gameObject.layer == this._rightBoosterLayerMask)
        {
            if (_isDetached)
            {
                SingletonBase<GameManager>.Instance.VideoRecordingManager.metadata.detachedBoost = true;
            }
            this._carScript.TyreEnteredBooster(this._myGameobject, other.gameObject.tag == "AIhelper" ? "AIright" : "right");
        }
    }

    private void HandleSmartBooster(GameObject other, bool entering = false)
    {
        // Objects without a BoosterBehaviour are ignored, so no list entry is added or removed.
        BoosterBehaviour boosterComponent = other.GetComponent<BoosterBehaviour>();
        if (boosterComponent != null)
        {
            if (entering)
            {
                this._affectingBoosters.Add(boosterComponent);
            }
            else
            {
                this._affectingBoosters.Remove(boosterComponent);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "BoosterController")
        {
            // Called without entering, so the booster is removed from the list.
            this.HandleSmartBooster(other.gameObject);
        }

        if (other.gameObject.layer == this._waterLayerMask)
        {
            this._carScript.TyreExitedWater(this._myGameobject);
        }

        if (other.gameObject.layer == this._leftBoosterLayerMask)
        {
            this._carScript.TyreExitedBooster(this._myGameobject, other.gameObject.tag == "AIhelper" ? "AIleft" : "left");
        }

        if (other.gameObject.layer == this._rightBoosterLayerMask)
        {
            this._carScript.TyreExitedBooster(this._myGameobject, other.gameObject.tag == "AIhelper" ? "AIright" : "right");
        }
    }

    public void InitTyreDust(GameObject particleSystem, Material particleMaterial)
    {
        // Creates an unparented copy of the prefab, which is why OnDestroy and OnDisable destroy
        // it explicitly.
        this._particleSystem = UnityEngine.Object.Instantiate(particleSystem).GetComponent<ParticleSystem>();
        this._particleSystem.GetComponent<Renderer>().sharedMaterial = particleMaterial;
        ParticleSystem.EmissionModule emission = this._particleSystem.emission;
        emission.enabled = false;
        // Scale relative to radius 5: a wheel of radius 2.5 gets factor 0.5, halving rate, speed
        // and size; a wheel of radius 10 doubles speed and size but keeps its rate, because the
        // rate factor is capped at 1.
        float num = this._radius / 5f;
        this._particleSystem.emissionRate *= Mathf.Min((float)num, 1f);
        this._particleSystem.startSpeed *= num;
        this._particleSystem.startSize *= num;
    }

    public void SetVelocity(float velocity)
    {
        this._givenVelocity = velocity;
    }

    private void HandleVelocity(float velocity)
    {
        if (this._givenVelocity != 0)
        {
            this._rigidBody2D.angularVelocity = velocity;
        }
    }

    /// <summary>
    /// True while the wheel is inside any tracked booster, whatever its direction.
    /// </summary>
    public bool IsBoosted()
    {
        return this._affectingBoosters.Count > 0;
    }

    /// <summary>
    /// Only the strings right and left can match; any other direction, including the AI variants,
    /// returns false.
    /// </summary>
    public bool IsBoostedToDirection(string direction)
    {
        foreach (var booster in this._affectingBoosters)
        {
            if ((direction == "right" && booster.IsRight) || (direction == "left" && booster.IsLeft))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the highest Power among boosters pointing in the direction, or 0 if there is none;
    /// boosters with Power of 0 or less never count.
    /// </summary>
    public float GetBoostPower(string direction)
    {
        float power = 0f;
        foreach (var booster in this._affectingBoosters)
        {
            if (booster.Power > power)
            {
                if ((direction == "right" && booster.IsRight) || (direction == "left" && booster.IsLeft))
                {
                    power = booster.Power;
                }
            }
        }
        return power;
    }

    /// <summary>
    /// True when a matching booster is flagged UsedByAI and either ignores balance or the caller
    /// passes keepBalance as false.
    /// </summary>
    public bool BoosterControlsAI(string direction, bool keepBalance = true)
    {
        foreach (var booster in this._affectingBoosters)
        {
            if ((direction == "right" && booster.IsRight) || (direction == "left" && booster.IsLeft))
            {
                if (booster.UsedByAI)
                {
                    if (booster.IgnoreBalance || !keepBalance)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void BreakJoint()
    {
        // Tyres tagged InvisibleTyre never detach, and no tyre detaches in Football mode.
        if (!this.gameObject.CompareTag("InvisibleTyre") && SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Football)
        {
            if (!this._makeJointBreakable || this._isDetached)
            {
                return;
            }
            this._isDetached = true;
            this._carScript.RemoveTyre(this);
            // From here on, later collisions take the detached branch of OnCollisionEnter2D, and
            // other wheels treat this one as ground.
            this.gameObject.tag = "DetachedPart";
            // The loose wheel uses continuous detection, and ToggleCollisionDetectionMode is
            // scheduled to run 2 seconds later.
            this.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            this.Invoke("ToggleCollisionDetectionMode", 2f);

            Collider2D myCollider = this.GetComponent<Collider2D>();
            // Passing false to IgnoreCollision re-enables contacts between this wheel and every
            // sibling collider on the car.
            foreach (Transform transform in this.transform.parent)
            {
                if (transform.gameObject.GetComponent<Collider2D>() != null)
                {
                    Physics2D.IgnoreCollision(myCollider, transform.gameObject.GetComponent<Collider2D>(), false);
                    Debug.Log("collisions restored to " + transform.gameObject.name);
                }
            }

            // wheelsLost is counted only while video recording is enabled.
            if (SingletonBase<ResourceManagerMono>.Instance.IsVideoRecordingEnabled())
            {
                SingletonBase<GameManager>.Instance.VideoRecordingManager.metadata.wheelsLost++;
            }
        }
    }

    /// <summary>
    /// Negative velocity turns the emitter to the left rotation and positive velocity to the right
    /// rotation; zero turns emission off.
    /// </summary>
    private void HandleTyreSmokeEmission(float velocity)
    {
        if (this._particleSystem != null)
        {
            ParticleSystem.EmissionModule emission = this._particleSystem.emission;
            if (velocity < 0f)
            {
                this._particleSystem.transform.eulerAngles = TyreBehaviour.smokeEmitterLeftRotation;
                emission.enabled = true;
            }
            else if (velocity > 0f)
            {
                this._particleSystem.transform.eulerAngles = TyreBehaviour.smokeEmitterRightRotation;
                emission.enabled = true;
            }
            else
            {
                emission.enabled = false;
            }
        }
    }

    private void ToggleCollisionDetectionMode()
    {
        this.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Discrete;
    }
}
