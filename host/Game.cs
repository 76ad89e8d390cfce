/*
 * Drives the game from a console. Start clears the engine, registers the scene builders, queues
 * scene 0 and runs one frame so that scene gets built. Main then reads commands until input ends
 * or "quit" comes, and passes each one to Run. Run turns a command into input: a button click, the
 * Escape key, joystick axes or a mouse drag. It can also return a report instead. Either way it
 * advances at least one engine frame. Tap and Show search the live objects, and Blocked decides
 * whether a named button could really be pressed.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The start: builds the scenes, loads the loading screen and plays the commands typed one a line, as a
/// player's taps, keys, joystick and mouse. After each command at least one frame runs.
/// </summary>
public static class Game
{
	const string help = "commands: tap NAME, key escape, stick H V, drag DX, wait SECONDS, show, quit";

	public static void Main()
	{
		Start();
		Console.WriteLine(help);
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string reply = Run(line);
			if (reply != "")
				Console.WriteLine(reply);
		}
	}

	public static void Start()
	{
		Engine.Reset();
		Scenes.Register();
		Application.LoadLevel(0);
		// LoadLevel only queues the index, so this frame is what switches scenes and builds the
		// loading screen.
		Engine.Frame();
	}

	// Returns what the command prints.
	public static string Run(string command)
	{
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Words that are not numbers become NaN but still count toward the argument total, so "tap
		// play" gives one NaN and matches "tap 1".
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, out float n) ? n : float.NaN).ToArray();
		string reply = "";
		int frames = 1;
		// The key joins the verb and the argument count, as in "stick 0.5 -1" giving "stick 2". A
		// guard that fails falls through to default, which returns the help line.
		switch (words.FirstOrDefault() + " " + numbers.Length)
		{
			case "tap 1":
				reply = Tap(words[1]);
				break;
			case "key 1" when words[1] == "escape":
				Input.PressKey(KeyCode.Escape);
				break;
			case "stick 2" when !numbers.Contains(float.NaN):
				CrossPlatformInputManager.SetAxis("Horizontal", Math.Clamp(numbers[0], -1, 1));
				CrossPlatformInputManager.SetAxis("Vertical", Math.Clamp(numbers[1], -1, 1));
				break;
			case "drag 1" when !float.IsNaN(numbers[0]):
				Input.Drag(numbers[0]);
				break;
			case "wait 1" when numbers[0] > 0:
				// Converts seconds to frames with the unscaled frame time, so 1 second / 0.02
				// gives 50 frames. A very short wait still runs one frame.
				frames = Math.Max(1, (int)Math.Round(numbers[0] / Time.unscaledDeltaTime));
				break;
			case "show 0":
				reply = Show();
				break;
			default:
				reply = help;
				break;
		}
		for (int i = 0; i < frames; i++)
			Engine.Frame();
		return reply;
	}

	static string Tap(string name)
	{
		// Inactive buttons are included so Blocked can explain why they can't be tapped. The first
		// unblocked match is clicked. Otherwise the reason from the last match tried is returned,
		// or "no button" if no match exists.
		Button[] buttons = Object.FindObjectsOfType<Button>(true).Where(b => b.gameObject.name == name).ToArray();
		string why = "no button " + name;
		foreach (Button button in buttons)
			if ((why = Blocked(button)) == null)
			{
				button.onClick.Invoke();
				return "";
			}
		return why;
	}

	static string Blocked(Button button)
	{
		string name = button.gameObject.name;
		if (!button.gameObject.activeInHierarchy)
			return name + " is not on the screen";
		if (OnHiddenCanvas(button.transform))
			return name + " is on a hidden canvas";
		if (!button.interactable)
			return name + " is locked";
		// An enabled image drawn later on the button's spot lies on it.
		Graphic[] drawn = Object.FindObjectsOfType<Graphic>();
		// If the button has no Image, IndexOf gives -1 and the search starts at the first graphic.
		// Graphics inside the button, such as its icon, never count as covering it.
		Image cover = drawn.Skip(Array.IndexOf(drawn, button.GetComponent<Image>()) + 1).OfType<Image>()
			.FirstOrDefault(i => Shown(i) && !Within(i.transform, button.transform) && Vector3.Distance(i.transform.position, button.transform.position) < 1);
		return cover == null ? null : name + " is covered by " + cover.gameObject.name;
	}

	static bool Within(Transform t, Transform root) => t == root || (t.parent != null && Within(t.parent, root));

	/// <summary>
	/// Walks up to the root, and any disabled Canvas on the way hides t.
	/// </summary>
	static bool OnHiddenCanvas(Transform t) => t != null && (t.GetComponent<Canvas>() is Canvas c && !c.enabled || OnHiddenCanvas(t.parent));

	static bool Shown(Behaviour b) => b.isActiveAndEnabled && !OnHiddenCanvas(b.transform);

	// The scene, the texts, bars and buttons on the screen, the hero, the base and the enemies.
	public static string Show()
	{
		StringBuilder s = new StringBuilder("scene " + Application.loadedLevel);
		foreach (Graphic g in Object.FindObjectsOfType<Graphic>().Where(Shown))
		{
			if (g is Text text && text.text != "")
				s.Append("\ntext " + g.gameObject.name + ": " + text.text);
			// Only images filled below 1 are listed as bars, so plain button images stay out.
			if (g is Image image && image.fillAmount < 1)
				s.Append($"\nbar {g.gameObject.name} {image.fillAmount:0.00}");
		}
		foreach (Button button in Object.FindObjectsOfType<Button>().Where(Shown))
			s.Append("\nbutton " + button.gameObject.name + (button.interactable ? "" : " (locked)"));
		foreach (string tag in new[] { "myPlayer", "Base", "Enemy" })
			foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
			{
				Vector3 p = go.transform.position, f = go.transform.forward;
				s.Append($"\n{go.name} {p.x:0.0} {p.z:0.0}");
				if (tag == "myPlayer")
					s.Append($" facing {Math.Atan2(f.x, f.z) * Mathf.Rad2Deg:0}");
			}
		return s.ToString();
	}
}
