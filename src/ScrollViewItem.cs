/*
 * Empty base component for list items; subclasses can override the virtual Awake and Start hooks.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is a base class for specific ScrollViewItems.
/// </summary>
public class ScrollViewItem : MonoBehaviour
{
    // Use this for initialization
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }
}
