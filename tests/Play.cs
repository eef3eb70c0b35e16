// Drives the game as its user does: the example's scenes, the engine's frames and the typed commands.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static List<string> Reports = new List<string>();

	// A known state: the free edition, the game's own reset paths run in the menu, then the scene.
	public static void Start(string scene)
	{
		Engine.Reset();
		Engine.Reporter = Reports.Add;
		Host.Setup();
		Shared.version = 0;
		Engine.LoadScene("menu");
		Engine.Frame();
		Fases.ResetGame();
		GameObject.Find("MenuController").GetComponent<Factory>().ResetPlayerPrefs();
		Fases.SetEstatMenuOnStart(0);
		Reports.Clear();
		Engine.LoadScene(scene);
	}

	// Typed commands, as on the example's standard input.
	public static void Do(params string[] commands)
	{
		foreach (string c in commands) Program.Exec(c);
	}

	public static string Screen()
	{
		return GUI.ListingText();
	}
}
