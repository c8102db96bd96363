/*
 * Holds serializable settings types nested in the partial Utils class: a reward-kind enum, a
 * per-phase stage configuration grouped into regular enemy, boss and special-attack settings with
 * their scores, a score-threshold reward, and a general typed reward. Field initializers give the
 * defaults a new phase starts with, and Copy builds a new phase from an existing one.
 */
using Firebase.Analytics;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Utils
{
    public enum TimeAttackRewardType
    {
        Coins,
        Shards,
        NukeBoost,
        Car,
        Helmet,
        Arena,
        Bolts,
        HotBolts,
        Tickets,
        HotTickets
    }

    [Serializable]
    public class TimeAttackPhase
    {
        /// <summary>
        /// Each phase carries fields for all three groups (enemies, boss, specials), so which
        /// fields matter depends on the code that reads this type.
        /// </summary>
        public TimeAttackPhaseType timeAttackPhaseType;
        public int TimeOut;
        [Header("PHASE Enemies")]
        public int enemyAmount = 5;
        public CarID[] enemyCars;
        public HelmetID[] enemyHelmets;
        public float enemySpawnInterval = 4f;
        public bool spawnEnemiesInOrder;
        public int killScore = 200;

        [Header("PHASE Boss")]
        public CarID bossCar;
        public HelmetID bossHelmet;
        /// <summary>
        /// Being public, bossHP is still serialized by Unity even though the Inspector does not
        /// show it.
        /// </summary>
        [HideInInspector]
        public int bossHP;
        public CarID[] minionCars;
        public HelmetID[] minionHelmets;
        public float minionSpawnInterval = 4f;
        public int bossKillScore = 1000;
        public int minionKillScore = 25;

        [Header("PHASE special attacks")]
        public GameObject[] timeAttackSpecials;
        public int specialSurvivalScore = 1000;
        public int nemesisKillScore = 1000;
        public int specialPhaseTimeOut;
        public CarID[] specialCars;
        public HelmetID[] specialHelmets;
        public float specialSpawnInterval = 6f;
        public int specialCarKillScore = 50;
        public string name = string.Empty;

        /// <summary>
        /// Declared explicitly so the class keeps a parameterless constructor, which the object
        /// initializer in Copy relies on.
        /// </summary>
        public TimeAttackPhase()
        {
        }

        /// <summary>
        /// The copy is shallow: the array fields (enemyCars, minionCars, timeAttackSpecials and the
        /// others) end up referencing the same arrays, so editing an element through the copy also
        /// changes the source phase.
        /// </summary>
        public TimeAttackPhase Copy()
        {
            // bossHP is not in this list, so the copy starts with the default of 0 whatever the
            // source holds.
            TimeAttackPhase timeAttackPhase = new TimeAttackPhase
            {
                timeAttackPhaseType = timeAttackPhaseType,
                TimeOut = TimeOut,
                enemyCars = enemyCars,
                enemyHelmets = enemyHelmets,
                enemyAmount = enemyAmount,
                enemySpawnInterval = enemySpawnInterval,
                spawnEnemiesInOrder = spawnEnemiesInOrder,
                killScore = killScore,
                bossCar = bossCar,
                bossHelmet = bossHelmet,
                minionCars = minionCars,
                minionHelmets = minionHelmets,
                minionSpawnInterval = minionSpawnInterval,
                bossKillScore = bossKillScore,
                minionKillScore = minionKillScore,
                timeAttackSpecials = timeAttackSpecials,
                specialSurvivalScore = specialSurvivalScore,
                nemesisKillScore = nemesisKillScore,
                specialPhaseTimeOut = specialPhaseTimeOut,
                specialCars = specialCars,
                specialHelmets = specialHelmets,
                specialSpawnInterval = specialSpawnInterval,
                specialCarKillScore = specialCarKillScore,
                name = name
            };
            return timeAttackPhase;
        }
    }

    [Serializable]
    public class TimeAttackReward
    {
        /// <summary>
        /// The reward appears to be tied to reaching requiredScore, with value paired with
        /// rewardType.
        /// </summary>
        public int requiredScore;
        public TimeAttackRewardType rewardType;
        public int value;
    }

    [Serializable]
    public class Reward
    {
        public RewardType type;
        public int value;

        /// <summary>
        /// Needed because declaring the two-argument constructor removes the implicit parameterless
        /// one.
        /// </summary>
        public Reward()
        {
        }

        public Reward(RewardType type, int value)
        {
            this.type = type;
            this.value = value;
        }
    }
}
