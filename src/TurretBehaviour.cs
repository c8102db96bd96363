/*
 * Fires the turret's pooled bullets in a timed loop while its car is alive, on a server or offline
 * only, since Awake disables the component on a pure client. Start picks the blue or red bullet
 * and impact-smoke prefabs from the sign of the turret's x scale, then starts the loop. Each shot
 * pushes the parent body back, plays smoke and sound, sets up a pooled bullet, spawns it on the
 * network when this is a server, and raises OnTurretShoot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class TurretBehaviour : MonoBehaviour
{
    [SerializeField]
    private AmmoID _ammoToUse;

    public GameObject blueBulletPrefab;
    public GameObject blueBulletImpactSmokePrefab;
    public ParticleSystem turretSmoke;
    public ParticleSystem secondaryTurretSmoke;
    public GameObject bulletSmokePrefab;
    public float bulletVelocity;
    public string cannonSoundName;
    public float recoilForce;

    public bool randomizeFireDir;
    public Transform[] randomFireDirections;

    private Utils.DynamicGameObjectPool _bulletPool;
    private Utils.DynamicGameObjectPool _bulletSmokePool;
    public Utils.DynamicGameObjectPool _bulletImpactSmokePool;
    private Transform _transform;
    private CarBehavior _carBehavior;
    private Rigidbody2D _parentRigidBody2D;
    public GameObject[] bulletsIgnoreCollisions;
    [SerializeField]
    private ParticleEffectID _impactSmoke = ParticleEffectID.FireworkImpactSmoke;

    public delegate void DoOnTurretShoot();
    public event DoOnTurretShoot OnTurretShoot = delegate { };

    public float initialDelay = 1.0f;
    public float timeBetweenShots = 0.5f;

    void Awake()
    {
        // On a client that is not also a server, the component switches itself off, so no pools,
        // loop or shots exist there.
        if (NetworkClient.active && !NetworkServer.active)
        {
            enabled = false;
            return;
        }
        _transform = GetComponent<Transform>();
        _carBehavior = gameObject.GetComponentInParent<CarBehavior>();
        _parentRigidBody2D = GetComponentInParent<Rigidbody2D>();
    }

    void Start()
    {
        AmmoContentInfoScriptable ammoInfo = SingletonBase<ResourceManagerMono>.Instance.GetAmmoInfo(_ammoToUse);
        ParticleEffectContentInfoScriptable particleInfo = SingletonBase<ResourceManagerMono>.Instance.GetParticleEffectInfo(_impactSmoke);
        Transform transform = GetComponentInParent<CarBehavior>().gameObject.transform;
        // A positive x scale selects the blue prefabs and a negative one the red; the bullet pool
        // is parented to the turret and the impact-smoke pool to the car.
        if (_transform.localScale.x > 0.0f)
        {
            _bulletPool = new Utils.DynamicGameObjectPool(ammoInfo.BluePrefab, 10, 1, _transform);
            if (particleInfo != null)
            {
                _bulletImpactSmokePool = new Utils.DynamicGameObjectPool(particleInfo.BluePrefab, 5, 1, transform);
            }
        }
        else
        {
            _bulletPool = new Utils.DynamicGameObjectPool(ammoInfo.RedPrefab, 5, 1, _transform);
            if (particleInfo != null)
            {
                _bulletImpactSmokePool = new Utils.DynamicGameObjectPool(particleInfo.RedPrefab, 5, 1, transform);
            }
        }
        StartCoroutine(FireBullet());
    }

    /// <summary>
    /// With initialDelay 1 and timeBetweenShots 0.5, the first shot comes 1–2 s after Start and
    /// later shots 0.5–1.5 s apart.
    /// </summary>
    IEnumerator FireBullet()
    {
        yield return new WaitForSeconds(initialDelay + Random.Range(0.0f, 1.0f));
        while (_carBehavior.alive)
        {
            // The recoil impulse points opposite the fire direction; with x scale −1 the turret
            // fires along −right and is pushed along +right.
            _parentRigidBody2D.AddForce(-(_transform.localScale.x * _transform.right) * recoilForce, ForceMode2D.Impulse);
            if (turretSmoke != null)
            {
                turretSmoke.Play();
            }
            if (secondaryTurretSmoke != null)
            {
                secondaryTurretSmoke.Play();
            }

            GameObject bulletObject = _bulletPool.AcquireObject();
            BulletBehaviour bullet = bulletObject.GetComponent<BulletBehaviour>();
            // The owner is set so the bullet's target can tell which car fired it.
            bulletObject.GetComponent<BulletBehaviour>().owner = _carBehavior;
            Vector3 bulletVel;
            if (randomizeFireDir)
            {
                // In this mode a random muzzle is chosen, and the bullet also takes on the parent
                // body's velocity; the straight mode below does not.
                Transform tracerTransform = randomFireDirections[Random.Range(0, randomFireDirections.Length)];
                bulletObject.transform.position = tracerTransform.position;
                bulletVel = (tracerTransform.localScale.x * tracerTransform.right) * bulletVelocity + new Vector3(_parentRigidBody2D.velocity.x, _parentRigidBody2D.velocity.y, 0);
                bullet.SetBulletVelocity(bulletVel);
            }
            else
            {
                bulletObject.transform.position = _transform.position;
                bulletVel = (_transform.localScale.x * _transform.right) * bulletVelocity;
                bullet.SetBulletVelocity(bulletVel);
            }
            if (!SingletonBase<MatchSettings>.Instance.demoMode)
            {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot(cannonSoundName);
            }
            if (NetworkServer.active)
            {
                // The start position, rotation and velocity are stored on the bullet before the
                // spawn so they reach clients with it.
                bullet.NetworkoriginalPosition = bulletObject.transform.position;
                bullet.NetworkoriginalRotation = bulletObject.transform.rotation.z;
                bullet.NetworkoriginalVelocity = bulletVel;
                // The pooled object is registered under its colour's asset hash before
                // NetworkServer.Spawn.
                ClientScene.RegisterPrefab(bulletObject, NetworkHash128.Parse(_transform.localScale.x > 0.0f ? "BlueBullet" : "RedBullet"));
                NetworkServer.Spawn(bulletObject);
            }

            if (OnTurretShoot != null)
            {
                OnTurretShoot();
            }
            yield return new WaitForSeconds(timeBetweenShots + Random.Range(0.0f, 1.0f));
        }
    }
}
