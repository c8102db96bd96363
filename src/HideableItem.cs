/*
 * Adds no behaviour of its own; its only method, Start, is empty.
 */
using UnityEngine;

public class HideableItem : MonoBehaviour
{
    private void Start()
    {
    }
}
