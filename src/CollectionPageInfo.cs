/*
 * Plain data holding a collection page's id, name and level theme.
 */
using UnityEngine;

public class CollectionPageInfo : MonoBehaviour
{
    public int id;
    public string name;
    public Utils.LevelTheme theme;
}
