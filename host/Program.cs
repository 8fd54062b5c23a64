// The start: loads the scene and runs the engine loop, reading on standard input what the engine or
// the scene's UI would deliver.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	static readonly Vector2 Center = new Vector2(Screen.width / 2f, Screen.height / 2f);

	public static void Main(string[] args)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		GameScene scene = GameScene.Load();
		int location = Array.IndexOf(args, "--location");
		if(location >= 0 && location + 2 < args.Length)
		{
			Input.location.GiveFix(float.Parse(args[location + 1]), float.Parse(args[location + 2]));
		}

		// The game opens on the splash.
		string line, layout = scene.Layout;
		Console.WriteLine("Layout: " + layout);
		while((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2);
			string argument = words.Length > 1 ? words[1].Trim() : "";
			switch(words[0])
			{
				case "":
					break;
				case "wait":
					EngineHost.Run(float.Parse(argument));
					break;
				case "press":
					EngineHost.Press(Point(argument));
					break;
				case "release":
					EngineHost.Release(Point(argument));
					break;
				case "click":
					if(scene.Buttons.TryGetValue(argument, out Action click))
						click();
					else
						Console.WriteLine("No button " + argument + "; buttons: " + string.Join(", ", scene.Buttons.Keys));
					break;
				case "type":
					LeaderboardController.Instance.player_name_field.text = argument;
					break;
				case "hit":
					if(!scene.Hit(argument))
						Console.WriteLine("Nothing to hit: " + argument);
					break;
				case "show":
					Console.Write(scene.Show());
					break;
				default:
					Console.WriteLine("Commands: wait S, press [X Y], release [X Y], click NAME, type TEXT, hit can|board|ring|rim|coin, show");
					break;
			}
			// The screen changes to another layout.
			if(scene.Layout != layout)
			{
				layout = scene.Layout;
				Console.WriteLine("Layout: " + layout);
			}
		}
	}

	/// <summary>
	/// A screen point in pixels (0,0 at the bottom left); the centre of the screen when none is given.
	/// </summary>
	static Vector2 Point(string argument)
	{
		string[] xy = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		return xy.Length == 2 ? new Vector2(float.Parse(xy[0]), float.Parse(xy[1])) : Center;
	}
}
