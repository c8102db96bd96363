/*
 * A standalone asset, not a ContentInfoScriptable, that pairs a ParticleEffectID with a blue and a
 * red prefab. It carries no rarity, price, ownership or unlock data.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ParticleEffectContentInfo.asset",
    menuName = "Drive Ahead Assets/Particle Effect Content Info Asset")]
public class ParticleEffectContentInfoScriptable : ScriptableObject
{
    [SerializeField] private ParticleEffectID _id;
    [SerializeField] private GameObject _bluePrefab;
    [SerializeField] private GameObject _redPrefab;

    #region

    public ParticleEffectID ID => _id;
    public GameObject BluePrefab => _bluePrefab;
    public GameObject RedPrefab => _redPrefab;

    #endregion
}
