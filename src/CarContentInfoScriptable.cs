/*
 * Car data on top of ContentInfoScriptable: a red prefab, a red thumbnail and region restrictions,
 * plus an ownership check against player data.
 */
using UnityEngine;

public class CarContentInfoScriptable : ContentInfoScriptable
{
    [SerializeField]
    protected GameObject _redPrefab;
    [SerializeField]
    protected RestrictedCarEntry[] _restrictions;
    [SerializeField]
    protected Sprite _redThumb;

    public GameObject RedPrefab
    {
        get { return _redPrefab; }
    }

    /// <summary>
    /// Exposes the _restrictions field under the name RegionRestrictions.
    /// </summary>
    public RestrictedCarEntry[] RegionRestrictions
    {
        get { return _restrictions; }
    }

    public Sprite ThumbRed
    {
        get { return _redThumb; }
    }

    /// <summary>
    /// Not stored in the asset; each read asks PlayerDataManager whether the player owns the car
    /// with this ID, so the result follows the current save data.
    /// </summary>
    public bool IsOwned
    {
        get
        {
            return SingletonBase<PlayerDataManager>.Instance.PlayerHasCar(ID);
        }
    }
}
