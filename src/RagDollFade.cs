/*
 * Darkens a sprite, fades it out and then destroys its object, all in one coroutine started at
 * Start. After waitBeforeDarkening seconds, the RGB channels fall from 1 toward 0.4 at
 * darkeningSpeed per second, which takes 0.6 seconds at speed 1. After waitBeforeDisappearing more
 * seconds, alpha falls from 1 to 0 over about one second, and then the GameObject is destroyed.
 */
using System.Collections;
using UnityEngine;

public class RagDollFade : MonoBehaviour
{
    [SerializeField]
    private float waitBeforeDarkening = 2f;

    [SerializeField]
    private float darkeningSpeed = 1f;

    [SerializeField]
    private float waitBeforeDisappearing = 3f;

    private void Start()
    {
        StartCoroutine(Fade());
    }

    private IEnumerator Fade()
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        // Starting from white replaces any tint the renderer had before.
        Color color = Color.white;
        yield return new WaitForSeconds(waitBeforeDarkening);

        float darkeningAmount = 1f;
        while(darkeningAmount > 0.4f)
        {
            darkeningAmount -= Time.deltaTime * darkeningSpeed;
            color.r = color.g = color.b = darkeningAmount;
            renderer.color = color;
            yield return null;
        }
        yield return new WaitForSeconds(waitBeforeDisappearing);

        float fadeAmount = 1f;
        while (fadeAmount > 0f)
        {
            fadeAmount -= Time.deltaTime;
            color.a = fadeAmount;
            renderer.color = color;
            yield return null;
        }
        Destroy(gameObject);
    }
}
