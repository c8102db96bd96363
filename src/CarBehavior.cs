/*
 * Assembles a car from its tagged children in Awake. It joins tyres to the body with wheel joints
 * and the helmet with a limited hinge. Start scales the tuning values once and sets up engine
 * audio and tyre dust. InitCar picks a multiplayer, AI or human controller, and Update reads that
 * control each frame while tracking the ground/air and water state and the glue timer. FixedUpdate
 * turns the control into tyre speed, body torque, booster pushes, a downward glue force and water
 * thrust. Tyre objects report contact through the ground, water and booster callbacks, which fill
 * the hash sets those physics loops read.
 */
using Firebase.Analytics;
using System.Collections.Generic;
using System.Linq;
using TimeAttack.Mechanics;
using UnityEngine;
using UnityEngine.Networking;

public class CarBehavior : MonoBehaviour
{
    public int id = -1;
    public string nameKey = string.Empty;
    public string localizationKey = string.Empty;
    public Rarity rarity;
    public int price;
    public Utils.LevelTheme theme;
    public CarTags[] carTags;
    /// <summary>
    /// Base tyre spin speed. Start multiplies it by the global tyre velocity ratio. The value from
    /// before that scaling, times the largest tyre radius, becomes _maxGroundVelocity, the speed
    /// limit for the glue force.
    /// </summary>
    public float tyreAngularVelocity = 30f;
    /// <summary>
    /// Angular-velocity limit for body torque. FixedUpdate allows half of it on the ground and the
    /// full value in full air.
    /// </summary>
    public float rotationSpeed = 2;
    /// <summary>
    /// Ground and air torque factors are blended by GroundAirRatio in FixedUpdate, and both are
    /// scaled once in Start.
    /// </summary>
    public float bodyTorqueFactorGround = 100f;
    public float bodyTorqueFactorAir = 7000f;
    /// <summary>
    /// Seconds without a grounded tyre before GroundAirRatio reaches 1. With the default 0.3, being
    /// 0.1 s in the air gives a ratio of about 0.33.
    /// </summary>
    public float timeToReachFullAir = 0.3f;
    public string engineSoundName = "engine2";
    public int size = 1;
    public int zOrder = 5;
    public bool availableInSlotmachine = true;
    public bool appearsInRandomEnemyPool = true;
    /// <summary>
    /// Downward push used in FixedUpdate. It acts only once _glueForceTimer has reached
    /// fullGlueForceTime, and a change of input direction restarts that timer.
    /// </summary>
    public float glueForce = 5;
    float fullGlueForceTime = 0.3f;

    /// <summary>
    /// When true, Awake creates wheel joints with these suspension values for tyres that ask for
    /// one, and a hinge for the helmet.
    /// </summary>
    public bool autoAddJoints = true;
    public float suspensionDamping = 0.95f;
    public float suspensionFrequency = 10;
    public float suspensionAngle = 90;

    /// <summary>
    /// Water vehicles treat water contact like ground contact, use their own torque factor on water
    /// and get a horizontal thrust there.
    /// </summary>
    public bool isWaterVehicle;
    public float waterSpeed = 55;
    public float bodyTorqueFactorWater = 100f;
    public float timeToReachFullAirFromWater = 0.5f;

    public bool leavesSmoke;
    public GameObject smokeParticleSystem;
    public float smokeIntensity;
    public int missionDifficulty;
    public Utils.UnlockedBy unlockedBy;

    List<GameObject> _allTyres = new List<GameObject>();
    /// <summary>
    /// Filled and emptied by the tyre callbacks. Hash sets make a repeated enter report harmless,
    /// and their Count decides the ground, air and water state.
    /// </summary>
    HashSet<GameObject> _onGroundTyres = new HashSet<GameObject>();
    HashSet<GameObject> _inWaterTyres = new HashSet<GameObject>();
    /// <summary>
    /// The left and right sets hold every tyre in a booster zone of that side. The AI sets also
    /// hold tyres that entered through the AI variants, which selects the weaker push in
    /// FixedUpdate.
    /// </summary>
    HashSet<GameObject> _rightBoostTyres = new HashSet<GameObject>();
    HashSet<GameObject> _leftBoostTyres = new HashSet<GameObject>();
    HashSet<GameObject> _AIrightBoostTyres = new HashSet<GameObject>();
    HashSet<GameObject> _AIleftBoostTyres = new HashSet<GameObject>();

    public Rigidbody2D Body { get; private set; }
    public Rigidbody2D Helmet { get; private set; }
    public bool AIControlled { get; set; }
    [HideInInspector]
    public bool alive = true;

    /// <summary>
    /// Control value as seen by every peer. The host and offline play return the last control read.
    /// A pure network client rebuilds it from synced inputs, and any car without a controller reads
    /// 0.
    /// </summary>
    public float Input
    {
        get
        {
            float input = _input;

            // Network clients emulate the inputs they've sent to the server
            if (NetworkClient.active && NetworkServer.active == false)
            {
                // Player 1 follows the host's synced input and player 2 the Multiplayer object's
                // input with its sign flipped. Any other player number, or a missing object, gives
                // 0.
                if (GetPlayer() == 1 && MyNetworkManager.HostPlayer != null)
                {
                    input = MyNetworkManager.HostPlayer.input;
                }
                else if (GetPlayer() == 2 && Multiplayer != null)
                {
                    input = -Multiplayer.input;
                }
                else
                {
                    input = 0;
                }
            }

            // No controller, no input
            if (_controller == null)
            {
                input = 0f;
            }

            return input;
        }
    }

    public Multiplayer Multiplayer { get; set; }

    /// <summary>
    /// 0 while any tyre touches the ground (or water, for water vehicles), rising to 1 as the car
    /// stays airborne.
    /// </summary>
    public float GroundAirRatio
    {
        get
        {
            return _groundAirRatio;
        }
    }

    public TimeAttackCarProperties TimeAttackProperties { get => timeAttackProperties; set => timeAttackProperties = value; }

    /// <summary>
    /// AI cars wait this many unscaled seconds before Update and FixedUpdate act on their control.
    /// </summary>
    float _timeUntilAiStarts = 0.6f;

    /// <summary>
    /// Sum of the masses of every direct child with a Rigidbody2D, whatever its tag. Booster forces
    /// are multiplied by it, so light and heavy cars get the same acceleration.
    /// </summary>
    [HideInInspector]
    public float totalMass = 0.0f;
    List<GameObject> _tyres = new List<GameObject>();
    List<GameObject> _parts = new List<GameObject>();
    List<GameObject> _turrets = new List<GameObject>();
    /// <summary>
    /// Filled only through AddTyreBehaviour. The booster queries below read this list, not _tyres.
    /// </summary>
    List<TyreBehaviour> _tyreBehaviours = new List<TyreBehaviour>(); // Tyre Behaviour from each tyre of the car
    BaseScene _sceneScript;
    ICarController _controller;
    int _player;
    float _groundAirRatio;
    float _fullAirTimer;
    float _maxGroundVelocity;
    float _glueForceTimer = 0f;
    float _previousInput;
    float _input;
    /// <summary>
    /// _substanceSlowdownFactor switches between these two values, so in water both tyre speed and
    /// body torque drop to 95%.
    /// </summary>
    float _defaultSlowdownFactor = 1f;
    float _waterSlowdownFactor = 0.95f;
    float _boosterFactor = 4.0f;
    bool _inputActive;
    bool _carIsOnWater;
    public DAThemeTemplate exclusiveToThemeTemplate = null;
    [HideInInspector]
    public int forcedDirection;
    private float _substanceSlowdownFactor;
    AudioSource _engineSound;
    int _helmetId;

    public float pitchSpeed = 0.5f;

    public bool allowedInChina = true;
    public bool allowedInWifi = true;
    public RestrictedCarEntry[] _regionRestrictions;
    private bool allowBoosterSound = true;

    private TimeAttackCarProperties timeAttackProperties;

    /// <summary>
    /// Classifies only direct children, by tag alone. If several children carry the Body or Helmet
    /// tag, the last one found wins. The joint setup below needs Body to be set.
    /// </summary>
    void Awake()
    {
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();

        // Assign references to car parts
        foreach (Transform child in transform)
        {
            // Tyres
            Rigidbody2D rigidBody = child.gameObject.GetComponent<Rigidbody2D>();
            // Invisible tyres count as tyres too, so they get joints, speed and dust.
            if (child.CompareTag("Tyre") || child.CompareTag("InvisibleTyre"))
            {
                _tyres.Add(child.gameObject);
            }

            // Body
            if (child.CompareTag("Body"))
            {
                Body = rigidBody;
            }

            // Helmet
            if (child.CompareTag("Helmet"))
            {
                Helmet = rigidBody;
            }

            // Part
            if (child.CompareTag("Part"))
            {
                _parts.Add(child.gameObject);
            }

            if (rigidBody != null)
            {
                totalMass += rigidBody.mass;
            }
        }

        // Connect tyres to the body with joints
        if (autoAddJoints)
        {
            foreach (GameObject tyre in _tyres)
            {
                TyreBehaviour tyreBehaviour = tyre.GetComponent<TyreBehaviour>();
                if (tyreBehaviour.addWheelJointAutomatically)
                {
                    Transform tyreTransform = tyre.transform;

                    // Create joints
                    WheelJoint2D joint = Body.gameObject.AddComponent<WheelJoint2D>();
                    // The anchor is the tyre's local position, with x scaled by the body's x
                    // scale, minus the body's local position. For example, a body at (0.5, 0) with
                    // scale x 1 and a tyre at (2, -1) gives an anchor of (1.5, -1).
                    Vector2 localTyrePos = new Vector2(Body.transform.localScale.x * tyreTransform.localPosition.x, tyreTransform.localPosition.y);
                    localTyrePos -= new Vector2(Body.transform.localPosition.x, Body.transform.localPosition.y);
                    joint.anchor = localTyrePos;
                    // A zero connected anchor pins the joint to the tyre's centre.
                    joint.connectedAnchor = Vector2.zero;
                    JointSuspension2D suspension = new JointSuspension2D();
                    suspension.dampingRatio = suspensionDamping;
                    suspension.frequency = suspensionFrequency;
                    suspension.angle = suspensionAngle;
                    joint.suspension = suspension;
                    joint.connectedBody = tyre.GetComponent<Rigidbody2D>();
                    // Stored so that RemoveTyre can detach this tyre later.
                    tyre.GetComponent<TyreBehaviour>().wheelJoint = joint;
                }
                else
                {
                    // Find wheel joint
                    foreach (WheelJoint2D joint in GetComponentsInChildren<WheelJoint2D>())
                    {
                        if (joint.connectedBody == tyre.GetComponent<Rigidbody2D>())
                        {
                            tyre.GetComponent<TyreBehaviour>().wheelJoint = joint;
                            break;
                        }
                    }
                }

            }

            // Helmet
            if (Helmet != null)
            {
                HelmetBehavior helmetBehavior = Helmet.GetComponent<HelmetBehavior>();
                if (helmetBehavior.addJointAutomatically)
                {
                    GameObject helmet = Helmet.gameObject;
                    HingeJoint2D joint = helmet.AddComponent<HingeJoint2D>();
                    JointAngleLimits2D limits = new JointAngleLimits2D();
                    limits.min = -20f;
                    limits.max = 20f;
                    joint.limits = limits;
                    joint.connectedBody = Body;
                    joint.anchor = helmet.GetComponent<HelmetBehavior>().jointPosition;
                    joint.connectedAnchor = new Vector2(helmet.transform.localPosition.x, helmet.transform.localPosition.y) + joint.anchor;
                }
            }
        }
    }


    /// <summary>
    /// Scales the tuning fields by the global ratios once per car. _maxGroundVelocity is taken from
    /// the tyre speed before that scaling.
    /// </summary>
    void Start()
    {
        // Init audio
        InitAudioSource();

        // Update tyres values
        float originalTyreAngularVelocity = tyreAngularVelocity;
        tyreAngularVelocity *= ((float)Utils.GlobalConstants.TyreVelocityRatio);
        rotationSpeed *= ((float)Utils.GlobalConstants.BodyRotationSpeedRatio);
        bodyTorqueFactorGround *= (float)Utils.GlobalConstants.BodyTorqueRatio;
        bodyTorqueFactorAir *= ((float)Utils.GlobalConstants.BodyTorqueRatio);

        // Find the tyre with the max radius
        float maxRadius = 0;
        foreach (GameObject tyre in _tyres)
        {
            float radius = tyre.GetComponent<CircleCollider2D>().radius;
            if (radius > maxRadius)
            {
                maxRadius = radius;
            }
        }

        // For example, a tyre speed of 30 and a largest radius of 0.5 give a limit of 15.
        _maxGroundVelocity = originalTyreAngularVelocity * maxRadius;
        _substanceSlowdownFactor = _defaultSlowdownFactor;


        // Init tyre dust
        InitTyreDust();
    }


    /// <summary>
    /// On a pure network client, only the engine pitch is updated, from the synced Input.
    /// Elsewhere, Update also stops while paused and during the AI start delay.
    /// </summary>
    void Update()
    {
        if (NetworkServer.active == false && NetworkClient.active == true)
        {
            HandleEngineSound(Input);
            
            return;
        }
        // No controller, no movement
        if (_controller == null)
        {
            return;
        }

        if (Time.timeScale == 0f)
        {
            return;
        }

        if (AIControlled == true)
        {
            if (_timeUntilAiStarts > 0)
            {
                _timeUntilAiStarts -= Time.unscaledDeltaTime;
                return;
            }
        }

        // Check if the car is on the ground or in the air
        if (_onGroundTyres.Count <= 0 && _fullAirTimer < timeToReachFullAir)
        {
            _fullAirTimer += Time.deltaTime;
            _groundAirRatio = Mathf.Min(_fullAirTimer / timeToReachFullAir, 1);
        }
        else if (_onGroundTyres.Count > 0 && _fullAirTimer > 0)
        {
            _fullAirTimer = 0;
            _groundAirRatio = 0;
        }

        //If the car is on water - check.
        if (isWaterVehicle)
        {
            if (_inWaterTyres.Count <= 0 && _fullAirTimer < timeToReachFullAirFromWater)
            {
                _fullAirTimer += Time.deltaTime;
                _groundAirRatio = Mathf.Min(_fullAirTimer / timeToReachFullAirFromWater, 1);
                if (GroundAirRatio > 0.99f) { _carIsOnWater = false; }
            }
            else if (_inWaterTyres.Count > 0 && _fullAirTimer > 0)
            {
                _carIsOnWater = true;
                _fullAirTimer = 0;
                _groundAirRatio = 0;
            }
        }

        // Check the glue force
        if (_glueForceTimer < fullGlueForceTime)
        {
            _glueForceTimer += Time.deltaTime;
        }

        // Get input
        if (_controller != null)
        {
            _input = _controller.GetControl();
        }
        else
        {
            _input = 0;
        }

        HandleEngineSound(_input);

        // If the new control pressed is opposite than the previous one, reset the glue force
        if (_input >= 0 && _previousInput < 0 || _input <= 0 && _previousInput > 0)
        {
            _glueForceTimer = 0f;
        }

        _previousInput = _input;
    }

    /// <summary>
    /// Replaces the controller InitCar chose. Passing null stops all movement, because Update and
    /// FixedUpdate return early without a controller.
    /// </summary>
    public void setController(ICarController controller)
    {
        _controller = controller;
    }

    /// <summary>
    /// Reads the control again at physics rate instead of reusing Update's value. Nothing happens
    /// while dead, paused, without a controller or during the AI delay. Zero input sets no tyre
    /// speed and no force.
    /// </summary>
    void FixedUpdate()
    {
        // Do nothing until the game is unpaused
        if (Time.timeScale == 0f)
        {
            return;
        }

        // If the player is not dead or the game is not finished
        if (alive)
        {

            if (AIControlled == true)
            {
                if (_timeUntilAiStarts > 0)
                {
                    return;
                }
            }

            // No controller, no movement
            if (_controller == null)
            {
                return;
            }

            _input = _controller.GetControl();

            // If control pressing
            if (_input != 0)
            {
                // Check direction of rotation
                float tyresVelocity = _input > 0 ? tyreAngularVelocity : -tyreAngularVelocity;

                // Multiply the vel by the ground type slowdown factor
                tyresVelocity *= _substanceSlowdownFactor;

                // Check if any of the tyres is truggering a boost
                if (HasBoostedTyres())
                {
                    if (_input > 0.1f && HasTyresBoostedToDirection("left"))
                    {
                        float boostForce = GetBoostPower("left");
                        if (boostForce > 0.1f || boostForce < -0.1f)
                        {
                            Body.AddForce(transform.right * boostForce * totalMass, ForceMode2D.Force);
                        }
                    }

                    if (_input < -0.1f && HasTyresBoostedToDirection("right"))
                    {
                        float boostForce = GetBoostPower("right");
                        if (boostForce > 0.1f || boostForce < -0.1f)
                        {
                            Body.AddForce(transform.right * -boostForce * totalMass, ForceMode2D.Force);
                        }
                    }
                }

                // Zones reported through TyreEnteredBooster push against the pressed direction, so
                // positive input in a left zone pushes toward the car's left. If any tyre entered
                // as an AI variant, the push is 106 per unit mass, otherwise 333.
                if (_leftBoostTyres.Count > 0.0f && _input > 0.1f)
                {
                    float gravity = (_AIleftBoostTyres.Count > 0) ? 106.0f : 333.0f;
                    Body.AddForce(transform.right * -gravity * totalMass, ForceMode2D.Force);
                    playBoosterSound();
                }

                if (_rightBoostTyres.Count > 0.0f && _input < -0.1f)
                {
                    float gravity = (_AIrightBoostTyres.Count > 0) ? 106.0f : 333.0f;
                    Body.AddForce(transform.right * gravity * totalMass, ForceMode2D.Force);
                    playBoosterSound();
                }

                // Set tyres velocity
                foreach (GameObject tyre in _tyres)
                {
                    tyre.GetComponent<TyreBehaviour>().SetVelocity(tyresVelocity);
                }

                // Apply a force to the body to simulate the tyre roll, the following justifies needing both a ground/air ratios and a full air time: In order
                // to avoid the car experimenting weird jumps, the full air speed must be smoothed so we can have a non-slippery drive as well as a natural
                // jump when the player needs to, since we want the car to slow the roll once it's high enough of the floor even if the player continues to
                // move it.
                // We can use GroundAirRatio that serves directly as the bodyforce magnitude, but that would imply that the smoothing of the jump torque would
                // be proportional to the default body torque in the ground, and make the jump speed get reduced compared to the car's full jump. We could reduce
                // the time it takes to reach this smooth full air speed to get a natural jump, however that would imply a few frames delay every time the car
                // touches the ground and goes back to its default
                float bodyRotationSpeed = rotationSpeed * 0.5f + GroundAirRatio * rotationSpeed * 0.5f;
                // Example with effective factors of 100 on the ground and 7000 in the air: ratio
                // 0.5 gives 3550. A water vehicle on water uses the water factor alone.
                float bodyForce = (_carIsOnWater && isWaterVehicle) ? (bodyTorqueFactorWater) : ((bodyTorqueFactorGround * (1 - GroundAirRatio)) +
                                                                         (bodyTorqueFactorAir * GroundAirRatio));

                bodyForce *= _substanceSlowdownFactor;
                // Torque opposes the tyre spin, so negative tyre speed adds positive torque. It is
                // added only while the body's angular velocity is still below the limit in that
                // direction, so it caps the spin rather than braking it.
                if (tyresVelocity < 0.0f && Body.angularVelocity < bodyRotationSpeed)
                {
                    Body.AddTorque(Body.mass * bodyForce);
                }
                else if (tyresVelocity > 0.0f && Body.angularVelocity > -bodyRotationSpeed)
                {
                    Body.AddTorque(Body.mass * -bodyForce);
                }

                // The following two ifs control the "smoothing" and the result is that while the car is on the floor we push it down. It generates a cool slide
                // as well as making sure it gets down after a jump
                float angle = Mathf.Deg2Rad * Body.rotation;
                Vector2 forward = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
                float velocity = Vector2.Dot(Body.velocity, forward);
                // The glue force acts only in the first half of the air transition, after the glue
                // timer is full, and while forward speed is below _maxGroundVelocity.
                if (_glueForceTimer >= fullGlueForceTime && _groundAirRatio > 0.0f && _groundAirRatio < 0.5f && velocity < _maxGroundVelocity)
                {
                    float angleOffset = -Mathf.PI / 2.0f + angle;
                    Vector2 dir = new Vector2(Mathf.Cos(angleOffset), Mathf.Sin(angleOffset));
                    Body.AddForce(dir * Body.mass * glueForce);
                }

                if (isWaterVehicle && _carIsOnWater)
                {
                    // Pushes along world x, opposite to the sign of the input, and fades as the
                    // car leaves the water. Input 1 at ratio 0 with the default waterSpeed of 55
                    // gives -110000.
                    Vector2 dir = Vector2.right * waterSpeed * 2000.0f * -_input * (1.0f - GroundAirRatio);
                    Body.AddForce(dir);
                }
            }
        }
    }

    /// <summary>
    /// True as soon as any registered tyre behaviour reports it. keepBalance is passed through
    /// unchanged.
    /// </summary>
    public bool BoosterControlsAI(string direction, bool keepBalance = true)
    {
        foreach (TyreBehaviour tb in _tyreBehaviours)
        {
            if (tb.BoosterControlsAI(direction, keepBalance) == true)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the largest power among the tyre behaviours, starting from 0. Negative powers never
    /// win, and with no behaviours the result is 0.
    /// </summary>
    float GetBoostPower(string direction)
    {
        float maxBoostPower = 0;
        foreach (TyreBehaviour tb in _tyreBehaviours)
        {
            float curBoostPower = tb.GetBoostPower(direction);
            if (curBoostPower > maxBoostPower)
            {
                maxBoostPower = curBoostPower;
            }
        }
        return maxBoostPower;
    }

    /// <summary>
    /// With no registered behaviours, this query and the next return false.
    /// </summary>
    bool HasBoostedTyres()
    {
        foreach (TyreBehaviour tb in _tyreBehaviours)
        {
            if (tb.IsBoosted())
            {
                return true;
            }
        }
        return false;
    }

    bool HasTyresBoostedToDirection(string direction)
    {
        foreach (TyreBehaviour tb in _tyreBehaviours)
        {
            if (tb.IsBoostedToDirection(direction))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Booster sound plays at most once per 0.5 s. After one plays, none plays again until a tyre
    /// enters a booster, because TyreEnteredBooster re-arms allowBoosterSound.
    /// </summary>
    float lastBoosterSound = 0.0f;
    void playBoosterSound()
    {
        if (Time.time > lastBoosterSound + 0.5f && allowBoosterSound == true)
        {
            lastBoosterSound = Time.time;
            allowBoosterSound = false;
            string[] soundKeys = new string[] { "SkidMotor1", "SkidMotor2", "SkidMotor3" };
            AudioManager.Instance.PlayRandomFXOneShot(soundKeys, 1.0f, UnityEngine.Random.Range(0.8f, 1.1f), 0.0f, false);
        }
    }

    /// <summary>
    /// Must run before the car can move, because Update and FixedUpdate return early until a
    /// controller exists. A Multiplayer object takes priority over the ai flag, but the flag still
    /// sets AIControlled and therefore the start delay.
    /// </summary>
    public void InitCar(int player, int helmetID, bool ai, Multiplayer multiplayer)
    {
        Multiplayer = multiplayer;

        SetPlayer(player, helmetID, player);
        AIControlled = ai;

        if (multiplayer != null)
        {
            _controller = new MultiplayerController(multiplayer);
        }
        else if (ai == true)
        {
            if(MatchSettings.Instance.gameMode == Utils.GameMode.Football)
            {
                // Football mode gets its own AI. Both AI kinds receive the scene's car list and
                // level type.
                _controller = new AIFootballController(gameObject, _sceneScript.cars, _sceneScript.Level.GetLevelType());
            }
            else
            {
                _controller = new AIController(gameObject, _sceneScript.cars, _sceneScript.Level.GetLevelType());
            }
        }
        else
        {
            _controller = new HumanController(_player);
        }
    }
    /// <summary>
    /// Player 1 gets the blue explosion and any other player the red one. It is parented to the
    /// body so it follows the wreck.
    /// </summary>
    public void Explode()
    {
        GameObject explosion;
        if (_player == 1)
            explosion = (GameObject)Instantiate(Resources.Load("Level Items/Car Explosions/CarExplosionBasic_blue"), Body.transform.position, Quaternion.identity);
        else
            explosion = (GameObject)Instantiate(Resources.Load("Level Items/Car Explosions/CarExplosionBasic_red"), Body.transform.position, Quaternion.identity);
        explosion.transform.parent = Body.transform;
    }

    /// <summary>
    /// Reaches direct children and their children only, so deeper objects keep their colour. Each
    /// call halves the colour again, so two calls leave a quarter.
    /// </summary>
    public void DarkenCar()
    {
        foreach (Transform part in transform)
        {
            foreach (Transform subpart in part)
            {
                DarkenSprite(subpart);
            }
            DarkenSprite(part);
        }
    }

    /// <summary>
    /// Alpha is left unchanged. For example, (1, 0.8, 0.4) becomes (0.5, 0.4, 0.2).
    /// </summary>
    void DarkenSprite(Transform child)
    {
        SpriteRenderer sr = child.GetComponent<SpriteRenderer>();
        if (child.GetComponent<SpriteRenderer>() == null)
        {
            return;
        }

        float darkenFactor = 0.5f;
        Color c = sr.color;
        c.r *= darkenFactor;
        c.g *= darkenFactor;
        c.b *= darkenFactor;
        sr.color = c;
    }

    /// <summary>
    /// Disables, rather than removes, every Joint2D on the top two hierarchy levels and kicks each
    /// rigidbody there upward, so the car falls apart.
    /// </summary>
    public void CutJoints()
    {
        foreach (Transform part in transform)
        {
            foreach (Transform subpart in part)
            {
                RemoveJointsFromPart(subpart);
                AddExplosiveForceToPart(subpart);
            }
            RemoveJointsFromPart(part);
            AddExplosiveForceToPart(part);
        }
    }

    void RemoveJointsFromPart(Transform part)
    {
        Joint2D[] joints = part.GetComponents<Joint2D>();
        if (joints.Length == 0)
        {
            return;
        }

        foreach (Joint2D joint in joints)
        {
            if (joint == null)
            {
                continue;
            }
            if (joint.gameObject == null)
            {
                continue;
            }

            joint.enabled = false;
        }
    }

    /// <summary>
    /// Upward force between 5000 and 10000 per unit mass, divided by the time scale. At a time
    /// scale of 0.5 the force doubles.
    /// </summary>
    void AddExplosiveForceToPart(Transform part)
    {
        Rigidbody2D rigidBody = part.GetComponent<Rigidbody2D>();
        if (rigidBody == null)
        {
            return;
        }

        float force = 5000f;
        rigidBody.AddForce(Vector2.up * rigidBody.mass * UnityEngine.Random.Range(force, force * 2) * (1f / Time.timeScale));
    }

    /// <summary>
    /// Reuses an existing SpriteRendererAlphaFade or adds one, and sets it to fade out.
    /// Grandchildren use 90% of both times, so they vanish slightly before their parent. A child
    /// without a SpriteRenderer is skipped, but its own children are still handled.
    /// </summary>
    public void FadeOut(float waitTime, float fadeTime)
    {
        foreach (Transform part in transform)
        {
            foreach (Transform subpart in part)
            {
                if (subpart.GetComponent<SpriteRenderer>() == null)
                {
                    continue;
                }

                SpriteRendererAlphaFade fader = subpart.GetComponent<SpriteRendererAlphaFade>();
                if (fader == null)
                {
                    fader = subpart.gameObject.AddComponent<SpriteRendererAlphaFade>();
                }
                fader.waitTime = waitTime * 0.9f;
                fader.fadeTime = fadeTime * 0.9f;
                fader.FadeMode = SpriteRendererAlphaFade.Mode.FadeOut;
            }

            if (part.GetComponent<SpriteRenderer>() == null)
            {
                continue;
            }

            SpriteRendererAlphaFade fader2 = part.GetComponent<SpriteRendererAlphaFade>();
            if (fader2 == null)
            {
                fader2 = part.gameObject.AddComponent<SpriteRendererAlphaFade>();
            }
            fader2.waitTime = waitTime;
            fader2.fadeTime = fadeTime;
            fader2.FadeMode = SpriteRendererAlphaFade.Mode.FadeOut;
        }
    }

    /// <summary>
    /// Gives the controller its Destroy call when the car object goes away. A car never given a
    /// controller skips it.
    /// </summary>
    void OnDestroy()
    {
        if (_controller != null)
        {
            _controller.Destroy();
        }
    }

    #region Audio
    /// <summary>
    /// No engine sound plays in the menu or in football, and _engineSound then stays null, which
    /// HandleEngineSound checks. Otherwise it reuses an existing AudioSource, routes it to the
    /// first mixer group matching CarEngine and starts the loop.
    /// </summary>
    void InitAudioSource()
    {
        if (GameManager.Instance.activeScene == Utils.Scenes.Menu || MatchSettings.Instance.gameMode == Utils.GameMode.Football)
        {
            return;
        }

        // Init sound player
        _engineSound = GetComponent<AudioSource>();
        if (_engineSound == null)
        {
            gameObject.AddComponent<AudioSource>();
            _engineSound = GetComponent<AudioSource>();
        }
        _engineSound.clip = AudioManager.Instance.GetAudioClip(engineSoundName);
        _engineSound.loop = true;
        _engineSound.playOnAwake = false;
        _engineSound.outputAudioMixerGroup = AudioManager.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
        _engineSound.Play();
    }

    /// <summary>
    /// Input beyond ±0.2 in either direction raises the pitch by pitchSpeed per second; otherwise
    /// the pitch falls. It is clamped to 1–2, so with the default 0.5 it takes 2 s of input to go
    /// from 1 to 2.
    /// </summary>
    void HandleEngineSound(float input)
    {
        // Change engine audio level
        if (GameManager.Instance.activeScene == Utils.Scenes.Menu || _engineSound == null || MatchSettings.Instance.gameMode == Utils.GameMode.Football)
        {
            return;
        }

        if (input > .2f)
        {
            _engineSound.pitch += pitchSpeed * Time.deltaTime;
        }
        else if (input < -.2f)
        {
            _engineSound.pitch += pitchSpeed * Time.deltaTime;
        }
        else
        {
            _engineSound.pitch -= pitchSpeed * Time.deltaTime;
        }

        if (_engineSound.pitch < 1)
        {
            _engineSound.pitch = 1;
        }else if(_engineSound.pitch > 2)
        {
            _engineSound.pitch = 2;
        }
    }
    #endregion

    #region Visual
    /// <summary>
    /// Passes the loaded prefab itself, not an instance, together with a material chosen by ground
    /// type to every tyre. Ground types other than sand, stone and snow get the stone dust.
    /// </summary>
    void InitTyreDust()
    {
        // Instantiate tyre dust prefab
        GameObject tyreDust = Resources.Load<GameObject>("Effects/TyreDust");
        ParticleSystem ps = tyreDust.GetComponent<ParticleSystem>();

        // Choose the material depending on the terrain type of the current level
        Material mat;
        switch (_sceneScript.Level.groundType)
        {
            case Utils.GroundType.Sand:
                mat = Resources.Load<Material>("Materials/DustSand");
                break;
            case Utils.GroundType.Stone:
                mat = Resources.Load<Material>("Materials/DustStone");
                break;
            case Utils.GroundType.Snow:
                mat = Resources.Load<Material>("Materials/DustSnow");
                break;
            default:
                mat = Resources.Load<Material>("Materials/DustStone");
                break;
        }

        // Assign the dust prefab and the material to each tyre
        for (int i = 0; i < _tyres.Count; i++)
        {
            _tyres[i].GetComponent<TyreBehaviour>().InitTyreDust(tyreDust, mat);
        }
    }
    #endregion


    /// <summary>
    /// Needs a direct child named Helmet. Player 2 gets the red prefab and other players the normal
    /// one. The substitute copies the original's scale and sorting, sits at its position under it,
    /// and the original sprite is hidden. Each call adds another substitute.
    /// </summary>
    public void SetPlayer(int player, int helmetID, int playerSprite)
    {
        _helmetId = helmetID;

        _player = player;

        Transform helmet = transform.Find("Helmet");
        HelmetContentInfoScriptable helmetInfo = ResourceManagerMono.Instance.GetHelmetContentInfo(helmetID);

        // Get the base helmet sprite
        SpriteRenderer helmetSrBase = helmet.GetComponent<SpriteRenderer>();

        // Create the new helmet sprite
        GameObject helmetSubstitute = player == 2 ? Instantiate(ResourceManagerMono.Instance.GetHelmetContentInfo(helmetID).RedPrefab) : Instantiate(ResourceManagerMono.Instance.GetHelmetContentInfo(helmetID).Prefab);
        SpriteRenderer helmetSrSubstitute = helmetSubstitute.GetComponent<SpriteRenderer>();

        helmetSubstitute.transform.localScale = helmet.transform.localScale;
        helmetSrSubstitute.sortingLayerName = helmetSrBase.sortingLayerName;
        helmetSrSubstitute.sortingOrder = helmetSrBase.sortingOrder;
        transform.GetComponentInChildren<HelmetBehavior>().helmetID = helmetID;

        // Make the substitute a child of the helmet replaced
        helmetSubstitute.transform.position = helmet.position;
        helmetSubstitute.transform.parent = helmet.transform;

        // Disable the helmet sprite.
        helmetSrBase.enabled = false;
    }

    /// <summary>
    /// Clears the joint's connected body and lets the joint's bodies collide, then drops the tyre
    /// from _tyres so it gets no more speed. A tyre without a joint is ignored. The lose-all-wheels
    /// achievement is set only for player 1, outside demo mode, when the last tyre goes.
    /// </summary>
    public void RemoveTyre(TyreBehaviour tyre)
    {
        if (tyre == null || tyre.wheelJoint == null) { return; }
        tyre.wheelJoint.connectedBody = null;
        tyre.wheelJoint.enableCollision = true;
        _tyres.Remove(tyre.gameObject);

        if (_tyres.Count == 0 && _player == 1 && !MatchSettings.Instance.demoMode)
        {
            GameManager.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.LoseAllWheels, 1);
        }
    }

    /// <summary>
    /// True until the ratio reaches exactly 1, so a car that has just left the ground still counts
    /// as grounded during the transition.
    /// </summary>
    public bool IsOnGround()
    {
        return _groundAirRatio < 1;
    }

    public int GetPlayer()
    {
        return _player;
    }

    public void TyreTouchedGround(GameObject tyre)
    {
        _onGroundTyres.Add(tyre);
    }

    public void TyreLeftGround(GameObject tyre)
    {
        _onGroundTyres.Remove(tyre);
    }

    /// <summary>
    /// One tyre in water slows the whole car. Only the last tyre leaving restores the default
    /// factor.
    /// </summary>
    public void TyreEnteredWater(GameObject tyre)
    {
        _inWaterTyres.Add(tyre);
        _substanceSlowdownFactor = _waterSlowdownFactor;
    }

    public void TyreExitedWater(GameObject tyre)
    {
        _inWaterTyres.Remove(tyre);

        if (_inWaterTyres.Count == 0)
        {
            _substanceSlowdownFactor = _defaultSlowdownFactor;
        }
    }

    /// <summary>
    /// Unrecognised dir strings add nothing but still re-arm the booster sound.
    /// </summary>
    public void TyreEnteredBooster(GameObject tyre, string dir = "")
    {
        if (dir == "right")
        {
            _rightBoostTyres.Add(tyre);
        }
        if (dir == "left")
        {
            _leftBoostTyres.Add(tyre);
        }

        if (dir == "AIright")
        {
            _rightBoostTyres.Add(tyre);
            _AIrightBoostTyres.Add(tyre);
        }
        if (dir == "AIleft")
        {
            _leftBoostTyres.Add(tyre);
            _AIleftBoostTyres.Add(tyre);
        }
        allowBoosterSound = true;
    }

    /// <summary>
    /// Needs the same dir string as the matching entry call, or the tyre stays in the sets.
    /// </summary>
    public void TyreExitedBooster(GameObject tyre, string dir = "")
    {
        if (dir == "right")
        {
            _rightBoostTyres.Remove(tyre);
        }
        if (dir == "left")
        {
            _leftBoostTyres.Remove(tyre);
        }

        if (dir == "AIright")
        {
            _rightBoostTyres.Remove(tyre);
            _AIrightBoostTyres.Remove(tyre);
        }
        if (dir == "AIleft")
        {
            _leftBoostTyres.Remove(tyre);
            _AIleftBoostTyres.Remove(tyre);
        }
    }

    public void AddTyreBehaviour(TyreBehaviour tyre)
    {
        _tyreBehaviours.Add(tyre);
    }

    /// <summary>
    /// These report whether any tyre is in a zone entered through the AI variants.
    /// </summary>
    public bool isInAILeftArea()
    {
        return (_AIleftBoostTyres.Count > 0) ? true : false;
    }
    public bool isInAIRightArea()
    {
        return (_AIrightBoostTyres.Count > 0) ? true : false;
    }

    public int GetHelmetId() 
    {
        return _helmetId;
    }
}
