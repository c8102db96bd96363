/*
 * The typed commands: click <object name or path>, press/release <object> (a finger down and up),
 * wait <seconds>, key <KeyCode>, axis <name> <value>, button <name> <down|up>, hit <object> <object>,
 * show, quit. Every command but show and quit is followed by one frame, as the player's input
 * arrives between frames; a bad argument prints an error and runs no frame. Application.Quit
 * ends the run as quit does. A path may pick among objects of the same name with #n (show
 * prints such paths). type <input field> <text> types into that field and ends the edit; each URL
 * the game opens is printed as "open <url>", where the device would switch to the browser.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Commands
{
	static int opened;

	public static bool Run(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) {
			return true;
		}
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0]) {
			case "quit":
				return false;
			case "show":
				Show(output);
				return true;
			case "wait":
				if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
					output.WriteLine("not a number of seconds: " + rest);
					return true;
				}
				for (int i = Mathf.RoundToInt(seconds / Time.frameStep); i > 0 && !Application.hasQuit; i--) {
					Engine.Step();
				}
				return !Application.hasQuit;
			case "click":
				GameObject target = Find(rest);
				if (target == null || !ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler)) {
					output.WriteLine("nothing to click: " + rest);
				}
				break;
			case "press":
			case "release":
				GameObject pressed = Find(rest);
				if (pressed == null || !(words[0] == "press" ? ExecuteEvents.Execute(pressed, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler)
						: ExecuteEvents.Execute(pressed, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler))) {
					output.WriteLine("nothing to " + words[0] + ": " + rest);
				}
				break;
			case "key":
				if (!Enum.TryParse(rest, true, out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key)) {
					output.WriteLine("unknown key: " + rest + " (keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode)).Skip(1)) + ")");
					return true;
				}
				Input.SetKeyDown(key);
				break;
			case "axis":
				string[] axis = rest.Split(' ');
				if (axis.Length != 2 || !float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) {
					output.WriteLine("usage: axis <name> <value>");
					return true;
				}
				Input.SetAxis(axis[0], value);
				CrossPlatformInputManager.SetAxis(axis[0], value);
				break;
			case "button":
				string[] button = rest.Split(' ');
				if (rest == "" || button.Length > 2 || button.Length == 2 && button[1] != "up" && button[1] != "down") {
					output.WriteLine("usage: button <name> [down|up]");
					return true;
				}
				Input.SetButton(button[0], button.Length < 2 || button[1] != "up");
				break;
			case "hit":
				string[] names = rest.Split(' ');
				GameObject a = Find(names[0]), b = names.Length > 1 ? Find(names[1]) : null;
				if (a == null || b == null || !Physics2D.SimulateContact(a.GetComponent<Collider2D>(), b.GetComponent<Collider2D>())) {
					output.WriteLine("no contact: " + rest);
				}
				break;
			case "type":
				string[] typed = rest.Split(new[] { ' ' }, 2);
				InputField field = Find(typed[0])?.GetComponent<InputField>();
				if (field == null) {
					output.WriteLine("nothing to type into: " + typed[0]);
					break;
				}
				field.text = typed.Length > 1 ? typed[1] : "";
				field.onEndEdit.Invoke(field.text);
				break;
			default:
				output.WriteLine("unknown command: " + words[0]);
				return true;
		}
		Engine.Step();
		opened = Math.Min(opened, Application.openedURLs.Count);
		foreach (string url in Application.openedURLs.Skip(opened)) {
			output.WriteLine("open " + url);
		}
		opened = Application.openedURLs.Count;
		return !Application.hasQuit;
	}

	/// <summary>
	/// GameObject.Find, where a name may end in #n: the n-th active object of that name among its
	/// siblings (or the scene's roots), counted from 1.
	/// </summary>
	public static GameObject Find(string path)
	{
		if (!path.Contains("#")) {
			return GameObject.Find(path);
		}
		Transform found = null;
		foreach (string part in path.Trim('/').Split('/')) {
			int mark = part.LastIndexOf('#');
			string name = mark < 0 ? part : part.Substring(0, mark);
			int.TryParse(mark < 0 ? "1" : part.Substring(mark + 1), out int n);
			found = Named(found == null ? Roots() : found.Cast<Transform>(), name).ElementAtOrDefault(n - 1);
			if (found == null) {
				return null;
			}
		}
		return found.gameObject;
	}

	static IEnumerable<Transform> Roots()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
	}

	static IEnumerable<Transform> Named(IEnumerable<Transform> transforms, string name)
	{
		return transforms.Where(t => t.name == name && t.gameObject.activeInHierarchy);
	}

	/// <summary>
	/// The renderer's stand-in: prints the active texts, images and buttons, each with the path
	/// that click takes.
	/// </summary>
	public static void Show(TextWriter output)
	{
		foreach (Graphic graphic in UnityEngine.Object.FindObjectsOfType<Graphic>().OrderBy(g => Path(g.transform))) {
			if (graphic is Text text && !string.IsNullOrEmpty(text.text)) {
				output.WriteLine("text   " + Path(text.transform) + ": " + text.text);
			}
			else if (graphic is Image image && image.sprite != null) {
				output.WriteLine("image  " + Path(image.transform) + ": " + image.sprite.name);
			}
		}
		foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.IsInteractable())) {
			output.WriteLine("button " + Path(button.transform));
		}
		foreach (EventTrigger trigger in UnityEngine.Object.FindObjectsOfType<EventTrigger>().Where(t => t.isActiveAndEnabled)) {
			output.WriteLine("press  " + Path(trigger.transform));
		}
		foreach (CarBehavior car in UnityEngine.Object.FindObjectsOfType<CarBehavior>()) {
			output.WriteLine("car    " + UniquePath(car.transform) + ": player " + car.GetPlayer() + (car.AIControlled ? " (AI)" : "") + (car.alive ? "" : ", dead")
				+ ", steering " + (car.Input + 0f).ToString(CultureInfo.InvariantCulture));
		}
		foreach (Collider2D collider in UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled)) {
			output.WriteLine("hit    " + UniquePath(collider.transform));
		}
	}

	/* The path that Find takes back to this very object: #n marks it among active objects of the same name. */
	static string UniquePath(Transform transform)
	{
		string parent = transform.parent == null ? "" : UniquePath(transform.parent);
		Transform[] named = Named(transform.parent == null ? Roots() : transform.parent.Cast<Transform>(), transform.name).ToArray();
		return parent + "/" + transform.name + (named.Length > 1 ? "#" + (Array.IndexOf(named, transform) + 1) : "");
	}

	static string Path(Transform transform)
	{
		return transform.parent == null ? "/" + transform.name : Path(transform.parent) + "/" + transform.name;
	}
}
