/*
 * Fires pooled bullets from a car-mounted turret until its car dies. Awake disables the component
 * on pure network clients, so only a server or a local game shoots. Start builds the bullet and
 * impact smoke pools, chooses blue or red variants by the sign of the turret's x scale, and starts
 * the firing coroutine. Each shot kicks the car back, sets the bullet's owner and velocity, spawns
 * it over the network when serving, and raises OnTurretShoot.
 */
using UnityEngine;
using System.Collections;
using Utils;

public class KrampusTurretBehaviour : MonoBehaviour
{
    [SerializeField]
    private AmmoID _ammoToUse;
    [SerializeField]
    private ParticleEffectID _particleEffect;

    public delegate void DoOnTurretShoot();

    public float initialDelay = 1f;
    public float timeBetweenShots = 0.5f;
    public float randomDelay = 0.5f;
    public GameObject blueBulletPrefab;
    public GameObject blueBulletImpactSmokePrefab;
    public GameObject bulletSmokePrefab;

    public ParticleSystem turretSmoke;
    public float bulletVelocity;
    public float soundVolume = 0.5f;
    public string cannonSoundName;
    public float recoilForce;
    public bool randomizeFireDir;
    public Transform[] randomFireDirections;
    /// <summary>
    /// Starts with an empty handler, so raising it works when no one has subscribed.
    /// </summary>
    public event DoOnTurretShoot OnTurretShoot = () => { return; };
    private DynamicGameObjectPool	_bulletPool;
    private DynamicGameObjectPool	_bulletSmokePool;
    public DynamicGameObjectPool	_bulletImpactSmokePool;
    private Transform			    _transform = null;
    private CarBehavior _carBehavior = null;
    private Rigidbody2D	_parentRigidBody2D = null;
    public GameObject[] bulletsIgnoreCollisions;

    // Use this for initialization
    void Awake()
    {
        if (UnityEngine.Networking.NetworkClient.active && !UnityEngine.Networking.NetworkServer.active)
        {
            this.enabled = false;
            return;
        }
        _transform = GetComponent<Transform>();
        _carBehavior = gameObject.GetComponentInParent<CarBehavior>();
        _parentRigidBody2D = GetComponentInParent<Rigidbody2D>();
    }
    void Start()
    {
        var ammoInfo = ResourceManagerMono.Instance.GetAmmoInfo(_ammoToUse);
        var carTransform = GetComponentInParent<CarBehavior>().gameObject.transform;
        // A positive x scale picks the blue prefabs, and zero or negative picks red. Bullets come
        // from the ammo info either way, while the red impact smoke is loaded by replacing Blue
        // with Red in the blue prefab's name.
        if (_transform.localScale.x > 0)
        {
            _bulletPool = new DynamicGameObjectPool(ammoInfo.BluePrefab, 10, 1, _transform);
            _bulletImpactSmokePool = new DynamicGameObjectPool(blueBulletImpactSmokePrefab, 10, 1, carTransform);
        }
        else
        {
            var redBulletPrefabName = blueBulletPrefab.name.Replace("Blue", "Red");
            var redBulletPrefab = Resources.Load<GameObject>("Car Prefab Parts/" + redBulletPrefabName);
            _bulletPool = new DynamicGameObjectPool(ammoInfo.RedPrefab, 10, 1, _transform);

            var redBulletImpactSmokePrefabName = blueBulletImpactSmokePrefab.name.Replace("Blue", "Red");
            var redBulletImpactSmokePrefab = Resources.Load<GameObject>("Car Prefab Parts/" + redBulletImpactSmokePrefabName);
            _bulletImpactSmokePool = new DynamicGameObjectPool(redBulletImpactSmokePrefab, 10, 1, carTransform);
        }
        StartCoroutine(FireBullet());
    }

    IEnumerator FireBullet()
    {
        // The first shot waits initialDelay plus up to one random extra second, so turrets started
        // together fall out of step.
        yield return new WaitForSeconds(initialDelay + Random.Range(0f, 1f));

        // The loop ends once the car's alive flag is false, which HelmetBehavior.KillPlayer sets.
        while (_carBehavior.alive)
        {
            // Recoil is an impulse on the parent body opposite the firing direction, with the x
            // scale sign flipping it for mirrored turrets.
            _parentRigidBody2D.AddForce(-(_transform.localScale.x * _transform.right) * recoilForce, ForceMode2D.Impulse);
            if (turretSmoke != null)
            {
                turretSmoke.Play();
            }

            var newBullet = _bulletPool.AcquireObject();
            var newBulletBehaviour = newBullet.GetComponent<BulletBehaviour>();
            newBullet.GetComponent<BulletBehaviour>().owner = _carBehavior;

            Vector3 bulletVel;
            if (randomizeFireDir)
            {
                // The bullet starts at a random marker and flies along that marker's right axis,
                // signed by its x scale, plus the car's velocity; e.g. speed 10 while the car
                // moves right at 3 gives 13 along x. The fixed direction below adds no car
                // velocity.
                var randomDir = randomFireDirections[Random.Range(0, randomFireDirections.Length)];
                newBullet.transform.position = randomDir.position;
                bulletVel = randomDir.localScale.x * randomDir.right * bulletVelocity
                    + new Vector3(_parentRigidBody2D.velocity.x, _parentRigidBody2D.velocity.y, 0);
                newBulletBehaviour.SetBulletVelocity(bulletVel);
            }
            else
            {
                newBullet.transform.position = _transform.position;
                bulletVel = _transform.localScale.x * _transform.right * bulletVelocity;
                newBulletBehaviour.SetBulletVelocity(bulletVel);
            }

            //Multiplayer: Replicate on all players when the bullet is shot
            if (UnityEngine.Networking.NetworkServer.active)
            {
                // Spawn data is filled in before NetworkServer.Spawn, storing the position, the
                // rotation quaternion's z component and the velocity.
                newBulletBehaviour.NetworkoriginalPosition = newBullet.transform.position;
                newBulletBehaviour.NetworkoriginalRotation = newBullet.transform.rotation.z;
                newBulletBehaviour.NetworkoriginalVelocity = bulletVel;

                UnityEngine.Networking.ClientScene.RegisterPrefab(newBullet, UnityEngine.Networking.NetworkHash128.Parse(_transform.localScale.x > 0 ? "BlueBullet" : "RedBullet"));
                UnityEngine.Networking.NetworkServer.Spawn(newBullet);
            }

            if (OnTurretShoot != null)
            {
                OnTurretShoot();
            }
            // The gap between shots is timeBetweenShots plus up to randomDelay, e.g. 0.5 to 1
            // second with the defaults.
            yield return new WaitForSeconds(timeBetweenShots + Random.Range(0f, randomDelay));
        }
    }
}
