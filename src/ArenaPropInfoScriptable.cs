/*
 * Asset linking an arena prop id to its prefab and restriction entries. Like the arena element
 * asset, but with prop-specific types.
 */
using UnityEngine;

public class ArenaPropInfoScriptable : ScriptableObject
{
    [SerializeField]
    private ArenaPropID _id;
    [SerializeField]
    private GameObject _prefab;
    /// <summary>
    /// The getter returns this serialized array itself, so callers that change it change the
    /// asset's data.
    /// </summary>
    [SerializeField]
    private RestrictedArenaPropEntry[] _restrictions;
    public ArenaPropID ID
    {
        get { return _id; }
    }

    public GameObject Prefab
    {
        get { return _prefab; }
    }

    public RestrictedArenaPropEntry[] Restrictions
    {
        get { return _restrictions; }
    }
}
