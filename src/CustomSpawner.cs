/*
 * Spawns randomly chosen level props at its position, but only when the RandomObjectsEnabled
 * preference is 1. In multiplayer only the server spawns: it waits until every client player
 * reports readyForLevelItems, resets those flags and spawns each object over the network. The
 * choice is a weighted draw over items. RandomBasicProp then becomes a prop that fits the theme of
 * the parent Arena, and the angle of the chosen entry rotates the spawned object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Utils;

public class CustomSpawner : MonoBehaviour
{
    public SpawnableInfo[] items;

    /// <summary>
    /// RunSpawner goes on only when a random value from 0 to 1 is not above this, so a value of 1
    /// always goes on.
    /// </summary>
    public float chanceToSpawnSomething = 1f;

    /// <summary>
    /// Angle of the entry picked by the last draw; SpawnObject reads it, so the draw must set it
    /// before anything is spawned.
    /// </summary>
    private float _currentAngle;

    private void Start()
    {
        // GetInt returns 0 when the key is missing, so random items stay off unless the preference
        // was saved as 1.
        var randomItemsEnabled = PlayerPrefs.GetInt("RandomObjectsEnabled");
        if (randomItemsEnabled == 1)
        {
            // In debug builds a GameManager flag can turn random items off.
            if (!Debug.isDebugBuild || !SingletonBase<GameManager>.Instance.randomItemsDisabledInDebug)
            {
                if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Multiplayer)
                {
                    this.StartCoroutine(this.HandleMultiplyerSpawning());
                }
                else
                {
                    this.RunSpawner();
                }
            }
        }
    }

    private IEnumerator HandleMultiplyerSpawning()
    {
        // On a client this coroutine ends at once and spawns nothing; only the server calls
        // RunSpawner.
        if (NetworkServer.active)
        {
            // Polls once per frame until no client player has readyForLevelItems set to false.
            while (MyNetworkManager.ClientPlayers.Where(x => x.readyForLevelItems == false).Any())
            {
                yield return null;
            }
            // The flags are reset after use, so a later spawner waits again until every client
            // sets them.
            MyNetworkManager.ClientPlayers.ForEach(x =>
            {
                x.readyForLevelItems = false;
            });
            this.RunSpawner();
        }
    }

    private void RunSpawner()
    {
        if (UnityEngine.Random.Range(0f, 1f) > this.chanceToSpawnSomething)
        {
            return;
        }
        // An empty list spawns nothing.
        if (this.items.Length == 0)
        {
            return;
        }
        var itemToSpawn = SpawnableItems.Mine;
        var accumWeights = 0f;
        foreach (var item in this.items)
        {
            accumWeights += item.weight;
        }
        // When the weights sum to 0 or less, every entry is equally likely.
        if (accumWeights <= 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, this.items.Length);
            itemToSpawn = this.items[randomIndex].type;
            this._currentAngle = this.items[randomIndex].angle;
        }
        else
        {
            // Cumulative walk over the weights: with weights 10, 30 and 60, a draw of 25 picks the
            // second entry, because 10 is not above 25 but 40 is.
            var pickedWeight = UnityEngine.Random.Range(0f, accumWeights);
            accumWeights = 0f;
            foreach (var item in this.items)
            {
                accumWeights += item.weight;
                if (accumWeights > pickedWeight)
                {
                    itemToSpawn = item.type;
                    this._currentAngle = item.angle;
                    break;
                }
            }
        }
        // Resolved after the draw, so the angle of the drawn entry is kept.
        if (itemToSpawn == SpawnableItems.RandomBasicProp)
        {
            itemToSpawn = this.SwitchToBasicProp();
        }

        switch (itemToSpawn)
        {
            case SpawnableItems.Penguin:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/Penguin"));
                break;
            case SpawnableItems.Mine:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/Mine"));
                break;
            case SpawnableItems.Ramp:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/Ramp"));
                break;
            case SpawnableItems.SmallTyre:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/LooseTyreSmall"));
                break;
            case SpawnableItems.BigTyre:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/LooseTyreBig"));
                break;
            case SpawnableItems.BeamPlatformPush:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/BeamPlatform"));
                break;
            case SpawnableItems.BeamPlatformPull:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/BeamPlatformPull"));
                break;
            case SpawnableItems.WoodenBoxLarge:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/WoodenBoxLarge"));
                break;
            case SpawnableItems.WoodenBoxSmall:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/WoodenBoxSmall"));
                break;
            case SpawnableItems.Cone:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/Cone"));
                break;
            case SpawnableItems.SnowBallBig:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/SnowBallBig"));
                break;
            case SpawnableItems.SnowBallSmall:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/SnowBallSmall"));
                break;
            case SpawnableItems.DinoBone:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/DinoBone"));
                break;
            case SpawnableItems.DinoSkull:
                this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/DinoSkull"));
                break;
            // Rocket ramps and firework cannons are never spawned in multiplayer; the case simply
            // breaks.
            case SpawnableItems.RocketRamp:
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer)
                {
                    this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/RampRocket"));
                }
                break;
            case SpawnableItems.FireworkCannon:
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer)
                {
                    this.SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/FireworkCannon"));
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Winter picks a big or small snowball, Dinosaurs a bone or a skull, and every other theme one
    /// of five generic props with equal odds; the integer Range excludes its upper bound. An Arena
    /// is required on this object or on a parent.
    /// </summary>
    private SpawnableItems SwitchToBasicProp()
    {
        int rand = 0;
        Arena level = this.GetComponentInParent<Arena>();
        switch (level.theme)
        {
            case LevelTheme.Winter:
                rand = UnityEngine.Random.Range(0, 2);
                if (rand == 0)
                {
                    return SpawnableItems.SnowBallBig;
                }
                if (rand == 1)
                {
                    return SpawnableItems.SnowBallSmall;
                }
                break;
            case LevelTheme.Dinosaurs:
                rand = UnityEngine.Random.Range(0, 2);
                if (rand == 0)
                {
                    return SpawnableItems.DinoBone;
                }
                if (rand == 1)
                {
                    return SpawnableItems.DinoSkull;
                }
                break;
            default:
                rand = UnityEngine.Random.Range(0, 5);
                if (rand == 0)
                {
                    return SpawnableItems.SmallTyre;
                }
                if (rand == 1)
                {
                    return SpawnableItems.BigTyre;
                }
                if (rand == 2)
                {
                    return SpawnableItems.WoodenBoxLarge;
                }
                if (rand == 3)
                {
                    return SpawnableItems.WoodenBoxSmall;
                }
                if (rand == 4)
                {
                    return SpawnableItems.Cone;
                }
                break;
        }
        return SpawnableItems.SmallTyre;
    }

    private void SpawnObject(GameObject prefab)
    {
        // An angle of 0 keeps the identity rotation; any other value rotates about the z axis by
        // that many degrees.
        Quaternion quaternion = Quaternion.identity;
        if (this._currentAngle != 0)
        {
            quaternion = Quaternion.Euler(new Vector3(0.0f, 0.0f, this._currentAngle));
        }
        var myGO = Instantiate(prefab, transform.position, quaternion);
        // Parented to the spawner, so it moves and is destroyed along with it.
        myGO.transform.parent = this.transform;
        if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Multiplayer)
        {
            // Network components are added at runtime, and the instance is registered under an
            // asset id parsed from a string built from the prefab name, so the same prop type
            // yields the same id each time.
            myGO.AddComponent<SyncTransform>();
            myGO.AddComponent<NetworkIdentity>();
            ClientScene.RegisterPrefab(myGO, NetworkHash128.Parse("LevelObject/" + prefab.name));
            NetworkServer.Spawn(myGO);
        }
    }

    /// <summary>
    /// One weighted choice: the prop type, its z rotation in degrees and its relative weight, 10 by
    /// default.
    /// </summary>
    [Serializable]
    public class SpawnableInfo
    {
        public SpawnableItems type;
        public float angle;
        public float weight = 10f;
    }

    /// <summary>
    /// SpawnableInfo fields of this type are serialized as these integers, so renumbering changes
    /// what existing data selects.
    /// </summary>
    public enum SpawnableItems
    {
        RandomBasicProp = 0,
        Mine = 1,
        Ramp = 2,
        Penguin = 3,
        RocketRamp = 4,
        BeamPlatformPush = 5,
        BeamPlatformPull = 6,
        FireworkCannon = 7,
        SmallTyre = 8,
        BigTyre = 9,
        WoodenBoxLarge = 10,
        WoodenBoxSmall = 11,
        Cone = 12,
        DinoSkull = 13,
        DinoBone = 14,
        SnowBallBig = 15,
        SnowBallSmall = 16,
    }
}
