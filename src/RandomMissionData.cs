/*
 * Defines a ScriptableObject asset, created from the editor asset menu, that holds one mission
 * theme's arena, helmet and car pools. It also stores a car difficulty, tags, collectable layout
 * settings and country restrictions. Its helpers test for a tag and return the pools as arrays.
 */
using Serializer;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "theme", menuName="Mission Generator Data", order=99)]
public class RandomMissionData : ScriptableObject
{
  public List<LevelID> levelpool;
  public List<HelmetID> helmetpool;
  public List<CarID> carpool;
  public int carDifficulty;
  public MissionPoolType theme;
  public MissionGeneratorTags[] tags;
  public string[] collectableLayouts;
  public bool[] collectablesSpawnInOrder;
  public string collectableObject;
  [SerializeField]
  private CountryCodes[] _restrictions = null;

  public string poolname = string.Empty;

  public CountryCodes[] Restrictions { get { return _restrictions; } }

  /// <summary>
  /// Scans the tags linearly and returns true on the first match; an empty tag array gives false.
  /// </summary>
  public bool hasTag(MissionGeneratorTags wantedTag)
  {
    foreach (MissionGeneratorTags tag in this.tags)
    {
      if (tag == wantedTag)
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Returns a new array copy of the list, so changing the returned array leaves the pool
  /// unchanged; the helmet and car helpers work the same way.
  /// </summary>
  public LevelID[] intLevelpool()
  {
    return levelpool.ToArray();
  }

  public HelmetID[] intHelmetpool()
  {
    return helmetpool.ToArray();
  }

  public CarID[] intCarpool()
  {
    return carpool.ToArray();
  }
}
