// Stands in for UnityEngine.Time, Input and KeyCode. Time is Engine's fixed 1/30 s frame, scaled by
// timeScale; no wall clock. Input reports the device state that the host or a test sets, with the
// Down / Up edges true for the one frame after a change.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale { get; set; } = 1f;

		public static float deltaTime
		{
			get { return Engine.FrameTime * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return Engine.FrameTime; }
		}

		public static float time
		{
			get { return (float)Engine.time; }
		}

		public static float unscaledTime
		{
			get { return (float)Engine.unscaledTime; }
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		C = 99,
		N = 110,
		R = 114,
		UpArrow = 273,
		DownArrow = 274
	}

	public static class Input
	{
		static readonly bool[] buttons = new bool[3], last = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		public static int touchCount { get; private set; }

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button >= 0 && button < 3 && buttons[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < 3 && down[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button >= 0 && button < 3 && up[button];
		}

		// The device's side: the host or a test sets what the hardware would report.
		public static void SetMouseButton(int button, bool isDown)
		{
			buttons[button] = isDown;
		}

		public static void SetMousePosition(Vector3 position)
		{
			mousePosition = position;
		}

		public static void SetTouchCount(int count)
		{
			touchCount = count;
		}

		public static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown)
				keys.Add(key);
			else
				keys.Remove(key);
		}

		// At the start of each frame: the edges since the last one.
		internal static void NewFrame()
		{
			for (int b = 0; b < 3; b++)
			{
				down[b] = buttons[b] && !last[b];
				up[b] = !buttons[b] && last[b];
				last[b] = buttons[b];
			}
			keysDown.Clear();
			foreach (KeyCode k in keys)
				if (!lastKeys.Contains(k))
					keysDown.Add(k);
			lastKeys.Clear();
			lastKeys.UnionWith(keys);
		}

		internal static void Clear()
		{
			for (int b = 0; b < 3; b++)
				buttons[b] = last[b] = down[b] = up[b] = false;
			keys.Clear();
			lastKeys.Clear();
			keysDown.Clear();
			mousePosition = default(Vector3);
			touchCount = 0;
		}
	}
}
