/*
 * Shows exhaust particles while the car's Input passes 0.1 in the chosen direction: forward reacts
 * to Input below -0.1, backward to Input above 0.1. Without useAlphaFade, the start color's alpha
 * and any trails switch on or off at once. With it, LerpAlpha moves alpha gradually between
 * minAlpha and maxAlpha. Only the start color changes, so particles already emitted keep their
 * alpha.
 */
using UnityEngine;

public class controlParticlesByGasPedal : MonoBehaviour {
	public CarBehavior car;
	public bool forward = true;
	public bool backward = false;

	private ParticleSystem _particleSystem;
	private ParticleSystem.EmissionModule _particles;
	private Color _origcolor;
	private ParticleSystem.TrailModule _trails;
	public bool useAlphaFade = false;
	public float minAlpha = 0.0f;
	public float maxAlpha = 1.0f;
	public float appearSpeed = 1.0f;
	public float fadeSpeed = 1.0f;

	private float _alpha = 0.0f;

	private bool _hasTrails = false;
	// Use this for initialization
	void Start () {
		_particleSystem = GetComponent<ParticleSystem>();
		_origcolor = _particleSystem.startColor;
		// A missing car logs an error and removes only this component, so Update never runs
		// without a car.
		if (car == null) {
			car = GetComponentInParent<CarBehavior>();
			if (car == null) {
				Debug.LogError("PARTICLE SCRIPT CANNOT FIND CAR BEHAVIOUR! JAAAANE!");
				Destroy(this);
				return;
			}
		}
		if (GetComponent<ParticleSystemRenderer>().trailMaterial != null) {
			_trails = _particleSystem.trails;
			_hasTrails = true;
		}

		// For player 2 the two flags swap, so the same Input sign selects the opposite direction.
		if (car.GetPlayer() == 2) {
			bool temp = backward;
			backward = forward;
			forward = temp;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!useAlphaFade) {
			if ((forward && car.Input < -0.1f) || (backward && car.Input > 0.1f)) {
				_particleSystem.startColor = new Color(_origcolor.r, _origcolor.g, _origcolor.b, _origcolor.a);
				if (_hasTrails) {
					_trails.enabled = true;
				}
			} else {
				_particleSystem.startColor = new Color(_origcolor.r, _origcolor.g, _origcolor.b, 0.0f);
				if (_hasTrails) {
					_trails.enabled = false;
				}
			}
		} else { // aka useAlphaFade
			if ((forward && car.Input < -0.1f) || (backward && car.Input > 0.1f)) {
				LerpAlpha(1);
			} else {
				LerpAlpha(-1);
			}
		}
	}

	private void LerpAlpha(int dir)
	{
		if (dir == 1) {
			// With appearSpeed 1, alpha goes from 0 to 1 in one second; fadeSpeed sets the way
			// back, and both are clamped to the min and max.
			_alpha += Time.deltaTime * appearSpeed;
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		} else {
			_alpha -= Time.deltaTime * fadeSpeed;
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		}
		_particleSystem.startColor = new Color(_origcolor.r, _origcolor.g, _origcolor.b, _alpha);
	}
}
