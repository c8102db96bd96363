/*
 * Ping-pongs an Image's hue between 0 and 1 using real time, so it keeps cycling while paused, and
 * keeps the image's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHueShifter : MonoBehaviour {
	Image image;
	[SerializeField] private float saturation = 1f;
	[SerializeField] private float speed = 1f;
	[SerializeField] private float strength = 1f;
	
	void Start () {
		image = GetComponent<Image> ();
	}
	
	void Update () {
		Color c = image.color;
		float a = c.a;
		c = Color.HSVToRGB (Mathf.PingPong (Time.realtimeSinceStartup * speed, 1), saturation, strength);
		c.a = a;
		image.color = c;
	}
}
