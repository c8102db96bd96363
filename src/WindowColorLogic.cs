/*
 * Flickers building windows: every _interval seconds one randomly chosen window turns light or
 * dark, and on rare picks turns white and gets a HueShifter component.
 */
using UnityEngine;
using System.Collections.Generic;
public class WindowColorLogic : MonoBehaviour
{

	[SerializeField] private Color _lightColor;
	[SerializeField] private Color _darkColor;
	[SerializeField] private List<SpriteRenderer> _windows = new List<SpriteRenderer>();
	[SerializeField] private float _interval = 0.25f;
	[SerializeField, Range(0, 100)] private float _lightChange = 25;
	private float _discoChange = 0.66f;
	#region MONO METHODS

	void Start()
	{
		InvokeRepeating("ChangeRandomWindow", 0, _interval);
	}



	#endregion
	void ChangeRandomWindow()
	{
		// The int overload of Random.Range excludes its upper bound, so every window, including
		// the last, can be picked.
		SpriteRenderer win = _windows[Random.Range(0, _windows.Count)];

		// _lightChange is a percentage: at 25 a window turns light on about one pick in four.
		win.color = Random.Range(0f, 100f) < _lightChange ? _lightColor : _darkColor;

		// Reset Hue shifter anyway
		if (win.gameObject.GetComponent<HueShifter>() != null ){
			Destroy (win.gameObject.GetComponent<HueShifter>());
		}
		// _discoChange is also a percentage, so only about 0.66 percent of picks turn a window
		// white and add a HueShifter.
		if (Random.Range(0f, 100f) < _discoChange) {
			win.color = Color.white;
			win.gameObject.AddComponent<HueShifter> ();
		}




	}

	#region EDITOR METHODS

	// Runs only in editor
	void Reset()
	{
		// Fill list automatically if not filled manually
		if (_windows.Count < 1)
		{
			SpriteRenderer[] children = transform.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer child in children)
			{
				if (child.gameObject.name == "Window_color")
				{
					_windows.Add(child);
				}
			}
		}
	}
	#endregion
}
