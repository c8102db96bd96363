/*
 * Drives a sprite's alpha in one of two modes. PingPong keeps it pulsing between minAlpha and
 * full. FadeOut waits waitTime, then fades linearly to zero over fadeTime. Setting FadeMode to
 * FadeOut resets both timers and captures the current alpha, so each fade starts from what is on
 * screen.
 */
using UnityEngine;

public class SpriteRendererAlphaFade : MonoBehaviour
{

	public float fadeDuration = 1f;
	public float waitTime = 1f;
	public float fadeTime = 1f;
	public float minAlpha;
	public float fadeDurationVariance;

	private SpriteRenderer _spriteRenderer;
	private float _alpha;
	private Color _origColor;

	private Mode _fadeMode;
	public Mode FadeMode
	{ 
	    get { return _fadeMode; }
	
	    set
	    {
	        _fadeMode = value;
	        if (_fadeMode == Mode.FadeOut)
	        {
	            _waitTimer = waitTime;
	            _fadeTimer = fadeTime;
	            _startFadeTime = fadeTime;
	            // Before Awake has found the renderer, the fade starts from alpha 1.
	            if (_spriteRenderer != null)
	            {
                    _startAlpha = _spriteRenderer.color.a;
	            }
                else
                {
                    _startAlpha = 1;
                }
	        }
	    } 
	}
	private float _fadeTimer;
	private float _waitTimer;
	private float _startFadeTime;
	private float _startAlpha;

    private Renderer _renderer;
	
	void Awake ()
    {
	    // Randomised once per object, so pulses with variance drift out of step.
	    fadeDuration += Random.Range(-fadeDurationVariance, fadeDurationVariance);
	    _spriteRenderer = GetComponent<SpriteRenderer>();
        _origColor = _spriteRenderer.color;
	}
	
	void Update ()
	{
	    if (_fadeMode == Mode.PingPong)
	    {
            float alpha = Mathf.PingPong(Time.time, fadeDuration) / fadeDuration;
            // With fadeDuration 1, minAlpha 0.2 and Time.time 1.25, PingPong gives 0.75, so alpha
            // is 0.2 + 0.8 × 0.75 = 0.8.
            _alpha = Mathf.Lerp(minAlpha, 1, alpha);
            Color color = _spriteRenderer.color;
            _spriteRenderer.color = new Color(color.r, color.g, color.b, _alpha);
            
        }
        else if (_fadeMode == Mode.FadeOut)
        {
                if (_waitTimer > 0)
                {
                    _waitTimer -= Time.deltaTime;
                }
                else if (_fadeTimer > 0f)
                {
                    _fadeTimer -= Time.deltaTime;
                    if (_fadeTimer < 0f)
                    {
                        _fadeTimer = 0;
                    }
                    // With fadeTime 1 and start alpha 0.8, 0.5 s into the fade gives 0.5 / 1 × 0.8
                    // = 0.4; clamping the timer at zero makes the last frame fully transparent.
                    _alpha = _fadeTimer / _startFadeTime * _startAlpha;
                    Color color = _spriteRenderer.color;
                    _spriteRenderer.color = new Color(color.r, color.g, color.b, _alpha);
                }
        }
	}

    public enum Mode
    {
        PingPong,
        FadeOut
    }
}
