// Part of the Unity engine stand-in: input, fed by the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> sKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> sPrevKeys = new HashSet<KeyCode>();
		static bool[] sMouse = new bool[3];
		static bool[] sPrevMouse = new bool[3];
		static Vector3 sMousePosition;
		static bool sTapped;

		// ---- host side ----

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) sKeys.Add(key);
			else sKeys.Remove(key);
		}

		public static void SetMouse(Vector3 position, bool down) { SetMouse(position, 0, down); }

		public static void SetMouse(Vector3 position, int button, bool down)
		{
			sMousePosition = position;
			sMouse[button] = down;
		}

		// A touch: the button goes down for the next frame only (up before it if it was down).
		public static void Tap()
		{
			sPrevMouse[0] = false;
			sMouse[0] = true;
			sTapped = true;
		}

		// ---- game side ----

		public static Vector3 mousePosition { get { return sMousePosition; } }

		public static bool GetKey(KeyCode key) { return sKeys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return sKeys.Contains(key) && !sPrevKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !sKeys.Contains(key) && sPrevKeys.Contains(key); }
		public static bool GetMouseButton(int button) { return sMouse[button]; }
		public static bool GetMouseButtonDown(int button) { return sMouse[button] && !sPrevMouse[button]; }
		public static bool GetMouseButtonUp(int button) { return !sMouse[button] && sPrevMouse[button]; }

		internal static void EndFrame()
		{
			sPrevKeys = new HashSet<KeyCode>(sKeys);
			sPrevMouse = (bool[])sMouse.Clone();
			if (sTapped) sMouse[0] = false;
			sTapped = false;
		}

		internal static void ResetState()
		{
			sKeys.Clear();
			sPrevKeys.Clear();
			sMouse = new bool[3];
			sPrevMouse = new bool[3];
			sMousePosition = Vector3.zero;
			sTapped = false;
		}
	}

	/// <summary>
	/// Only a subset of Unity's key codes is declared here. Each one has the same number Unity
	/// gives it.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}
}
