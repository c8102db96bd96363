/*
 * Makes a light flicker at random by briefly swapping its sprite, and the extra light's sprite, to
 * alternate frames. Each frame with no flicker running has a 5 in 1000 chance to start one. The
 * swap lasts flickLength seconds, and then changeBack restores both sprites. nextFlick clears
 * _flicks three times that long afterwards, so flickers start at least 0.13 + 0.39 = 0.52 seconds
 * apart.
 */
using UnityEngine;

public class RandomFramwSwapper : MonoBehaviour
{
    public Sprite swapFrame;

    private Sprite _normal;
    private Sprite _extraNormal;
    private SpriteRenderer _sr;
    private bool _flicks;
    private float changeToFlick = 5f;
    private float flickLength = 0.13f;

    //Flicket datte light
    public SpriteRenderer extraLight;
    public Sprite extraLightSwapFrame;

    void Start()
    {
        _sr = GetComponent<SpriteRenderer>();
        _normal = _sr.sprite;

        if (extraLight != null)
        {
            _extraNormal = extraLight.sprite;
        }
        else
        {
            // If no extra light is assigned, the first child's SpriteRenderer is used, so in that
            // case the object needs a child.
            extraLight = transform.GetChild(0).GetComponent<SpriteRenderer>();
            _extraNormal = extraLight.sprite;
        }
    }

    void Update()
    {
        if (Random.Range(0, 1000) < changeToFlick && !_flicks)
        {
            _flicks = true;
            _sr.sprite = swapFrame;
            if (extraLight != null)
            {
                extraLight.sprite = extraLightSwapFrame;
            }
            Invoke("changeBack", flickLength);
        }
    }

    void changeBack()
    {
        _sr.sprite = _normal;
        if (extraLight != null)
        {
            extraLight.sprite = _extraNormal;
        }
        Invoke("nextFlick", flickLength*3);
    }

    void nextFlick()
    {
        _flicks = false;
    }
}
