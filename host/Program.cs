using System;
using UnityEngine;

/// <summary>
/// The short example that does Unity's part: places the components named on the command line on one
/// GameObject, as a scene would hold them (default SceneInitializer), starts the game's server stand-in
/// and runs frames, taking commands from standard input: frames N, click X Y, key NAME, screen, quit.
/// </summary>
public static class Program
{
	public static void Main(string[] pArgs)
	{
		using GameServer server = new GameServer();
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);

		// What every scene holds beside the named components: Unity's default main camera, and the menu
		// background, art that isn't here, as a blank placeholder under its name.
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("MenuBG");
		GameObject scene = new GameObject("Scene");
		foreach (string name in pArgs.Length > 0 ? pArgs : new[] { "SceneInitializer" })
		{
			Type type = typeof(SceneInitializer).Assembly.GetType(name);
			if (type == null)
			{
				Console.Error.WriteLine("no component named " + name);
				return;
			}
			scene.AddComponent(type);
		}

		bool anyCommand = false;
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			anyCommand = true;
			switch (words[0])
			{
				case "frames": EngineLoop.Frames(int.Parse(words[1])); break;
				case "click": Input.Click(float.Parse(words[1]), float.Parse(words[2])); EngineLoop.Frame(); break;
				case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1])); EngineLoop.Frame(); break;
				case "screen": GUI.Drawn.ForEach(Console.WriteLine); break;
				case "quit": return;
				default: Console.Error.WriteLine("unknown command: " + line); break;
			}
		}
		if (!anyCommand)
			EngineLoop.Frames(600);
	}
}
