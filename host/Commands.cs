/*
 * The typed commands: click <object name or path>, wait <seconds>, key <KeyCode>,
 * axis <name> <value>, button <name> <down|up>, hit <object> <object>, show, quit. Every command
 * but show and quit is followed by one frame, as the player's input arrives between frames.
 * type <input field> <text> types into that field and ends the edit; each URL the game opens is
 * printed as "open <url>", where the device would switch to the browser.
 */
using System;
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
				Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				return true;
			case "click":
				GameObject target = GameObject.Find(rest);
				if (target == null || !ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler)) {
					output.WriteLine("nothing to click: " + rest);
				}
				break;
			case "key":
				Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				break;
			case "axis":
				string[] axis = rest.Split(' ');
				float value = float.Parse(axis[1], CultureInfo.InvariantCulture);
				Input.SetAxis(axis[0], value);
				CrossPlatformInputManager.SetAxis(axis[0], value);
				break;
			case "button":
				string[] button = rest.Split(' ');
				Input.SetButton(button[0], button.Length < 2 || button[1] != "up");
				break;
			case "hit":
				string[] names = rest.Split(' ');
				GameObject a = GameObject.Find(names[0]), b = names.Length > 1 ? GameObject.Find(names[1]) : null;
				if (a == null || b == null || !Physics2D.SimulateContact(a.GetComponent<Collider2D>(), b.GetComponent<Collider2D>())) {
					output.WriteLine("no contact: " + rest);
				}
				break;
			case "type":
				string[] typed = rest.Split(new[] { ' ' }, 2);
				InputField field = GameObject.Find(typed[0])?.GetComponent<InputField>();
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
		return true;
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
	}

	static string Path(Transform transform)
	{
		return transform.parent == null ? "/" + transform.name : Path(transform.parent) + "/" + transform.name;
	}
}
