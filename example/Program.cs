// The host's part (what the Unity player did for the built game): opens the first scene, turns the
// commands typed on standard input into mouse and keyboard input frame by frame, prints the engine's
// reports as they happen and, on `show`, the screen listing. Scenes and assets: Host.cs.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	// The mouse, in screen pixels with y down, as the listing prints them.
	static float mouseX, mouseY;

	public static int Main(string[] args)
	{
		string scene = "inici";
		string prefs = null;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else scene = args[i];
		}
		// A built game starts at its first scene; levels open only from the menu, past their locks.
		if (scene != "inici" && scene != "menu" && scene != "cub") {
			Console.Error.WriteLine("unknown start scene '" + scene + "': inici, menu or cub");
			return 1;
		}

		Engine.Reporter = Console.WriteLine;
		PlayerPrefs.Load(prefs);
		Host.Setup();
		Engine.LoadScene(scene);

		string line;
		while ((line = Console.ReadLine()) != null && Exec(line)) {}
		Engine.Quit();
		return 0;
	}

	// One typed command; false on quit. The tests type theirs through here too.
	public static bool Exec(string line)
	{
		int hash = line.IndexOf('#');
		if (hash >= 0) line = line.Substring(0, hash);
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		if (w[0] == "quit") return false;
		bool ok;
		try { ok = Command(w); }
		catch (FormatException) { ok = false; }
		catch (IndexOutOfRangeException) { ok = false; }
		if (!ok) Console.WriteLine("? " + line.Trim());
		return true;
	}

	static bool Command(string[] w)
	{
		switch (w[0]) {
		case "wait":
			Engine.Run(F(w[1]));
			return true;
		case "click":
			if (w.Length == 3 && IsNum(w[1]) && IsNum(w[2])) {
				Click(F(w[1]), F(w[2]));
				return true;
			}
			return ClickObject(w);
		case "press": {
			int b = w[1] == "right" ? 1 : 0;
			Mouse(F(w[1 + b]), F(w[2 + b]));
			Input.SetMouseButton(b, true);
			Engine.Frame();
			return true;
		}
		case "release":
			Input.SetMouseButton(w.Length > 1 && w[1] == "right" ? 1 : 0, false);
			Engine.Frame();
			return true;
		case "move":
			Move(F(w[1]), F(w[2]), F(w[3]));
			return true;
		case "drag":
			Mouse(F(w[1]), F(w[2]));
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Move(F(w[3]), F(w[4]), F(w[5]));
			Input.SetMouseButton(0, false);
			Engine.Frame();
			return true;
		case "key":
			Input.SetKey(w[1], true);
			Engine.Frame();
			Input.SetKey(w[1], false);
			Engine.Frame();
			return true;
		case "hold":
			Input.SetKey(w[1], true);
			Engine.Run(F(w[2]));
			Input.SetKey(w[1], false);
			Engine.Frame();
			return true;
		case "scroll":
			Input.SetScroll(F(w[1]));
			Engine.Frame();
			return true;
		case "show":
			Console.Write(GUI.ListingText());
			return true;
		}
		return false;
	}

	// click NAME [N]: the object's screen point through camera N (creation order, default 0).
	static bool ClickObject(string[] w)
	{
		int n;
		int last = w.Length;
		if (w.Length > 2 && int.TryParse(w[w.Length - 1], out n)) last--;
		else n = 0;
		// A name may hold spaces ("Particle System").
		string name = string.Join(" ", w, 1, last - 1);
		GameObject go = GameObject.Find(name);
		Camera[] cams = Camera.allCameras;
		if (go == null || n < 0 || n >= cams.Length) {
			Console.WriteLine("click: no " + (go == null ? "object " + name : "camera " + n));
			return true;
		}
		Vector3 p = cams[n].WorldToScreenPoint(go.transform.position);
		Click(p.x, Screen.height - p.y);
		return true;
	}

	static void Click(float x, float y)
	{
		Mouse(x, y);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	// Moves the mouse to x y over that many seconds, a step a frame.
	static void Move(float x, float y, float seconds)
	{
		float x0 = mouseX, y0 = mouseY;
		int n = Math.Max(1, (int)Math.Round(seconds / Engine.step));
		for (int i = 1; i <= n; i++) {
			Mouse(x0 + (x - x0) * i / n, y0 + (y - y0) * i / n);
			Engine.Frame();
		}
	}

	// Input wants y up.
	static void Mouse(float x, float y)
	{
		mouseX = x;
		mouseY = y;
		Input.SetMousePosition(x, Screen.height - y);
	}

	static float F(string s)
	{
		return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	static bool IsNum(string s)
	{
		float f;
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
	}
}
