/*
 * Drives the stub engine as a text console. Start registers both scenes and the prefab builders,
 * runs the first second of frames and prints the screen. Each later Do call turns one typed line
 * into input or a control's action, runs a frame and prints again. Print compares a fresh Snapshot
 * against what the last print showed, so only differences appear.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for the game's scripts: registers the scenes and prefabs, runs the frames,
/// turns typed commands into a player's presses and clicks, and prints what changed on screen.
/// </summary>
public partial class Game
{
	/// <summary>
	/// Each screen line's value as of the last Print, keyed by object name; Print replaces it
	/// whole, so a line that vanishes and later returns counts as new.
	/// </summary>
	Dictionary<string, string> shown = new Dictionary<string, string>();

	/// <summary>
	/// A new run of the program: loads scene 0, whose Preloader loads scene 1, and runs a second.
	/// </summary>
	public void Start()
	{
		Engine.Reset();
		Engine.AddScene(0, "Preloader", BuildLoadingScene);
		Engine.AddScene(1, "Game", BuildGameScene);
		AddPrefabs();
		SceneManager.LoadScene(0);
		// Engine.Frame builds a pending scene only at its end, so two frames let the loading scene
		// be built and then its behaviours start.
		Engine.Frame();
		Engine.Frame();
		Print();
		// Tops the run up to one second: at 50 frames a second this is 0.96 s, which Run rounds to
		// 48 frames, making 50 with the two above.
		Engine.Run(1f - 2f / Engine.frameRate);
		Print();
	}

	/// <summary>
	/// Carries out one command and prints what changed; false once the game has quit.
	/// </summary>
	public bool Do(string line)
	{
		// Splitting without empty entries and rejoining with single spaces lets "  buy   CPU "
		// match the table key "buy CPU".
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string command = string.Join(" ", words);
		float x, y;
		List<KeyValuePair<Component, Action>> controls;
		if (words.Length == 0)
			return true;
		// The time is parsed culture-independently, so "wait 0.5" is half a second; a wait runs
		// its own frames instead of the single one other commands take.
		if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
		{
			Engine.Run(x);
		}
		else
		{
			if (command == "click")
				Click(Screen.width / 2f, Screen.height / 2f);
			else if (words[0] == "click" && words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y))
				Click(x, y);
			else if (command == "esc")
				Input.PressKey("escape");
			else if (words[0] == "key" && words.Length == 2)
				Input.PressKey(words[1].ToLowerInvariant());
			else if (commands.TryGetValue(command, out controls))
				Press(controls);
			else
			{
				// An unknown command runs no frame and skips Print, so game time stands still.
				Console.WriteLine("unknown command: " + command);
				return true;
			}
			Engine.Frame();
		}
		Print();
		return !Application.quitRequested;
	}

	static void Click(float x, float y)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.PressMouseButton(0);
	}

	/// <summary>
	/// A player can press only a control that is active, interactable and on a canvas on screen.
	/// </summary>
	static void Press(List<KeyValuePair<Component, Action>> controls)
	{
		// Controls are tried in registration order and only the first usable one acts; "menu" is
		// on the Achievements, Store and HUD back buttons, and the one on the visible canvas
		// answers.
		foreach (KeyValuePair<Component, Action> control in controls)
		{
			Button button = control.Key as Button;
			if (control.Key.gameObject.activeInHierarchy && (button == null || button.interactable) && OnScreen(control.Key.transform))
			{
				control.Value();
				return;
			}
		}
		Console.WriteLine("(" + controls[0].Key.name + " is not on screen)");
	}

	static bool OnScreen(Transform t)
	{
		// The nearest canvas above, the object itself included, decides through its Animator's
		// Enabled flag; objects under no canvas, like the core, count as on screen.
		for (; t != null; t = t.parent)
			if (t.GetComponent<Canvas>() != null)
				return t.GetComponent<Animator>().GetBool("Enabled");
		return true;
	}

	/// <summary>
	/// Prints each line of the screen that changed (a new line only when it shows something), then
	/// the sounds and particle effects played since the last print.
	/// </summary>
	void Print()
	{
		var now = new Dictionary<string, string>();
		foreach (KeyValuePair<string, string> line in Snapshot())
		{
			string before;
			// A known line prints when its value changed; a new one prints unless it is "hidden",
			// so hidden objects stay silent at first.
			if (shown.TryGetValue(line.Key, out before) ? before != line.Value : line.Value != "hidden")
				Console.WriteLine(line.Key + ": " + line.Value);
			now[line.Key] = line.Value;
		}
		shown = now;
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>(true))
		{
			foreach (AudioClip clip in source.played)
				Console.WriteLine("sound: " + clip.name + (source.mute ? " (muted)" : ""));
			source.played.Clear();
		}
		var effects = new SortedDictionary<string, int>();
		foreach (ParticleSystem effect in UnityEngine.Object.FindObjectsOfType<ParticleSystem>(true))
		{
			// Copies are named with "(Clone)", so stripping it pools every copy of a prefab: three
			// Sparks clones played once each print "Sparks x3".
			string name = effect.name.Replace("(Clone)", "");
			int count;
			effects.TryGetValue(name, out count);
			effects[name] = count + effect.played;
			effect.played = 0;
		}
		foreach (KeyValuePair<string, int> effect in effects)
			if (effect.Value > 0)
				Console.WriteLine("particles: " + effect.Key + " x" + effect.Value);
	}

	List<KeyValuePair<string, string>> Snapshot()
	{
		var lines = new List<KeyValuePair<string, string>>();
		foreach (GUITexture texture in UnityEngine.Object.FindObjectsOfType<GUITexture>(true))
			Add(lines, texture.name, texture.enabled ? "shown" : "hidden");
		if (Cursor.texture)
			Add(lines, "Cursor", Cursor.texture.name);
		// Until the game scene has set controller, only the loading screen's lines exist;
		// everything below needs that scene's objects.
		if (!controller)
			return lines;
		Add(lines, "Main Camera", CameraState());
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>(true))
			Add(lines, source.name, "volume " + source.volume.ToString("0.00") + (source.mute ? ", muted" : ""));
		foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>(true))
		{
			bool enabled = canvas.GetComponent<Animator>().GetBool("Enabled");
			Add(lines, canvas.name, enabled ? "shown" : "hidden");
			if (enabled)
				foreach (Transform child in canvas.transform)
					Describe(child.gameObject, lines);
		}
		// The turn angle is 2·acos(|w|): |w| picks the shorter of the two equal turns (0 to 180),
		// and Min keeps acos defined if w rounds past 1. For w = 0.7071 this is 2·45 = 90 degrees.
		int angle = (int)Math.Round(2 * Math.Acos(Math.Min(1, Math.Abs(core.transform.rotation.w))) * 180 / Math.PI);
		Add(lines, "Core", "colour " + core.GetComponent<Renderer>().material.color + ", turned " + angle + " degrees");
		GameObject grid = controller.grid;
		Add(lines, "Grid", "scrolling " + grid.GetComponent<ScrollGrid>().speed + " a frame, offset " + grid.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y.ToString("0.00"));
		foreach (string kind in kinds)
		{
			int active = 0;
			string first = "";
			foreach (Transform miner in miners.transform)
			{
				if (miner.tag != kind || !miner.gameObject.activeInHierarchy)
					continue;
				Animator animator = miner.GetComponent<Animator>();
				if (active++ == 0)
					first = ", first at " + miner.position + (animator != null ? ", clip speed " + animator.speed.ToString("0.00") : "");
			}
			Add(lines, kind + " miners", active + " active" + first);
		}
		return lines;
	}

	/// <summary>
	/// Where the main camera's Animator has it: "Main Menu", "Overview" or "gameplay".
	/// </summary>
	public static string CameraState()
	{
		Animator camera = Camera.main.GetComponent<Animator>();
		return camera.GetBool("Main Menu") ? "Main Menu" : camera.GetBool("Overview") ? "Overview" : "gameplay";
	}

	static void Describe(GameObject gameObject, List<KeyValuePair<string, string>> lines)
	{
		var parts = new List<string>();
		Text text = gameObject.GetComponent<Text>();
		Image image = gameObject.GetComponent<Image>();
		Button button = gameObject.GetComponent<Button>();
		Animator animator = gameObject.GetComponent<Animator>();
		// An inactive object is reported only as "hidden" and its children aren't visited.
		if (!gameObject.activeInHierarchy)
			parts.Add("hidden");
		else
		{
			if (text != null)
				parts.Add("\"" + text.text.Replace("\n", " / ") + "\"");
			// Shown only if enabled and, with an Animator, its Show flag set; the sprite is named
			// only when it differs from the object's name, and the colour only when not white,
			// both compared as text.
			if (image != null)
				parts.Add((image.enabled && (animator == null || animator.GetBool("Show")) ? "shown" : "hidden") + (image.sprite != null && image.sprite.name != gameObject.name ? ", " + image.sprite.name : "") + (image.color.ToString() != Color.white.ToString() ? ", colour " + image.color : ""));
			if (button != null && image == null)
				parts.Add(button.interactable ? "button" : "button, not interactable");
			// Children are added before their parent's own line, and are listed even when the
			// parent itself has nothing to report.
			foreach (Transform child in gameObject.transform)
				Describe(child.gameObject, lines);
		}
		if (parts.Count > 0)
			Add(lines, gameObject.name, string.Join(", ", parts));
	}

	static void Add(List<KeyValuePair<string, string>> lines, string key, string value)
	{
		lines.Add(new KeyValuePair<string, string>(key, value));
	}
}
