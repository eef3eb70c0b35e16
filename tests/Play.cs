// Drives the game as its user does: the example's scenes, the engine's frames and typed input.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static List<string> Reports = new List<string>();

	// A fresh start: empty prefs, the host's scenes, the first scene loaded.
	public static void Start(string scene)
	{
		Engine.Reset();
		Reports.Clear();
		Engine.Reporter = Reports.Add;
		Host.Setup();
		Engine.LoadScene(scene);
	}

	public static string Screen()
	{
		return GUI.ListingText();
	}
}
