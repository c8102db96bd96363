/*
 * Drives a raid boss helmet. Each hit that reaches KillPlayer lowers the shared raid boss health
 * by one, and the boss answers with a short shield, or, on every third hit, a 15-second shield,
 * rocket thrust and delayed minions. Health lives in PlayerDataManager's raid boss info rather
 * than in this component, so _hp always reads the current value. A countdown from the mission's
 * win time makes the boss permanently immune in the last three seconds. At zero health an
 * explosion plays, and the kill is reported only after a four-second delay.
 */
using Firebase.Analytics;
using System.Collections;
using Utils;

public class DragonMonsterHelmetBehaviour : HelmetBehavior
{
    public RocketThrust rocketThrust;
    public MinionSpawner minionSpawner;
    public EnergyShield energyShield;
    public BossExplosion bossExplosion;

    public UnityEngine.GameObject hitStars;

    private int _hp { get { return SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.health; } }
    private int _hitsTaken;
    /// <summary>
    /// Once set true, it is never cleared again after Start, so every later hit is ignored for the
    /// rest of the fight.
    /// </summary>
    private bool _immune;
    private float _playTime;

    protected override void Start() {
        base.Start();
        _hitsTaken = 0;
        _immune = false;
        _playTime = SingletonBase<MissionManager>.Instance.Mission.WinTime;
    }

    protected override void Update() {
        base.Update();

        _playTime -= UnityEngine.Time.deltaTime;

        // Fires only once because _immune blocks re-entry; for example, with a WinTime of 60 it
        // triggers about 57 seconds in.
        if (_playTime < 3f && !_immune && SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.health > 0)
        {
            _immune = true;
            energyShield.EnableEnergyShield(10f);
            rocketThrust.StartRocketThrust();
        }
    }

    public override void KillPlayer() {
        // Hits taken while the shield is up, after the final immunity, or on an already dead boss
        // change nothing.
        if (energyShield.IsImmune() || _immune || SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.health <= 0) return;

        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.DecreaseHealth(1);

        // Immunity is set before the coroutine starts so that hits during the four-second
        // explosion cannot lower health again or restart the victory.
        if (_hp <= 0) {
            _immune = true;
            StartCoroutine(EndMissionVictory());
            return;
        }

        _hitsTaken++;

        UnityEngine.ParticleSystem particle = UnityEngine.Object.Instantiate(hitStars, transform.position, UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0, 0, 0))).GetComponent<UnityEngine.ParticleSystem>();
        particle.Play();

        // Example: hits 1 and 2 each give a 3-second shield; hit 3 starts thrust for 15 seconds,
        // spawns minions after 3 seconds and raises a 15-second shield that matches the thrust.
        if (_hitsTaken % 3 == 0) {
            rocketThrust.StartRocketThrust();
            StartCoroutine(StopRocketThrust());
            StartCoroutine(SpawnMinionsWithDelay());
            energyShield.EnableEnergyShield(15f);
            return;
        }

        energyShield.EnableEnergyShield(3f);
    }

    IEnumerator StopRocketThrust()
    {
        yield return new UnityEngine.WaitForSeconds(15f);

        rocketThrust.StopRocketThrust();
    }

    IEnumerator SpawnMinionsWithDelay()
    {
        yield return new UnityEngine.WaitForSeconds(3f);

        minionSpawner.SpawnMinions();
    }

    IEnumerator EndMissionVictory()
    {
        bossExplosion.StartExplosion();

        yield return new UnityEngine.WaitForSeconds(4f);

        SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(EndConditionType.KillBoss, 1);
        SingletonBase<PlayerDataManager>.Instance.RaidBossDefeated();

        // The base kill runs last, after the kill condition and the boss defeat have been
        // recorded.
        base.KillPlayer();
    }
}
