/*
 * Holds a key code chosen in the inspector through a serialized private field.
 */
using UnityEngine;

public class DebugActivation : MonoBehaviour
{
    [SerializeField]
    private KeyCode key;
}
