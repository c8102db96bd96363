/*
 * Shows its renderer only while its car's input is outside the ±0.1 dead zone, or, with
 * toggleOnlyForward, only while it points forward for that player, and hides it otherwise. The
 * switch is instant rather than faded.
 */
using UnityEngine;

public class ToggleRendererEffect : MonoBehaviour
{
    public bool toggleOnlyForward;

    private CarBehavior _car;
    private Renderer _renderer;

    /// <summary>
    /// The references are found in Start, so Update needs a CarBehavior on this object or a parent.
    /// </summary>
    void Start()
    {
        _car = GetComponentInParent<CarBehavior>();
        _renderer = GetComponent<Renderer>();
    }

    void Update()
    {
        float input = _car.Input;

        if (toggleOnlyForward)
        {
            // Player 1 drives forward with negative input, and other players with positive input.
            if (_car.GetPlayer() == 1)
            {
                if (input < -0.1)
                {
                    // Writes enabled only when the value would change.
                    if (!_renderer.enabled)
                    {
                        _renderer.enabled = true;
                    }
                }
                else
                {
                    if (_renderer.enabled)
                    {
                        _renderer.enabled = false;
                    }
                }
            }
            else
            {
                if (input > 0.1)
                {
                    if (!_renderer.enabled)
                    {
                        _renderer.enabled = true;
                    }
                }
                else
                {
                    if (_renderer.enabled)
                    {
                        _renderer.enabled = false;
                    }
                }
            }
        }
        else
        {
            if (input < -0.1f || input > 0.1f)
            {
                if (!_renderer.enabled)
                {
                    _renderer.enabled = true;
                }
            }
            else
            {
                if (_renderer.enabled)
                {
                    _renderer.enabled = false;
                }
            }
        }
    }
}
