/*
 * Runs a turret that fires pooled bullets in the direction it faces. Start caches components and
 * builds a bullet pool sized from the fire rate, giving each bullet its own impact smoke and
 * collision ignores. It then spawns muzzle smoke and starts the firing coroutine. Whenever
 * isActive is set, the coroutine fires with recoil, muzzle smoke, bullet velocity and sound;
 * ToggleActive pauses or resumes it. Facing comes from the sign of localScale.x, which also picks
 * the ammo color when set to Automatic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class BossTurret : MonoBehaviour
{
    private enum AmmoColor { Automatic, Blue, Red };
    [SerializeField] private AmmoID _ammoToUse = default;
    [SerializeField] private AmmoColor _ammoColor = default;
    [SerializeField] private Transform turretSmokeSpawnPoint = null;
    [SerializeField] private GameObject turretSmokePrefab = null;
    private Transform _transform;
    private GameObject _smoke;
    private DynamicGameObjectPool _bulletPool = null;
    /// <summary>
    /// Holds the smoke root and its direct children, all of which play on every shot.
    /// </summary>
    private List<ParticleSystem> muzzleSmokes = new List<ParticleSystem>();
    private bool isActive = false;

    [SerializeField] private float firingSpeedRandomAmount = 0f;
    [Header("Bullets do not collide with these objects")]
    [SerializeField] Collider2D[] bulletsIgnoreCollisions = null;
    [SerializeField] private ParticleEffectID _impactSmoke = ParticleEffectID.FireworkImpactSmoke;

    [SerializeField] private float initialDelay = 2f;
    [SerializeField] private float recoilForce = 200f;
    [SerializeField] private float bulletVelocity = 200f;
    [SerializeField] private string cannonSoundName = string.Empty;
    /// <summary>
    /// Seconds between shots, not shots per second.
    /// </summary>
    [SerializeField] private float firingSpeed = 2f;

    private Rigidbody2D _rigidBody;
    private Collider2D _collider;

    [SerializeField] private bool turretStartsActive = true;

    public BossTurret()
    {

    }

    private void Start()
    {
        // _transform must be set before CreateBulletPool, because the automatic color check reads
        // its scale.
        _transform = transform;
        _rigidBody = GetComponent<Rigidbody2D>();
        _collider = GetComponent<Collider2D>();
        isActive = turretStartsActive;

        CreateBulletPool();
        CreateTurretSmoke();

        StartCoroutine(FireBullet());
    }

    private void CreateTurretSmoke()
    {
        if(turretSmokePrefab != null && turretSmokeSpawnPoint != null)
        {
            _smoke = Instantiate(turretSmokePrefab, turretSmokeSpawnPoint.position, Quaternion.identity);
            _smoke.transform.parent = turretSmokeSpawnPoint;
            muzzleSmokes.Add(_smoke.GetComponent<ParticleSystem>());
            // Only direct children are collected, not deeper descendants.
            foreach (var item in _smoke.transform)
            {
                muzzleSmokes.Add(((Transform)item).GetComponent<ParticleSystem>());
            }
        }
    }

    public void ToggleActive(bool value)
    {
        isActive = value;
    }

    private void CreateBulletPool()
    {
        bool useBlue = CheckIfBlue();

        var sourcePool = ResourceManagerMono.Instance.GetAmmoInfo(_ammoToUse);

        var impactSmokePool = ResourceManagerMono.Instance.GetParticleEffectInfo(_impactSmoke);

        _bulletPool = new DynamicGameObjectPool
        (
            useBlue ? sourcePool.BluePrefab : sourcePool.RedPrefab,
            CalculatePoolSize(),
            1,
            _transform
        );

        // Each pooled bullet gets its own inactive impact smoke of the same color, parented under
        // the turret.
        foreach(var bullet in _bulletPool.GetPool())
        {
            SetCollisionIgnores(bullet.GetComponent<Collider2D>());

            var smoke = Instantiate(useBlue ? impactSmokePool.BluePrefab : impactSmokePool.RedPrefab, _transform);
            smoke.SetActive(false);

            bullet.GetComponent<BulletBehaviour>().AssignImpactSmokeReference(smoke.GetComponent<ImpactSmokeBehaviour>());
        }
    }

    private void SetCollisionIgnores(Collider2D bulletCollider)
    {
        if (bulletsIgnoreCollisions != null && bulletsIgnoreCollisions.Length > 0)
        {
            foreach (var item in bulletsIgnoreCollisions)
            {
                Physics2D.IgnoreCollision(bulletCollider, item);
            }
        }
    }

    private int CalculatePoolSize()
    {
        // Grows with shots per second. firingSpeed 0.5 gives 20 bullets, while 2 gives 5, which is
        // raised to the minimum of 10.
        int firingSpeed = Mathf.RoundToInt( 1f / this.firingSpeed * 10f );

        return Mathf.Max( 10, firingSpeed );
    }

    private bool CheckIfBlue()
    {
        if(_ammoColor == AmmoColor.Red)
        {
            return false;
        }
        else if(_ammoColor == AmmoColor.Blue)
        {
            return true;
        }
        else
        {
            // Automatic picks blue when the x scale is positive and red when it is negative or
            // zero.
            return _transform.localScale.x > 0;
        }
    }

    private void ShowMuzzleBlast()
    {
        if (_smoke != null)
        {
            foreach (var item in muzzleSmokes)
            {
                item.Play();
            }
        }
    }

    IEnumerator FireBullet()
    {
        yield return new WaitForSeconds(initialDelay);

        while (true)
        {
            if (isActive)
            {
                if (_rigidBody != null)
                {
                    // Recoil pushes opposite the firing direction. Because recoil and bullet
                    // velocity both use localScale.x directly, a scale of 2 doubles both.
                    _rigidBody.AddForce((Vector2)(-(_transform.localScale.x * _transform.right) * recoilForce), ForceMode2D.Impulse);
                }

                ShowMuzzleBlast();

                var bullet = _bulletPool.AcquireObject().GetComponent<BulletBehaviour>();
                bullet.transform.position = _transform.position;
                Vector2 velocity = _transform.localScale.x * _transform.right * bulletVelocity;
                bullet.SetBulletVelocity(velocity);

                // No cannon sound plays in demo mode or when no sound name is set.
                if (!SingletonBase<MatchSettings>.Instance.demoMode && cannonSoundName != string.Empty)
                {
                    SingletonBase<AudioManager>.Instance.FXPlayOneShot( cannonSoundName );
                }

                // The interval is firingSpeed plus a random offset within firingSpeedRandomAmount.
                // For example, 2 with 0.5 gives 1.5 to 2.5 seconds.
                yield return new WaitForSeconds(firingSpeed + Random.Range( -firingSpeedRandomAmount, firingSpeedRandomAmount ) );
            }

            // While inactive, the loop checks again every frame; it never ends on its own.
            yield return null;
        }
    }
}
