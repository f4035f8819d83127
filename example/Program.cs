// The host's part: builds what the game's scene holds, runs the player loop, and takes a user's input as typed commands.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		SceneBuilder.BuildScene();
		Host.Step();
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			if (!Commands.Run(line.Trim())) return 0;
		}
		Host.ApplicationQuit();
		return 0;
	}
}
