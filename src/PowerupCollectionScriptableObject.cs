/*
 * Stores a serializable sprite array inside a ScriptableObject asset.
 */
using UnityEngine;

[System.Serializable]
public class SpriteCollection
{
    public Sprite[] sprites;
}

public class SpriteCollectionScriptableObject : ScriptableObject
{
    [SerializeField]
    public SpriteCollection spriteCollection; 
}
