/*
 * Runs the game from the console. It registers scenes and prefabs, resolves the scene named on the
 * command line, prints every game and GUI event, then executes one command per input line until
 * input ends or quit is typed. Commands seed the random generator, advance time, dump the visible
 * texts and word-game state, send a message to a named object, or tap letter tiles by their screen
 * position. Main returns 2 for an unknown scene, 1 after quit, and 0 when input runs out.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The example host: does the engine's part (builds the scene asked for, runs frames) and feeds
/// commands typed on standard input as touches and button presses.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Register();
		string scene = Scenes.SceneFor(args);
		if(scene == null)
		{
			Console.Error.WriteLine("usage: <tutorial | level N | phased N | boss N | survival | levelselect | story | leaderboard | androidleaderboard>");
			return 2;
		}
		PrintEvents(Console.Out);
		// A level or story chapter is entered as the level select enters it, so the profile knows which one is played.
		GameMap map = GameMap.GetInstance();
		// Searches the map's level indices 0 to GetMaxLevel for this scene name. -1 means no level
		// maps to it, and the scene is then loaded directly.
		int entry = Enumerable.Range(0, map.GetMaxLevel() + 1).FirstOrDefault(i => map.GetSceneName(i) == scene, -1);
		if(entry >= 0 && scene != "LevelSelect") GameController.GetInstance().LoadMapLevel(entry);
		else EngineHost.LoadScene(scene);
		string line;
		while((line = Console.ReadLine()) != null)
			if(!Execute(line, Console.Out)) return 1;
		return 0;
	}

	/// <summary>Prints each game and GUI event as it is dispatched.</summary>
	public static void PrintEvents(TextWriter output)
	{
		GameEventManager.OnEvent += e => output.WriteLine(Describe(e));
		GUIEventManager.OnClicked += e => output.WriteLine(Describe(e));
	}

	static string Describe(GameEvent e)
	{
		object a = e.GetAction();
		// Weapon actions print as their prefab path and engine objects as their name. A destroyed
		// engine object prints as empty, through the engine's overloaded null check; anything else
		// prints via ToString. TrimEnd drops the trailing space when the action is null.
		string action = a is WeaponClickAction w ? w.weaponPrefab : a is UnityEngine.Object o ? (o == null ? "" : o.name) : a?.ToString();
		return string.Format("event {0} {1} {2} {3}", e.GetName(), e.GetValue(), e.GetID(), action).TrimEnd();
	}

	public static bool Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0) return true;
		string arg = words.Length > 1 ? words[1] : "";
		switch(words[0])
		{
			// An empty or malformed argument makes int.Parse or float.Parse throw, and nothing
			// here catches it.
			case "seed": UnityEngine.Random.InitState(int.Parse(arg)); break;
			case "wait": EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "show": Show(output); break;
			case "press":
				// the Nth active object of that name, in the order the scene made them
				GameObject target = EngineHost.Objects.Where(g => g.name == arg && g.activeInHierarchy).ElementAtOrDefault(words.Length > 3 ? int.Parse(words[3]) - 1 : 0);
				Button button = target?.GetComponent<Button>();
				// A missing message word is reported as "no" plus the name. A Button that is not
				// interactable blocks the message. One frame is stepped in every case.
				if(target == null || words.Length < 3) output.WriteLine("no " + arg);
				else if(button != null && !button.interactable) output.WriteLine(arg + " is not interactable");
				else target.SendMessage(words[2]);
				EngineHost.Step();
				break;
			// Each character of the argument is upper-cased and tapped in turn from the selection
			// row. Untap instead treats the whole argument as one letter to take back from the
			// word area.
			case "type": foreach(char c in arg.ToUpperInvariant()) Tap(c.ToString(), TileTouchState.INSELECTION, output); break;
			case "untap": Tap(arg.ToUpperInvariant(), TileTouchState.INWORD, output); break;
			case "quit": return false;
			default: output.WriteLine("unknown command " + words[0]); break;
		}
		return true;
	}

	/// <summary>One touch on the tile showing the letter: down in one frame, up in the next.</summary>
	static void Tap(string letter, TileTouchState state, TextWriter output)
	{
		// Tiles are ordered left to right, so when a letter repeats, the leftmost playable,
		// non-animating tile in that state is chosen.
		LetterTile tile = Tiles().FirstOrDefault(t => t.touchState == state && t.currentLetter == letter && t.IsPlayable() && !t.animating);
		if(tile == null) { output.WriteLine("no tile " + letter); return; }
		Vector2 screen = Camera.main.WorldToScreenPoint(tile.transform.position);
		EngineHost.Touch(screen, TouchPhase.Began);
		EngineHost.Step();
		EngineHost.Touch(screen, TouchPhase.Ended);
		// After the release, time runs 0.6 before the next command is read.
		EngineHost.Run(0.6f);
	}

	static LetterTile[] Tiles() => UnityEngine.Object.FindObjectsOfType<LetterTile>().OrderBy(t => t.transform.position.x).ToArray();

	static void Show(TextWriter output)
	{
		var texts = EngineHost.Objects.Where(g => g.activeInHierarchy).SelectMany(g =>
			g.GetComponents<Text>().Select(t => (g.name, t.text))
			.Concat(g.GetComponents<TextMesh>().Select(t => (g.name, t.text)))
			.Concat(g.GetComponents<GUIText>().Select(t => (g.name, t.text))))
			.Where(t => !string.IsNullOrEmpty(t.text) && !(t.Item1.StartsWith("tile")))
			.OrderBy(t => t.Item1, StringComparer.Ordinal);
		foreach(var (name, text) in texts) output.WriteLine(name + ": " + text.Replace("\r\n", " ").Trim());
		Barrier barrier = UnityEngine.Object.FindObjectOfType<Barrier>();
		if(barrier != null) output.WriteLine("barrier strength: " + barrier.strength.ToString("0.#", CultureInfo.InvariantCulture));
		LetterTile[] tiles = Tiles();
		if(tiles.Length > 0)
		{
			output.WriteLine("selection: " + string.Join(" ", tiles.Where(t => t.touchState == TileTouchState.INSELECTION)
				.Select(t => t.currentLetter == "" ? "_" : t.disabled ? t.currentLetter.ToLower() : t.currentLetter)));
			output.WriteLine("word: " + string.Concat(tiles.Where(t => t.touchState == TileTouchState.INWORD).OrderBy(t => t.dropZoneId).Select(t => t.currentLetter)));
		}
		// Probes weaponQueue_0 to weaponQueue_4, skips any that are missing, and prints _ for an
		// empty slot.
		var queue = Enumerable.Range(0, 5).Select(i => GameObject.Find("weaponQueue_" + i)?.GetComponent<SpriteRenderer>()).Where(q => q != null).ToArray();
		if(queue.Length > 0) output.WriteLine("weapon queue: " + string.Join(" ", queue.Select(q => q.sprite == null ? "_" : q.sprite.name)));
		WeaponClickAction button = UnityEngine.Object.FindObjectOfType<WeaponClickAction>();
		if(button != null) output.WriteLine("weapon button: " + (button.weaponPrefab ?? "none") + (button.IsVisible() ? "" : " (not ready)"));
	}
}
