// The start: does the engine's part of launching the game (the boot scene's objects), then hands
// standard input to the player (commands: see README.md).
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Boot();
		Player.Run(Console.In);
	}

	/// <summary>Creates the boot objects and runs the first frame.</summary>
	public static void Boot()
	{
		Loop.Run(() =>
		{
			var camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
		});
		Loop.Step();
	}
}
