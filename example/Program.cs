// The host's part of Unity on a console: loads the main menu, then takes a command a line and runs frames of 0.02 s.
// After each command it prints the scene's name and each active text as "name: text".
// The game's Debug.Log and the stand-in services write to standard error.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {

	public const float FRAME = 0.02f;
	const string USAGE = "commands: click METHOD, tilt X Z, fire, wait SECONDS";

	public static void Main () {
		Scenes.Register ();
		SceneManager.LoadScene ("main_menu");
		// One frame runs before the first screen, as after every command.
		Engine.Step (FRAME);
		Console.WriteLine (Screen ());
		string line;
		// Stops at the end of input, or as soon as a frame has requested quitting.
		while (!Engine.quitRequested && (line = Console.ReadLine ()) != null) {
			// Blank or all-space lines are skipped: splitting them leaves no words, and Run reads
			// words[0].
			if (line.Trim ().Length > 0) {
				Console.WriteLine (Run (line));
			}
		}
	}

	// one command, then one frame ("wait" runs as many as its seconds take); returns the screen
	public static string Run (string line) {
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		float x = 0, z = 0;
		switch (words [0]) {
		case "click":
			if (words.Length < 2) {
				return USAGE;
			}
			if (!Click (words [1])) {
				return "no button " + words [1] + " here";
			}
			break;
		case "tilt":
			if (words.Length < 3 || !Number (words [1], out x) || !Number (words [2], out z)) {
				return USAGE;
			}
			Input.acceleration = new Vector3 (x, 0, z);
			break;
		case "fire":
			Input.Press (KeyCode.Space);
			break;
		case "wait":
			if (words.Length < 2 || !Number (words [1], out x)) {
				return USAGE;
			}
			// 50 frames a second: "wait 1" runs 50 and "wait 0.5" runs 25. Anything under half a
			// frame, or negative, runs none.
			frames = (int)Math.Round (x / FRAME);
			break;
		default:
			return USAGE;
		}
		// If a frame requests quitting, the rest of a wait is dropped.
		for (int i = 0; i < frames && !Engine.quitRequested; i++) {
			Engine.Step (FRAME);
		}
		return Screen ();
	}

	// the public method of that name with no arguments, on the active scene's behaviours first, then on the kept ones
	static bool Click (string method) {
		// Sorting on the bool puts false first, so the active scene is searched before
		// DontDestroyOnLoad. The sort is stable, so Engine.Objects order decides within each
		// group, and only the first match is invoked.
		var behaviours = Engine.Objects.Where (o => o.activeInHierarchy).OrderBy (o => o.scene.name == "DontDestroyOnLoad")
			.SelectMany (o => o.GetComponents<MonoBehaviour> ()).ToList ();
		foreach (MonoBehaviour b in behaviours) {
			// DeclaredOnly skips inherited methods. Type.EmptyTypes matches only an overload
			// without parameters.
			MethodInfo button = b.GetType ().GetMethod (method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
			if (button != null) {
				button.Invoke (b, null);
				return true;
			}
		}
		return false;
	}

	static bool Number (string word, out float number) {
		// Invariant culture, so "0.5" parses the same under any system locale.
		return float.TryParse (word, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
	}

	public static string Screen () {
		var screen = new StringBuilder ("scene: " + SceneManager.GetActiveScene ().name);
		// Lines follow Engine.Objects order. An inactive text leaves no line.
		foreach (GameObject go in Engine.Objects.Where (o => o.activeInHierarchy && o.GetComponent<Text> () != null)) {
			screen.Append ("\n" + go.name + ": " + go.GetComponent<Text> ().text);
		}
		return screen.ToString ();
	}
}
