// The start: does the engine's part (registers the title scene and its prefabs, runs frames) and takes typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	const string kCommands = "commands: click <button text>, type <text>, key <KeyCode>, slide <n> <value>, tap <x> <y>, wait <seconds>, quit";

	public static void Main()
	{
		// Saved data goes in a "data" folder beside the executable.
		EngineHost.PersistentDataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "data");
		TitleScene.Register();
		// Both registrations must come before LoadScene, so the scenes and resources exist when
		// the title scene loads.
		GameScene.Register();
		EngineHost.LoadScene(TitleScene.kName);
		// A null history makes the first Show always print.
		IReadOnlyList<string> shown = Show(null);
		string[] state = StateManager.GetStateArray();
		string line;
		// The loop ends when the game requests a quit, when input runs out, or on the "quit"
		// command.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Splitting into at most two parts keeps spaces in the argument: "click New Game"
			// gives "click" and "New Game".
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string argument = words.Length > 1 ? words[1] : "";
			try
			{
				switch (words[0])
				{
				case "click": EngineHost.Click(argument); break;
				case "type": EngineHost.Type(argument); break;
				// The key name is matched without regard to case. An unknown name throws
				// ArgumentException, which the catch below turns into the command list.
				case "key": EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), argument, true)); break;
				case "slide":
					string[] slider = argument.Split(' ');
					// Invariant culture lets "slide 2 0.5" parse the same under any locale. A
					// missing value throws IndexOutOfRangeException and is caught.
					EngineHost.SetSlider(int.Parse(slider[0]), float.Parse(slider[1], CultureInfo.InvariantCulture));
					break;
				case "tap":
					string[] point = argument.Split(' ');
					Vector2 at = new Vector2(float.Parse(point[0], CultureInfo.InvariantCulture), float.Parse(point[1], CultureInfo.InvariantCulture));
					// A tap is a press, one frame, then a release at the same point.
					EngineHost.SetMouse(at, true);
					EngineHost.Frame();
					EngineHost.SetMouse(at, false);
					break;
				case "wait": EngineHost.Run(float.Parse(argument, CultureInfo.InvariantCulture)); break;
				case "quit": return;
				case "": break;
				default: Console.WriteLine(kCommands); break;
				}
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
			{
				Console.WriteLine(kCommands);
			}
			// The screen and the state are re-shown after every line, including rejected ones.
			shown = Show(shown);
			state = ShowChanges(state);
		}
		Console.WriteLine(EngineHost.QuitRequested ? "(the game quit)" : "");
	}

	// Runs frames until the GUI settles, then prints what it drew if that changed.
	static IReadOnlyList<string> Show(IReadOnlyList<string> before)
	{
		EngineHost.Run(3f);
		IReadOnlyList<string> now = EngineHost.GuiLines;
		// The lines are compared as one joined string, so only a change in the drawn text prints a
		// new block.
		if (before == null || string.Join("\n", before) != string.Join("\n", now))
		{
			Console.WriteLine("----");
			foreach (string drawn in now)
			{
				Console.WriteLine(drawn);
			}
		}
		return now;
	}

	// Prints each state variable whose value changed: name = value.
	static string[] ShowChanges(string[] before)
	{
		string[] now = StateManager.GetStateArray();
		foreach (string variable in now)
		{
			// Entries are "name=value" strings, so an entry missing from the earlier snapshot
			// means a new value or a new variable. Variables that disappear are not printed.
			if (Array.IndexOf(before, variable) < 0)
			{
				// Splitting at the first '=' lets a value itself contain '='.
				int split = variable.IndexOf('=');
				Console.WriteLine(variable.Substring(0, split) + " = " + variable.Substring(split + 1));
			}
		}
		return now;
	}
}
