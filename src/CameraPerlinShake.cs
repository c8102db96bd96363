/*
 * Shakes the camera vertically by bouncing an offset between plus and minus the current value of
 * an animation curve, which serves as a fading amplitude. Every entry point stops any running
 * shake, resets the offset and starts shakeRoutine. A preset name with no match falls back to the
 * default shake. The resting position is captured once and reused until BaseScene's RoundStarted
 * event stops shaking and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CameraPerlinShake : MonoBehaviour {

	public AnimationCurve curve;
	public AnimationCurve curve2;
	public bool screenShakeEnabled = true;
	public float defaultStrength = 20;
	public float defaultSpeed = 20;
	public float defaultLength = 2;
	private float _position = 0;
	private float side = -1f;

	private bool _originalSet = false;
	private float _time = 0f;
	private Transform _transform;

    /// <summary>
    /// Presets are matched by exact name, and the first match wins.
    /// </summary>
    [SerializeField] private List<ShakePreset> ShakePresets = new List<ShakePreset>();
    [System.Serializable]
    private class ShakePreset
    {
        public string name = string.Empty;
        public float strentgh = 4;
        public float speed = 66;
        public float length = 0.5f;
        public AnimationCurve curve;
    }

	void Start()
	{
		_transform = this.transform;
	}

	void OnEnable()
	{
		BaseScene.GameStateChanged += new BaseScene.GameStateChangedEventHandler(GameStateChanged);
	}

	void OnDisable()
	{
		BaseScene.GameStateChanged -= new BaseScene.GameStateChangedEventHandler(GameStateChanged);
	}

	public void shakeScreen()
	{
		if (!screenShakeEnabled) {
			return;
		}
		StopAllCoroutines ();
		_position = 0;
		StartCoroutine (shakeRoutine (defaultLength, defaultSpeed, defaultStrength, curve));
	}

	public void shakeScreenWithCustomStrength(float length, float speed, float strength, int useCurve = 0)
    {
		if (!screenShakeEnabled) {
			return;
		}
		StopAllCoroutines ();
		_position = 0;
		if (useCurve == 0) {
			StartCoroutine (shakeRoutine (length, speed, strength, curve));
		} else {
			StartCoroutine (shakeRoutine (length, speed, strength, curve2));
		}

    }

	public void shakeScreenWithCustomCurve(float length, float speed, float strength, AnimationCurve shakeCurve)
    {
		if (!screenShakeEnabled) {
			return;
		}
		StopAllCoroutines ();
		_position = 0;
		StartCoroutine (shakeRoutine (length, speed, strength, shakeCurve));
    }

    public void ShakeWithPreset(string presetName)
    {
        foreach(ShakePreset preset in ShakePresets)
        {
            if (presetName == preset.name)
            {
                shakeScreenWithCustomCurve(preset.length, preset.speed, preset.strentgh, preset.curve);
                return;
            }
        }
        //if this preset was not found, use default screenshake
        shakeScreen();
    }

	/// <summary>
	/// This only stops the routine and clears the flag; the camera keeps whatever position it had
	/// at that moment.
	/// </summary>
	private void GameStateChanged(GameStateEvent gameStateEvent)
    {
		switch (gameStateEvent) {
		case GameStateEvent.RoundStarted:
            StopAllCoroutines();
			_originalSet = false;
			break;
		}
	}

	IEnumerator shakeRoutine(float length, float speed, float strength, AnimationCurve c)
	{
		// Capturing the origin only once stops a shake that interrupts another from treating the
		// displaced camera as its home.
		if (!_originalSet) {
			_originalPos = transform.position;
			_originalSet = true;
		}
		_time = 0;
		// _time grows by unscaled time divided by length, so a shake lasts length real seconds
		// even when time is scaled. The offset moves by curve value × dt × speed and reverses at
		// ±curve value; with speed 20, value 1 and 0.02 s frames, it moves 0.4 per frame and turns
		// after about three frames. The camera's y is origin + offset × strength, and side carries
		// over between shakes.
		while (_time < 1) {
			_time += Time.unscaledDeltaTime / length;
			float yieldResult = 0;
			float pos = c.Evaluate (_time);
			_position += pos * Time.unscaledDeltaTime * side * speed;
			if (_position > pos) {
				side = -side;
				_position = pos;
			}
			if (_position < -pos) {
				side = -side;
				_position = -pos;
			}
			yieldResult = _position;
			Vector3 newPos = transform.position;
			newPos.y = _originalPos.y + (_position * strength);
			transform.position = newPos;
			yield return null;
		}
		transform.position = _originalPos;
	}
}
