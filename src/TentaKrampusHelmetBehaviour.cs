/*
 * Runs the boss vehicle's head piece, which takes three hits before the vehicle blows up. Start
 * clears the shield and the minion flags, and for the boss it starts the landing and, in mission
 * version 10, a small hop every 8 seconds. KillPlayer counts hits down from 3. Each of the first
 * two hits raises the energy shield, which makes the head immune, and runs PhaseOne: minions
 * spawn, the vehicle rocket-jumps and its tyres stop, then the shield drops after 11 seconds. The
 * third hit runs Explode, which ends with one KillBoss condition reported to the mission.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TentaKrampusHelmetBehaviour : HelmetBehavior
{
    private ParticleSystem _particleSystem;
    public GameObject blueStars, explosionSparks;
    public GameObject energyShield;
    public GameObject explosionPrefab;
    public GameObject smokeTrail;
    public GameObject blastWave;
    public GameObject damageSmoke1, damageSmoke2;

    /// <summary>
    /// Hits left; 3 → 2 and 2 → 1 start PhaseOne with the first or second smoke effect, and 1 → 0
    /// starts Explode.
    /// </summary>
    private int _hp = 3;
    private float _originalMinionSpawnTime = 5f;
    private float _minionSpawntimer = 5f;
    private int _maxNumberOfExplosions = 12;
    /// <summary>
    /// True while the shield is up and from the final hit onward, so KillPlayer ignores further
    /// hits in those windows.
    /// </summary>
    private bool _immune;
    private bool _exploding;
    private float _explosionRadius;
    private float _explosionAngle;
    private int _explosionCount;
    private float _explosionTimer;
    public Transform carBody;
    private GameObject _carGameObject;
    public Transform carTop;
    public KrampusTurretBehaviour[] guns;
    public ParticleSystem[] thrusters;
    public bool isBossKrampus = true;
    private GameManager gman;
    /// <summary>
    /// Set only by Jump, so a second Jump or a SmallJump started during a 3.5 s jump exits at once.
    /// </summary>
    private bool _isJumping;
    protected override void Start()
    {
        base.Start();
        // The player-1 vehicle is not the boss: its hits go straight to the base kill logic, and
        // its tyres spin 1.6 times faster.
        if (_car.GetPlayer() == 1)
        {
            isBossKrampus = false;
            _car.tyreAngularVelocity *= 1.6f;
        }    
        _carGameObject = transform.parent.gameObject;
        gman = SingletonBase<GameManager>.Instance;
        // The shield starts with no collider and fully transparent; EnableEnergyShield and
        // DisableEnergyShield later switch these same two properties together.
        energyShield.GetComponent<Collider2D>().enabled = false;
        Color a = energyShield.GetComponent<SpriteRenderer>().color;
        energyShield.GetComponent<SpriteRenderer>().color = new Color(a.r, a.g, a.b, 0);
        // Minion spawning stays off until the first hit, when SpawningMinions turns these same two
        // flags on.
        if (SingletonBase<MissionManager>.Instance.Mission != null)
        {
            SingletonBase<MissionManager>.Instance.Mission.UseAlternativeCarPool = false;
            SingletonBase<MissionManager>.Instance.Mission.UseCustomSpawnInterval = false;
        }
        foreach (ParticleSystem p in thrusters)
        {
            ParticleSystem.EmissionModule emi = p.emission;
            emi.enabled = false;
        }
        if (isBossKrampus)
        {
            StartCoroutine(Landing());
            
            // In mission version 10 the boss tries a short hop every 8 s, first at 12 s; SmallJump
            // itself skips the hop when conditions are wrong.
            if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.MissionVersion == 10)
            {
                InvokeRepeating("DoSmallJump", 12f, 8f);
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        BulletBehaviour bulletBehaviour = collision.gameObject.GetComponent<BulletBehaviour>();
        if (bulletBehaviour != null)
        {
            // Bullets fired by a vehicle of the same player number never reach the base collision
            // handling.
            if (bulletBehaviour.owner.GetPlayer() == _car.GetPlayer())
            {
                return;
            }
        }
        // Explode sets this flag on the player-1 helmet, so that vehicle takes no collision hits
        // while the boss dies.
        if (_immuneHelmet)
        {
            return;
        }
        base.OnCollisionEnter2D(collision);
    }
    public override void KillPlayer()
    {
        // Non-boss helmets use the base kill behaviour; the hit-point logic below applies to the
        // boss.
        if (!isBossKrampus && !_immuneHelmet)
        {
            base.KillPlayer();
            return;
        }
        if (_immune)
        {
            return;
        }
        // Only the final hit starts Explode; the first two raise the shield and play a hit sound.
        _hp--;
        Instantiate(blueStars, transform.position, Quaternion.identity);
        if (_hp <= 0)
        {
            _immune = true;
            StartCoroutine(Explode());
        }
        else
        {
            EnableEnergyShield();
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[]
            {
                "robotboss_EyeHit1",
                "robotboss_EyeHit2"
            }, 1f, 1f, 0f, false);
        }
        // These checks run after the decrement, so _hp 2 is the first hit and _hp 1 the second.
        if (_hp == 2)
        {
            StartCoroutine(PhaseOne());
            damageSmoke1.SetActive(true);
        }
        if (_hp == 1)
        {
            StartCoroutine(PhaseOne());
            damageSmoke2.SetActive(true);
        }
    }
    /// <summary>
    /// Timeline after a hit: minions on at 0 s, jump and tyres stopped at 1 s, minions off at 5 s,
    /// tyres restored at 9 s, shield down at 11 s.
    /// </summary>
    IEnumerator PhaseOne()
    {
        SpawningMinions(true);
        yield return new WaitForSeconds(1f);
        StartCoroutine(Jump());
        // The current tyre speed is saved so it can be restored eight seconds later.
        float tempTyreVelocity = _car.tyreAngularVelocity;
        _car.tyreAngularVelocity = 0f;
        yield return new WaitForSeconds(4f);
        SpawningMinions(false);
        yield return new WaitForSeconds(4f);
        _car.tyreAngularVelocity = tempTyreVelocity;
        yield return new WaitForSeconds(2f);
        // Dropping the shield also clears _immune, so the next hit counts again.
        DisableEnergyShield();
    }

    private void DoSmallJump()
    {
        StartCoroutine(SmallJump());
    }

    /// <summary>
    /// The hop is skipped during a full jump, while airborne, or once the boss is at zero hit
    /// points.
    /// </summary>
    IEnumerator SmallJump()
    {
        if (_isJumping)
        {
            yield break;
        }
        if (!_car.IsOnGround())
        {
            yield break;
        }
        if (_hp == 0)
        {
            yield break;
        }
        // Air torque is zeroed for the 0.8 s hop so the body doesn't spin in the air, then
        // restored.
        float temporaryTorqueFactor = _car.bodyTorqueFactorAir;
        _car.bodyTorqueFactorAir = 0f;
        foreach (ParticleSystem p in thrusters)
        {
            ParticleSystem.EmissionModule emi = p.emission;
            emi.enabled = true;
        }
        Coroutine thrust = StartCoroutine(RocketThrust());
        yield return new WaitForSeconds(0.8f);
        if (_hp <= 0)
        {
            StopCoroutine(thrust);
            yield break;
        }
        foreach (ParticleSystem p in thrusters)
        {
            ParticleSystem.EmissionModule emi = p.emission;
            emi.enabled = false;
        }
        StopCoroutine(thrust);
        _car.bodyTorqueFactorAir = temporaryTorqueFactor;
    }

    /// <summary>
    /// Thrust runs for 3.5 s, and RocketThrust caps the height while it runs.
    /// </summary>
    IEnumerator Jump()
    {
        if (_isJumping)
        {
            yield break;
        }
        Coroutine thrust = StartCoroutine(RocketThrust());
        _isJumping = true;
        foreach (ParticleSystem p in thrusters)
        {
            ParticleSystem.EmissionModule emi = p.emission;
            emi.enabled = true;
        }
        yield return new WaitForSeconds(3.5f);
        StopCoroutine(thrust);
        _isJumping = false;
        foreach (ParticleSystem p in thrusters)
        {
            ParticleSystem.EmissionModule emi = p.emission;
            emi.enabled = false;
        }
    }

    /// <summary>
    /// Turns on the mission's alternative car pool and custom spawn interval together, which makes
    /// minions spawn, or turns both off.
    /// </summary>
    private void SpawningMinions(bool toggle)
    {
        if (SingletonBase<MissionManager>.Instance.Mission != null)
        {
            SingletonBase<MissionManager>.Instance.Mission.UseAlternativeCarPool = toggle;
            SingletonBase<MissionManager>.Instance.Mission.UseCustomSpawnInterval = toggle;
        }
    }
    private void EnableEnergyShield()
    {
        energyShield.GetComponent<Collider2D>().enabled = true;
        Color _color = energyShield.GetComponent<SpriteRenderer>().color;
        energyShield.GetComponent<SpriteRenderer>().color = new Color(_color.r, _color.g, _color.b, 1);
        // _immune makes KillPlayer ignore hits until DisableEnergyShield runs at the end of
        // PhaseOne.
        _immune = true;
        _minionSpawntimer = _originalMinionSpawnTime;
    }
    private void DisableEnergyShield()
    {
        energyShield.GetComponent<Collider2D>().enabled = false;
        Color _color = energyShield.GetComponent<SpriteRenderer>().color;
        energyShield.GetComponent<SpriteRenderer>().color = new Color(_color.r, _color.g, _color.b, 0);
        _immune = false;
    }
    /// <summary>
    /// Air torque is zeroed during the descent and restored once it finishes.
    /// </summary>
    private IEnumerator Landing()//moves the robot down to the ground before beginning the fight
    {
        float temporaryTorqueFactor = _car.bodyTorqueFactorAir;
        _car.bodyTorqueFactorAir = 0f;
        Rigidbody2D rigidbody2D = this.carTop.GetComponent<Rigidbody2D>();
        foreach (ParticleSystem p in thrusters)
        {
            ParticleSystem.EmissionModule emi = p.emission;
            emi.enabled = true;
        }
        // An upward push scaled by mass brakes the fall each frame until the top part reaches y
        // 59.
        while (this.carTop.position.y > 59)
        {
            rigidbody2D.AddForce(new Vector2(0f, rigidbody2D.mass * 30000f * Time.deltaTime));
            yield return null;
        }
        foreach (ParticleSystem p in thrusters)
        {
            ParticleSystem.EmissionModule emi = p.emission;
            emi.enabled = false;
        }
        _car.bodyTorqueFactorAir = temporaryTorqueFactor;
    }
    /// <summary>
    /// Runs until the caller stops it or the top part is destroyed.
    /// </summary>
    IEnumerator RocketThrust()
    {
        while (this.carTop != null)
        {
            Rigidbody2D rigidbody2D = this.carTop.GetComponent<Rigidbody2D>();
            // Below y 230 it pushes up while the upward speed is under 120; at or above 230 it
            // zeroes the vertical velocity, which holds the vehicle at that height.
            if(rigidbody2D.position.y < 230)
            {
                if(rigidbody2D.velocity.y < 120)
                {
                    rigidbody2D.AddForce(new Vector2(0f, rigidbody2D.mass * 90000f * Time.deltaTime));
                }
            }
            else
            {
                Vector2 v = rigidbody2D.velocity;
                v.y = 0;
                rigidbody2D.velocity = v;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Loops forever; Explode stops it after the 20 explosions.
    /// </summary>
    IEnumerator DeathSpin() //spins the robot on its own center to emulate a death spin
    {
        Rigidbody2D rigidbody2D = this.carTop.GetComponent<Rigidbody2D>();
        Rigidbody2D bodyrigidbody = this.carBody.GetComponent<Rigidbody2D>();
        // The spin direction depends on which side of x = 0 the top part is: positive x gives
        // positive torque, otherwise negative.
        float dir = -1f;
        if (carTop.position.x > 0)
        {
            dir = 1f;
        }
        while (true)
        {
            Vector2 force = carTop.transform.up * Time.deltaTime * rigidbody2D.mass * 90000f;
            rigidbody2D.AddForce(force);      
            bodyrigidbody.AddTorque(rigidbody2D.mass * 680000f * Time.deltaTime * dir);
            rigidbody2D.AddTorque(rigidbody2D.mass * 680000f * Time.deltaTime * dir);
            yield return null;
        }
    }

    /// <summary>
    /// Sequence: the opponent is made immune, the vehicle stops driving and spins, 20 small blasts
    /// go off over about 3 s, then the parts are thrown apart, and 5 s later the kill is reported.
    /// </summary>
    private IEnumerator Explode()
    {
        BaseScene baseScene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        // Only the first car with player number 1 is changed.
        foreach (var car in baseScene.cars)
        {
            if (car.GetPlayer() == 1)
            {
                car.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
                if (car.Helmet.GetComponent<TentaKrampusHelmetBehaviour>() != null)
                {
                    car.Helmet.GetComponent<TentaKrampusHelmetBehaviour>()._immuneHelmet = true;
                }
                break;
            }
        }
        // Zeroing tyre speed and both torque factors stops all driving and steering input during
        // the death.
        _car.tyreAngularVelocity = 0;
        _car.bodyTorqueFactorAir = 0;
        _car.bodyTorqueFactorGround = 0;
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("robotboss_RoBossShutDown", 1f, 1f, 0f, false);
        Coroutine spin = StartCoroutine(DeathSpin());
        foreach (ParticleSystem p in thrusters)
        {
            ParticleSystem.EmissionModule emi = p.emission;
            emi.enabled = true;
        }
        // Spawns 20 explosions, 0.15 s apart.
        int i = 20;
        while (i > 0)
        {
            this._maxNumberOfExplosions--;
            Vector3 vector = new Vector3(0f, 0f);
            // Offsets fall in x −20..+20 and y −10..+20 around the car body.
            vector.x = carBody.position.x + -20f + UnityEngine.Random.Range(0f, 40f);
            vector.y = carBody.position.y + -10f + UnityEngine.Random.Range(0f, 30f);
            GameObject gameObject = UnityEngine.Object.Instantiate(this.explosionPrefab, vector, Quaternion.identity);
            // Parenting to the car's parent keeps the explosions in the same hierarchy as the
            // vehicle.
            gameObject.transform.parent = carBody.parent;
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion3", 1f, UnityEngine.Random.Range(0.7f, 1f), 0f, false);
            yield return new WaitForSeconds(0.15f);
            i--;
        }
        damageSmoke1.SetActive(false);
        damageSmoke2.SetActive(false);
        StopCoroutine(spin);
        foreach (ParticleSystem p in thrusters)
        {
            ParticleSystem.EmissionModule emi = p.emission;
            emi.enabled = false;
        }
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("Explo_Medium_Vehicle4", 2f, UnityEngine.Random.Range(0.7f, 1f), 0f, false);
        // The blast centre is 15 units above the car body; the parts below are pushed away from
        // this point.
        Vector3 vector2 = carBody.position + new Vector3(0f,15f,0f);
        Instantiate(explosionSparks, vector2, Quaternion.identity);
        GameObject blast = Instantiate(blastWave, vector2, Quaternion.identity);
        foreach (Transform transform in _carGameObject.transform)
        {
            GameObject gameObject = transform.gameObject;
            // Joints are disabled on every child except the one named "Helmet", so the other parts
            // come loose.
            if (gameObject.GetComponent<HingeJoint2D>() && gameObject.name != "Helmet")
            {
                gameObject.GetComponent<HingeJoint2D>().enabled = false;
            }
            if (gameObject.GetComponent<SpringJoint2D>())
            {
                gameObject.GetComponent<SpringJoint2D>().enabled = false;
            }
            Rigidbody2D component = gameObject.GetComponent<Rigidbody2D>();
            if (component != null)
            {
                Vector2 vector3 = vector2 - gameObject.transform.position;
                vector3 = vector3.normalized;
                // The impulse is scaled by mass, so every part gets the same speed change of 220
                // directly away from the blast centre.
                component.AddForce(-vector3 * component.mass * 220f, ForceMode2D.Impulse);
            }
        }
        // Launches 6 smoke trails from within ±20 in x, each with a random sideways impulse and an
        // upward impulse.
        int q = 6;
        while (q > 0)
        {
            q--;
            Vector3 pos = carBody.position;
            pos.x += UnityEngine.Random.Range(-20f, 20f);
            GameObject trail = Instantiate(smokeTrail, pos, Quaternion.identity);
            trail.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-15000f, 15000f), Random.Range(0, 40000)), ForceMode2D.Impulse);
        }

        // The 5 s pause lets the debris fly before the mission counts the boss as killed.
        yield return new WaitForSeconds(5f);
        SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(Utils.EndConditionType.KillBoss, 1);
    }
}
