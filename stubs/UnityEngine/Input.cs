// Stand-in for the Unity engine (UnityEngine): input (Input, KeyCode, Touch, TouchPhase).
// The host sets the mouse, keys and scroll frame by frame; a desktop host has no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Only the keys the game asks for, with Unity's numbers.
	public enum KeyCode
	{
		B = 98,
		P = 112,
		KeypadMinus = 269,
		KeypadPlus = 270,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Vector3 mouse;
		static Vector3 pressPos0;
		static bool[] held = new bool[3];
		static bool[] down = new bool[3];
		static bool[] up = new bool[3];
		static HashSet<string> keysHeld = new HashSet<string>();
		static HashSet<string> keysUp = new HashSet<string>();
		static float scroll;

		// Pixels, y up.
		public static Vector3 mousePosition
		{
			get { return mouse; }
		}

		public static bool GetMouseButton(int button)
		{
			return held[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return down[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return up[button];
		}

		public static bool GetKey(string name)
		{
			return keysHeld.Contains(name);
		}

		public static bool GetKey(KeyCode key)
		{
			return keysHeld.Contains(KeyName(key));
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(KeyName(key));
		}

		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse ScrollWheel")
				return scroll;
			throw new ArgumentException("Input Axis " + axisName + " is not setup.");
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			// There are never touches on this host.
			throw new ArgumentOutOfRangeException("index", "Index out of bounds.");
		}

		// Unity's name for a key code.
		static string KeyName(KeyCode key)
		{
			switch (key)
			{
				case KeyCode.B: return "b";
				case KeyCode.P: return "p";
				case KeyCode.KeypadMinus: return "[-]";
				case KeyCode.KeypadPlus: return "[+]";
			}
			return key.ToString().ToLowerInvariant();
		}

		// ---- host side ----

		// Pixels, y up.
		public static void SetMousePosition(float x, float y)
		{
			mouse = new Vector3(x, y, 0f);
		}

		// Sets the held state and the down/up edge of this frame; the press point of button 0
		// is kept for GUI.Button.
		public static void SetMouseButton(int button, bool isDown)
		{
			if (isDown && !held[button])
			{
				held[button] = true;
				down[button] = true;
				if (button == 0)
					pressPos0 = mouse;
			}
			else if (!isDown && held[button])
			{
				held[button] = false;
				up[button] = true;
			}
		}

		// Unity's key names: "h", "p", "[+]", "escape"...
		public static void SetKey(string name, bool isDown)
		{
			if (isDown)
				keysHeld.Add(name);
			else if (!isDown && keysHeld.Remove(name))
				keysUp.Add(name);
		}

		public static void SetScroll(float delta)
		{
			scroll = delta;
		}

		// Where button 0 last went down (pixels, y up).
		internal static Vector3 PressPosition0
		{
			get { return pressPos0; }
		}

		// End of a frame: the edges and the scroll last one frame.
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				down[i] = false;
				up[i] = false;
			}
			keysUp.Clear();
			scroll = 0f;
		}

		internal static void Reset()
		{
			EndFrame();
			for (int i = 0; i < 3; i++)
				held[i] = false;
			keysHeld.Clear();
			mouse = new Vector3(0f, 0f, 0f);
			pressPos0 = mouse;
		}
	}
}
