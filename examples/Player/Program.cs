// The host's part of the start: plays the game's scenes on the Unity stand-in, driven by typed lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// A flag at the end of args gets an empty value: --src and --prefs take it as it is, --map yields
/// an empty map, and --platform and --screen throw when they parse it.
/// </summary>
public static class Program
{
	private const string usage = "Player [--platform WindowsPlayer|WindowsWebPlayer|WindowsEditor|...] [--src PAGE_URL] [--screen WxH] [--prefs FILE] [--map FROM=TO;...] [--example]\n" +
		"lines: click TEXT [N] | slide VALUE | send OBJECT METHOD ARG | wait SECONDS | quit";

	public static int Main(string[] args)
	{
		bool withSdkExample = false;
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : string.Empty;
			switch (args[i])
			{
				case "--platform": Settings.platform = Enum.Parse<RuntimePlatform>(value); i++; break;
				case "--src": Settings.srcValue = value; i++; break;
				case "--screen":
					string[] size = value.Split('x');
					Settings.screenWidth = int.Parse(size[0]);
					Settings.screenHeight = int.Parse(size[1]);
					i++;
					break;
				case "--prefs": Settings.prefsFile = value; i++; break;
				case "--map": Settings.urlMap = Settings.ParseUrlMap(value); i++; break;
				case "--example": withSdkExample = true; break;
				// Any other argument, including a stray value such as the one after --example,
				// prints the usage and exits with code 2 before a scene is registered.
				default: Console.Error.WriteLine(usage); return 2;
			}
		}
		Scenes.Register(withSdkExample);
		PlayerLoop.LoadFirstLevel();
		Settle();
		string line;
		// Reading stops once a quit was requested or the input ends.
		while (!PlayerLoop.quit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			List<string> words = Words(line);
			if (!Run(words)) Console.WriteLine(usage);
			// No screen is printed after a quit, since the loop ends anyway.
			if (!PlayerLoop.quit) Settle();
			if (words[0] == "click" && !GUI.clickTaken) Console.WriteLine("No button took the click.");
		}
		return 0;
	}

	private static bool Run(List<string> words)
	{
		switch (words[0])
		{
			case "click" when words.Count >= 2:
				// The text may hold spaces; a last word that is a number picks the n-th match (from 0).
				int index = 0;
				// For "click Buy 2", last is 2, so the text is "Buy" and the index is 2. For
				// "click Buy", last is the word count and the index stays 0. A lone "click 3"
				// clicks the text "3", because the number check needs at least three words.
				int last = words.Count > 2 && int.TryParse(words[words.Count - 1], out index) ? words.Count - 1 : words.Count;
				GUI.Click(string.Join(" ", words.Skip(1).Take(last - 1)), index);
				return true;
			case "slide" when words.Count == 2:
				// The invariant culture makes "0.5" parse alike whatever the machine's locale.
				GUI.Slide(float.Parse(words[1], CultureInfo.InvariantCulture));
				return true;
			case "send" when words.Count == 4:
				GameObject target = GameObject.Find(words[1]);
				// A missing object is reported but still counts as handled, so no usage line
				// follows.
				if (target == null) Console.WriteLine("No object " + words[1]);
				else target.SendMessage(words[2], words[3]);
				return true;
			case "wait" when words.Count == 2:
				PlayerLoop.RunFor(float.Parse(words[1], CultureInfo.InvariantCulture));
				return true;
			case "quit":
				Application.Quit();
				PlayerLoop.RunFrame();
				return true;
		}
		// An unknown command or a wrong word count returns false, and Main then prints the usage.
		return false;
	}

	/// <summary>Runs frames until no request is in flight, then prints the screen of the last frame.</summary>
	private static void Settle()
	{
		PlayerLoop.RunUntilIdle();
		Console.WriteLine("--- screen ---");
		foreach (GuiCall call in GUI.screen) Console.WriteLine(call);
		Console.WriteLine("--------------");
	}

	/// <summary>Splits a line into words; "quoted words" stay one.</summary>
	private static List<string> Words(string line)
	{
		List<string> words = new List<string>();
		bool quoted = false;
		string current = string.Empty;
		// The added space flushes the last word. Quote marks are dropped, so click "New Game" 1
		// gives click, New Game and 1, and an empty pair of quotes adds no word.
		foreach (char c in line + " ")
		{
			if (c == '"') quoted = !quoted;
			else if (c == ' ' && !quoted)
			{
				if (current.Length > 0) words.Add(current);
				current = string.Empty;
			}
			else current += c;
		}
		return words;
	}
}
