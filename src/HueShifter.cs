/*
 * Cycles the colour of this object's sprite through the hues, one full turn every cycleTime
 * seconds, at full saturation and brightness, keeping its alpha.
 */
using UnityEngine;

public class HueShifter : MonoBehaviour
{
	public float cycleTime = 2f;

	SpriteRenderer _renderer;
	float _hue;

	void Start()
	{
		_renderer = GetComponent<SpriteRenderer>();
	}

	void Update()
	{
		_hue = Mathf.Repeat(_hue + Time.deltaTime / cycleTime, 1f);
		var color = Color.HSVToRGB(_hue, 1f, 1f);
		color.a = _renderer.color.a;
		_renderer.color = color;
	}
}
