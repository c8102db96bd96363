/*
 * Makes the driver helmet into a boss with hit points and a temporary shield. Each lethal hit
 * taken while unshielded costs a point. If points remain, the shield turns on and mission flags
 * switch spawning to an alternative car pool and a custom interval, until Update's timer drops the
 * shield and the flags. On the last point the base death runs, and a boss then gets a spiral of
 * explosions from Update.
 */
using UnityEngine;
using Utils;

public class KrampusHelmetBehaviour : HelmetBehavior
{
    public GameObject energyShield;
    private bool _isBossKrampus;
    private int _maxHp = 3;
    /// <summary>
    /// Start sets this to 3 for a mission whose version is 1 or whose ID is 124, and to 1 for other
    /// missions.
    /// </summary>
    private int _hp = 3;
    /// <summary>
    /// Separate from the base immunity: it only stops this override of KillPlayer, while collisions
    /// still call it.
    /// </summary>
    private bool _immune;

    private float _originalMinionSpawnTime = 5f;
    private float _minionSpawntimer = 5f;

    public GameObject explosionPrefab;
    public GameObject blueStars;

    private bool _exploding;
    private float _explosionRadius;
    private float _explosionAngle;
    private int _explosionCount;
    private int _maxNumberOfExplosions = 12;
    private float _explosionTimer;

    protected override void Start()
    {
        base.Start();

        var gameManager = GameManager.Instance;

        // The shield starts off, with no collider and a fully transparent sprite.
        energyShield.GetComponent<Collider2D>().enabled = false;
        var color = energyShield.GetComponent<SpriteRenderer>().color;

        energyShield.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0);


        if (MissionManager.Instance.Mission != null)
        {
            // Spawning starts in normal mode; KillPlayer turns these flags on while the shield is
            // up.
            MissionManager.Instance.Mission.UseAlternativeCarPool = false;
            MissionManager.Instance.Mission.UseCustomSpawnInterval = false;

            if (MissionManager.Instance.Mission.MissionVersion == 1 || MissionManager.Instance.Mission.MissionID == 124)
            {
                _hp = _maxHp;
                _isBossKrampus = true;
            }
            else
            {
                _hp = 1;
            }
        }
    }

    public override void KillPlayer()
    {
        if(_immune)
        {
            return;
        }

        var gameManager = GameManager.Instance;
        // E.g. for the boss with 3 points, the first and second hits raise the shield and the
        // third runs the base death.
        _hp--;
        if(_hp <= 0)
        {
            base.KillPlayer();

            if (_isBossKrampus)
            {
                _exploding = true;
            }
        }
        else
        {
            energyShield.GetComponent<Collider2D>().enabled = true;
            var color = energyShield.GetComponent<SpriteRenderer>().color;

            energyShield.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 1f);

            _immune = true;
            // Restarts the countdown that Update uses to drop the shield about 5 seconds later.
            _minionSpawntimer = _originalMinionSpawnTime;

            if (blueStars != null)
            {
                Instantiate(blueStars, transform.position, Quaternion.identity);
            }

            if (MissionManager.Instance.Mission != null)
            {
                MissionManager.Instance.Mission.UseAlternativeCarPool = true;
                MissionManager.Instance.Mission.UseCustomSpawnInterval = true;
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        var gameManager = GameManager.Instance;

        if (MissionManager.Instance.Mission == null)
        {
            return;
        }

        if(!_isBossKrampus)
        {
            return;
        }

        // With no shield up, the timer keeps running below zero; the shield only drops once the
        // timer has run out while the custom interval flag, set by a hit, is on.
        _minionSpawntimer -= Time.deltaTime;

        if(_minionSpawntimer <= 0 && MissionManager.Instance.Mission.UseCustomSpawnInterval)
        {
            MissionManager.Instance.Mission.UseAlternativeCarPool = false;
            MissionManager.Instance.Mission.UseCustomSpawnInterval = false;

            _minionSpawntimer = _originalMinionSpawnTime;

            energyShield.GetComponent<Collider2D>().enabled = false;
            var color = energyShield.GetComponent<SpriteRenderer>().color;

            energyShield.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0);

            _immune = false;
        }

        _explosionTimer -= Time.deltaTime;
        // Bursts come every 0.15 s, and the first one fires at once at the helmet's centre. Each
        // burst turns the angle by 4π per second of frame time and widens the radius by 2.4,
        // placing the blast at a random distance up to that radius. With a max of 12, the count
        // check stops the spiral after 13 bursts.
        if(_exploding && _explosionTimer <= 0)
        {
            _explosionAngle += 4 * Mathf.PI * Time.deltaTime;
            float r = Random.value * _explosionRadius;
            GameObject explosionGo = Instantiate(explosionPrefab, new Vector2(transform.position.x + Mathf.Cos(_explosionAngle) * r, transform.position.y + Mathf.Sin(_explosionAngle) * r), Quaternion.identity);
            _explosionCount++;
            _explosionRadius += 2.4f;
            _explosionTimer = 0.15f;

            if(_explosionCount > _maxNumberOfExplosions)
            {
                _exploding = false;
            }
        }
    }
}
