/*
 * Plays a looping light show: every rate seconds all LEDs are switched off, then those listed in
 * the next pattern are switched on, wrapping back to the first pattern after the last.
 */
using UnityEngine;
using System.Collections;
public class LedLogic : MonoBehaviour
{
	[SerializeField] private SpriteRenderer[] Leds;
	[SerializeField] private string[] Patterns;
	[SerializeField] private float rate = 0.2f;
	// Use this for initialization

	#region MONO METHODS


	void Start()
	{
		StartCoroutine(LedCoroutine());
	}



	#endregion

	private IEnumerator LedCoroutine()
	{
		int n = 0;
		while (true)
		{
			ShutdownAll();
			LightupPattern(n);
			n++;
			if (n >= Patterns.Length)
			{
				n = 0;
			}
			yield return new WaitForSeconds(rate);

		}
	}
	private void ShutdownAll()
	{
		foreach (var led in Leds)
		{
			if (led != null)
				led.enabled = false;
		}
	}
	private void LightupPattern(int n)
	{
		if (Patterns[n] == string.Empty) return;
		// Patterns hold comma-separated 1-based indices, so "1,3" lights Leds[0] and Leds[2]; an
		// empty pattern leaves every LED dark for that step.
		string[] strLeds = Patterns[n].Split(new string[] { "," }, System.StringSplitOptions.None);
		for (int i = 0; i < strLeds.Length; i++)
		{
			string strLed = strLeds[i];
			int ledInd = int.Parse(strLed) - 1;

			if (Leds[ledInd] != null)
			{
				Leds[ledInd].enabled = true;
			}
		}
	}
}
