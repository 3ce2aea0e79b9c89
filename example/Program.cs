// The start: does the engine's part for the game: registers its scenes, loads the first and plays the commands read on standard input until the input ends or the game quits.
using System;
using UnityEngine;

static class Program
{
	// "demo" as argument starts the demo build.
	static void Main(string[] args)
	{
		Scenes.demoBuild = args.Length > 0 && args[0] == "demo";
		Scenes.Register();
		Commands commands = new Commands(Console.Out);
		commands.Boot();
		for (string line; !Engine.QuitRequested && (line = Console.ReadLine()) != null; ) commands.Run(line);
	}
}
