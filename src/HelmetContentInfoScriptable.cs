/*
 * Adds a red variant of the prefab and thumbnail to a helmet item, plus restriction entries
 * exposed as RegionRestrictions.
 */
using UnityEngine;

public class HelmetContentInfoScriptable : ContentInfoScriptable
{
    [SerializeField] protected GameObject _redPrefab;
    [SerializeField] protected Sprite _redThumb;
    [SerializeField] protected RestrictedHelmetEntry[] _restrictions;

    public GameObject RedPrefab => _redPrefab;
    public Sprite ThumbRed => _redThumb;
    public RestrictedHelmetEntry[] RegionRestrictions => _restrictions;
}
