// Stand-in for the Unity engine (UnityEngine.InputLegacyModule): keys, buttons and axes that the host sets from typed
// commands through the stand-in-only setters (no touch screen: no touches); a press counts as "down" in the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27, E = 101, H = 104, S = 115 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly Dictionary<KeyCode, int> keyDownFrame = new Dictionary<KeyCode, int>();
		static readonly Dictionary<string, int> buttonDownFrame = new Dictionary<string, int>();
		static readonly HashSet<string> buttonsHeld = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKeyDown(KeyCode key) => keyDownFrame.TryGetValue(key, out int f) && f == Time.frameCount;
		public static bool GetButton(string buttonName) => buttonsHeld.Contains(buttonName);
		public static bool GetButtonDown(string buttonName) => buttonDownFrame.TryGetValue(buttonName, out int f) && f == Time.frameCount;
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];

		// Stand-in only: the host's input.
		public static void SetKeyDown(KeyCode key) => keyDownFrame[key] = Time.frameCount + 1;
		public static void SetButton(string buttonName, bool pressed)
		{
			if (pressed && buttonsHeld.Add(buttonName)) buttonDownFrame[buttonName] = Time.frameCount + 1;
			if (!pressed) buttonsHeld.Remove(buttonName);
		}
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		internal static void Reset() { touches.Clear(); keyDownFrame.Clear(); buttonDownFrame.Clear(); buttonsHeld.Clear(); axes.Clear(); }
	}
}
