/*
 * Fills a level spot with at most one randomly chosen prop. Start runs only when the
 * RandomObjectsEnabled preference is 1 or the mission has a custom spawner layout. In single
 * player it builds the tables and spawns at once; in multiplayer only the server spawns, after
 * every client player reports readyForLevelItems. RunSpawner takes a premade table unless
 * useCustomSpawnerType is set, rolls the spawn chance, makes a weighted pick, resolves
 * RandomBasicProp by the Arena theme and loads the prefab from Resources. The chosen angle reaches
 * SpawnObject through _currentAngle.
 */
using UnityEngine;
using UnityEngine.Networking;

using System.Collections.Generic;
using System.Linq;

using Utils;

public class ItemSpawner : MonoBehaviour
{
    /// <summary>
    /// Selects a premade table. InitValues adds an entry for every member here, so the lookup in
    /// RunSpawner finds each one.
    /// </summary>
    public enum SpawnerType
    {
        Default,

        Epic,
        Rare,

        Mines,

        MinesAndSmallTyres,

        Penguin,
        RarePenguin,

        Ramp,
        RareMines,
        RampBeamPush,

        AllRamps,
    }

    /// <summary>
    /// Unity serializes enum fields as integers, so inserting or reordering members changes what
    /// inspector-set items mean. Every member except RandomBasicProp has its own case in
    /// RunSpawner; RandomBasicProp is swapped for a themed prop first.
    /// </summary>
    public enum SpawnableItems
    {
        RandomBasicProp,

        Mine,

        Ramp,

        Penguin,

        RocketRamp,

        BeamPlatformPush,

        BeamPlatformPull,

        FireworkCannon,

        SmallTyre,
        BigTyre,

        WoodenBoxLarge,
        WoodenBoxSmall,
        Cone,

        DinoSkull,
        DinoBone,

        SnowBallBig,
        SnowBallSmall,

        SteelDrum,

        BoosterLeft,
        BoosterRight,
        BoosterTwoSided,

        LooseTyreSideways,

        TyrePile,

        BeachBall,

        NavalMine,

        Foliage,
        FrontFoliage,
        FloatingNavalMine,

        Crab,
        Cow
    }

    /// <summary>
    /// Rotation in degrees about z for the chosen entry. It is written during the pick and read by
    /// SpawnObject; zero keeps the prefab unrotated.
    /// </summary>
    float _currentAngle;

    public SpawnerType spawnerType;

    /// <summary>
    /// When true, the inspector's items and chanceToSpawnSomething are used unchanged instead of
    /// the spawnerType table.
    /// </summary>
    public bool useCustomSpawnerType;

    /// <summary>
    /// One weighted choice. Weights are relative to the table total, not percentages. Entries made
    /// in the inspector start at weight 10, while the constructor sets the weight it is given.
    /// </summary>
    [System.Serializable]
    public class SpawnableInfo
    {
        public SpawnableItems type;

        public float weight = 10f;

        public float angle;

        public SpawnableInfo(SpawnableItems type, float weight, float angle = 0f)
        {
            this.type = type;
            this.weight = weight;
            this.angle = angle;
        }
    }


    [System.Serializable]
    public class SpawnerTypeData
    {
        public SpawnableInfo[] info;
        /// <summary>
        /// RunSpawner copies this into chanceToSpawnSomething.
        /// </summary>
        public float changeToSpawnSomething = 1f;
    }


    /// <summary>
    /// Probability from 0 to 1 that anything spawns; at 1 or above the skip check never fires.
    /// </summary>
    public float chanceToSpawnSomething = 1f;

    public SpawnableInfo[] items;

    /// <summary>
    /// InitValues fills this. Dictionary.Add throws on a duplicate key, so InitValues must run only
    /// once per instance.
    /// </summary>
    Dictionary<SpawnerType, SpawnerTypeData> premadeSpawners = new Dictionary<SpawnerType, SpawnerTypeData>();

    void Start()
    {
        // GetInt returns 0 when the key was never set, so random objects stay off unless the
        // mission supplies a custom layout.
        int randomItemsOn = PlayerPrefs.GetInt("RandomObjectsEnabled");

        bool isSpawnerLayoutCustom = false;

        if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.CustomItemSpawnerLayout != null)
        {
            isSpawnerLayoutCustom = true;
        }

        if (randomItemsOn == 1 || isSpawnerLayoutCustom)
        {
            // Release builds always pass; debug builds spawn only while randomItemsDisabledInDebug
            // is false.
            if (!Debug.isDebugBuild || !GameManager.Instance.randomItemsDisabledInDebug)
            {
                if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Multiplayer)
                {
                    StartCoroutine(HandleMultiplyerSpawning());
                }
                else
                {
                    InitValues();

                    RunSpawner();
                }
            }
        }
    }

    /// <summary>
    /// Clients leave at once and never spawn here; they receive the server's objects through
    /// NetworkServer.Spawn. With no client players the wait ends immediately.
    /// </summary>
    System.Collections.IEnumerator HandleMultiplyerSpawning()
    {
        if (NetworkServer.active)
        {
            InitValues();

            // Polls once per frame until no client player still has readyForLevelItems false.
            while(MyNetworkManager.ClientPlayers.Where(x => x.readyForLevelItems == false).Any())
            {
                yield return null;
            }

            // Once the flags are cleared, any spawner that polls afterwards waits until the
            // clients set the flag again.
            MyNetworkManager.ClientPlayers.ForEach(x => {
                x.readyForLevelItems = false;
            });

            RunSpawner();
        }
    }

    void RunSpawner()
    {
        if (!useCustomSpawnerType)
        {
            items = premadeSpawners[spawnerType].info;

            chanceToSpawnSomething = premadeSpawners[spawnerType].changeToSpawnSomething;
        }
        

        // Float Random.Range includes both ends. Example: with chance 0.5, a roll of 0.7 returns
        // without spawning.
        if (Random.Range(0f, 1f) > chanceToSpawnSomething)
        {
            return;
        }

        if (items.Length == 0)
        {
            return;
        }

        // Mine stays chosen if the loop below picks nothing. That happens when the roll equals
        // totalWeight exactly, since no running sum then exceeds it.
        SpawnableItems currentItem = SpawnableItems.Mine;

        // Chance
        float totalWeight = 0f;
        // Total the weights
        foreach (SpawnableInfo info in items)
            totalWeight = totalWeight + info.weight;

        // A non-positive total falls back to a uniform pick; the integer Range excludes
        // items.Length.
        if (totalWeight <= 0f)
        {
            int randomIndex = Random.Range(0, items.Length);

            currentItem = items[randomIndex].type;
            _currentAngle = items[randomIndex].angle;
        }
        else
        {
            float random = Random.Range(0f, totalWeight);

            totalWeight = 0f;

            // Select one of the items from the random value
            foreach (SpawnableInfo info in items)
            {
                totalWeight = totalWeight + info.weight;

                if (totalWeight > random)
                {
                    currentItem = info.type;
                    _currentAngle = info.angle;
                    break;
                }
            }
        }

        // This is resolved before the switch, which has no RandomBasicProp case; the table entry's
        // angle still applies.
        if (currentItem == SpawnableItems.RandomBasicProp)
        {
            currentItem = SwitchToBasicProp();
        }

        switch (currentItem)
        {
            case SpawnableItems.Penguin:
                SpawnObject(Resources.Load<GameObject>("Level Items/Penguin"));
                break;

            case SpawnableItems.Mine:
                SpawnObject(Resources.Load<GameObject>("Level Items/Mine"));
                break;

            case SpawnableItems.Ramp:
                SpawnObject(Resources.Load<GameObject>("Level Items/Ramp"));
                break;

            case SpawnableItems.SmallTyre:
                SpawnObject(Resources.Load<GameObject>("Level Items/LooseTyreSmall"));
                break;

            case SpawnableItems.BigTyre:
                SpawnObject(Resources.Load<GameObject>("Level Items/LooseTyreBig"));
                break;

            case SpawnableItems.BeamPlatformPush:
                SpawnObject(Resources.Load<GameObject>("Level Items/BeamPlatform"));
                break;

            case SpawnableItems.BeamPlatformPull:
                SpawnObject(Resources.Load<GameObject>("Level Items/BeamPlatformPull"));
                break;

            case SpawnableItems.WoodenBoxLarge:
                SpawnObject(Resources.Load<GameObject>("Level Items/WoodenBoxLarge"));
                break;

            case SpawnableItems.WoodenBoxSmall:
                SpawnObject(Resources.Load<GameObject>("Level Items/WoodenBoxSmall"));
                break;

            case SpawnableItems.Cone:
                SpawnObject(Resources.Load<GameObject>("Level Items/Cone"));
                break;

            case SpawnableItems.SnowBallBig:
                SpawnObject(Resources.Load<GameObject>("Level Items/SnowBallLarge"));
                break;

            case SpawnableItems.SnowBallSmall:
                SpawnObject(Resources.Load<GameObject>("Level Items/SnowBallSmall"));
                break;

            // When PlayerRegion is CountryCodes.CN, the dinosaur pieces are replaced by the loose
            // tyre of matching size.
            case SpawnableItems.DinoBone:
                    if (SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN)
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/DinoBone"));
                }
                else
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/LooseTyreSmall"));
                }
                break;

            case SpawnableItems.DinoSkull:
                    if (SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN)
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/DinoSkull"));
                }
                else
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/LooseTyreBig"));
                }
                break;

            case SpawnableItems.SteelDrum:
                SpawnObject(Resources.Load<GameObject>("Level Items/SteelDrum"));
                break;

            case SpawnableItems.BoosterLeft:
                SpawnObject(Resources.Load<GameObject>("Level Items/BoosterLeft"));
                break;

            case SpawnableItems.BoosterRight:
                SpawnObject(Resources.Load<GameObject>("Level Items/BoosterRight"));
                break;

            case SpawnableItems.BoosterTwoSided:
                SpawnObject(Resources.Load<GameObject>("Level Items/BoosterTwoSided"));
                break;

            case SpawnableItems.LooseTyreSideways:
                SpawnObject(Resources.Load<GameObject>("Level Items/LooseTyreSideways"));
                break;

            case SpawnableItems.BeachBall:
                SpawnObject(Resources.Load<GameObject>("Level Items/BeachBall"));
                break;

            case SpawnableItems.NavalMine:
                SpawnObject(Resources.Load<GameObject>("Level Items/NavalMine"));
                break;

            // These spawn only outside multiplayer. In multiplayer, picking one leaves the spot
            // empty; this includes RocketRamp from the Ramp and AllRamps tables.
            case SpawnableItems.TyrePile:
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer) SpawnObject(Resources.Load<GameObject>("Level Items/TyrePile"));
                break;

            case SpawnableItems.RocketRamp:
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer) SpawnObject(Resources.Load<GameObject>("Level Items/RampRocket"));
                break;

            case SpawnableItems.FireworkCannon:
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer) SpawnObject(Resources.Load<GameObject>("Level Items/FireworkCannon"));
                break;

            case SpawnableItems.Crab:
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer) SpawnObject(Resources.Load<GameObject>("Level Items/Crab"));
                break;

            case SpawnableItems.Foliage:
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer) SpawnObject(Resources.Load<GameObject>("Level Items/Foliage"));
                break;

            case SpawnableItems.FrontFoliage:
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer) SpawnObject(Resources.Load<GameObject>("Level Items/FrontFoliage"));
                break;

            case SpawnableItems.FloatingNavalMine:
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer) SpawnObject(Resources.Load<GameObject>("Level Items/FloatingNavalMine"));
                break;

            case SpawnableItems.Cow:
                SpawnObject(Resources.Load<GameObject>("Level Items/ProbCow"));
                break;
        }
    }
    

    /// <summary>
    /// Maps RandomBasicProp to a prop for the parent Arena's theme, each branch equally likely.
    /// Winter and Dinosaurs choose between two props and the others among five. Robots gives
    /// SteelDrum two of the five slots (40%), Alien includes Cow, and the default set uses both
    /// wooden boxes.
    /// </summary>
    SpawnableItems SwitchToBasicProp()
    {
        int randomChange = 0;

        // Searches this object and its parents for the Arena.
        Arena _arena = GetComponentInParent<Arena>();

        switch (_arena.theme)
        {
            case LevelTheme.Alien:

                randomChange = Random.Range(0, 5);

                if (randomChange == 0)
                {
                    return SpawnableItems.SmallTyre;
                }
                else if (randomChange == 1)
                {
                    return SpawnableItems.BigTyre;
                }
                else if (randomChange == 2)
                {
                    return SpawnableItems.Cow;
                }
                else if (randomChange == 3)
                {
                    return SpawnableItems.WoodenBoxSmall;
                }
                else if (randomChange == 4)
                {
                    return SpawnableItems.Cone;
                }

                break;

            case LevelTheme.Winter:

                randomChange = Random.Range(0, 2);

                if (randomChange == 0)
                {
                    return SpawnableItems.SnowBallBig;
                }
                else if (randomChange == 1)
                {
                    return SpawnableItems.SnowBallSmall;
                }

                break;

            case LevelTheme.Dinosaurs:

                randomChange = Random.Range(0, 2);

                if (randomChange == 0)
                {
                    return SpawnableItems.DinoBone;
                }
                else if (randomChange == 1)
                {
                    return SpawnableItems.DinoSkull;
                }

                break;

            case LevelTheme.Robots:

                randomChange = Random.Range(0, 5);

                if (randomChange == 0)
                {
                    return SpawnableItems.SmallTyre;
                }
                else if (randomChange == 1)
                {
                    return SpawnableItems.BigTyre;
                }
                else if (randomChange == 2)
                {
                    return SpawnableItems.SteelDrum;
                }
                else if (randomChange == 3)
                {
                    return SpawnableItems.SteelDrum;
                }
                else if (randomChange == 4)
                {
                    return SpawnableItems.Cone;
                }

                break;

            default:

                randomChange = Random.Range(0, 5);

                if (randomChange == 0)
                {
                    return SpawnableItems.SmallTyre;
                }
                else if (randomChange == 1)
                {
                    return SpawnableItems.BigTyre;
                }
                else if (randomChange == 2)
                {
                    return SpawnableItems.WoodenBoxLarge;
                }
                else if (randomChange == 3)
                {
                    return SpawnableItems.WoodenBoxSmall;
                }
                else if (randomChange == 4)
                {
                    return SpawnableItems.Cone;
                }

                break;
        }

        // Integer Range(0, n) returns 0 to n-1, and every such value already returns above. This
        // line only satisfies the compiler's need for a return on every path.
        return SpawnableItems.SmallTyre;
    }

    void SpawnObject(GameObject prefab)
    {

        Quaternion rotation = Quaternion.identity;

        if (_currentAngle != 0)
        {
            rotation = Quaternion.Euler(new Vector3(0, 0, _currentAngle));
        }

        // Spawns at the spawner's position, then parents the item so it moves and is destroyed
        // with the spawner. Setting parent keeps the world position.
        GameObject item = Instantiate(prefab, transform.position, rotation);
        item.transform.parent = transform;

        // SyncTransform and NetworkIdentity are added only here, so single-player instances carry
        // neither. NetworkIdentity must exist before NetworkServer.Spawn.
        if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Multiplayer)
        {
            item.AddComponent<SyncTransform>();
            item.AddComponent<NetworkIdentity>();
            // The asset id is built from a fixed prefix plus prefab.name, so every spawn of one
            // prefab shares an id, and two prefabs with the same name would share one too.
            ClientScene.RegisterPrefab(item, NetworkHash128.Parse("LevelObject/" + prefab.name));
            NetworkServer.Spawn(item);
        }
    }

    

    /// <summary>
    /// Builds the table for every SpawnerType. Example, Mines: chance 0.6 and weights 1, 0.28 and
    /// 0.28 (total 1.56). A mine is then 1/1.56 ≈ 64% of picks and about 0.6 × 0.64 ≈ 38% of
    /// spawners.
    /// </summary>
    void InitValues()
    {
        SpawnerTypeData epic = new SpawnerTypeData();
        epic.changeToSpawnSomething = 0.5f;
        epic.info = new SpawnableInfo[] {
            new SpawnableInfo(SpawnableItems.Mine, 0.6f),
            new SpawnableInfo(SpawnableItems.RandomBasicProp, 0.4f),

            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.15f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.15f),
        };
        // Stored under Default with a 50% spawn chance; the local named shop below becomes the
        // Epic entry at 8%.
        premadeSpawners.Add(SpawnerType.Default, epic);

        SpawnerTypeData minespawner = new SpawnerTypeData();
        minespawner.changeToSpawnSomething = 0.6f;
        minespawner.info = new SpawnableInfo[] {
            new SpawnableInfo(SpawnableItems.Mine, 1f),

            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.28f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.28f),
        };
        premadeSpawners.Add(SpawnerType.Mines, minespawner);

        SpawnerTypeData rareminespawner = new SpawnerTypeData();
        rareminespawner.changeToSpawnSomething = 0.2f;
        rareminespawner.info = new SpawnableInfo[] {
            new SpawnableInfo(SpawnableItems.Mine, 1f),

            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.25f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.25f),
        };
        premadeSpawners.Add(SpawnerType.RareMines, rareminespawner);

        SpawnerTypeData minesandsmall = new SpawnerTypeData();
        minesandsmall.changeToSpawnSomething = 0.3f;
        minesandsmall.info = new SpawnableInfo[] {
            new SpawnableInfo(SpawnableItems.Mine, 0.6f),
            new SpawnableInfo(SpawnableItems.SmallTyre, 0.4f),

            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.25f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.25f),
        };
        premadeSpawners.Add(SpawnerType.MinesAndSmallTyres, minesandsmall);

        SpawnerTypeData ramps = new SpawnerTypeData();
        ramps.changeToSpawnSomething = 0.5f;
        // Total weight is 2.02, so BeamPlatformPush and RocketRamp each get about 3% of picks.
        ramps.info = new SpawnableInfo[] {
            new SpawnableInfo(SpawnableItems.Mine, 0.5f),
            new SpawnableInfo(SpawnableItems.Ramp, 0.7f),

            new SpawnableInfo(SpawnableItems.BoosterTwoSided, 0.7f),
            new SpawnableInfo(SpawnableItems.BeamPlatformPush, 0.06f),
            new SpawnableInfo(SpawnableItems.RocketRamp, 0.06f),
        };
        premadeSpawners.Add(SpawnerType.Ramp, ramps);


        SpawnerTypeData rare = new SpawnerTypeData();
        rare.changeToSpawnSomething = 0.2f;
        rare.info = new SpawnableInfo[] {
            new SpawnableInfo(SpawnableItems.Mine, 0.6f),
            new SpawnableInfo(SpawnableItems.RandomBasicProp, 0.4f),

            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.12f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.12f),
        };
        premadeSpawners.Add(SpawnerType.Rare, rare);


        SpawnerTypeData shop = new SpawnerTypeData();
        shop.changeToSpawnSomething = 0.08f;
        shop.info = new SpawnableInfo[] {
            new SpawnableInfo(SpawnableItems.Mine, 0.6f),
            new SpawnableInfo(SpawnableItems.RandomBasicProp, 0.4f),

            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.1f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.1f),
        };
        premadeSpawners.Add(SpawnerType.Epic, shop);

        SpawnerTypeData penguinsOften = new SpawnerTypeData();
        penguinsOften.changeToSpawnSomething = 0.5f;
        // Penguin and RarePenguin use the same weights, giving Penguin 75% of picks. They differ
        // only in spawn chance, 0.5 against 0.2.
        penguinsOften.info = new SpawnableInfo[] {
            new SpawnableInfo(SpawnableItems.Mine, 0.25f),
            new SpawnableInfo(SpawnableItems.Penguin, 0.75f)
        };
        premadeSpawners.Add(SpawnerType.Penguin, penguinsOften);

        SpawnerTypeData penguinsRare = new SpawnerTypeData();
        penguinsRare.changeToSpawnSomething = 0.2f;
        penguinsRare.info = new SpawnableInfo[] {
            new SpawnableInfo(SpawnableItems.Mine, 0.25f),
            new SpawnableInfo(SpawnableItems.Penguin, 0.75f)
        };
        premadeSpawners.Add(SpawnerType.RarePenguin, penguinsRare);

        SpawnerTypeData RampBeamPush = new SpawnerTypeData();
        RampBeamPush.changeToSpawnSomething = 0.66f;
        RampBeamPush.info = new SpawnableInfo[] {
            new SpawnableInfo(SpawnableItems.Mine, 0.3f),
            new SpawnableInfo(SpawnableItems.Ramp, 0.6f),

            new SpawnableInfo(SpawnableItems.BeamPlatformPush, 0.5f),
        };
        premadeSpawners.Add(SpawnerType.RampBeamPush, RampBeamPush);

        SpawnerTypeData AllRamps = new SpawnerTypeData();
        AllRamps.changeToSpawnSomething = 0.66f;
        // Total weight is 2.4, so Mine is picked 0.3/2.4 = 12.5% of the time.
        AllRamps.info = new SpawnableInfo[] {
            new SpawnableInfo(SpawnableItems.Mine, 0.3f),
            new SpawnableInfo(SpawnableItems.Ramp, 0.6f),

            new SpawnableInfo(SpawnableItems.BeamPlatformPush, 0.5f),

            new SpawnableInfo(SpawnableItems.RocketRamp, 0.5f),
            new SpawnableInfo(SpawnableItems.BoosterTwoSided, 0.5f),
        };
        premadeSpawners.Add(SpawnerType.AllRamps, AllRamps);
    }
}
