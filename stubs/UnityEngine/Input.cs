// Stand-in for UnityEngine's Input (engine not available here): the example feeds mouse and keys between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static bool held, wasHeld, nextHeld;
		static Vector3 nextPosition;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();

		public static int touchCount => 0;
		public static Vector3 mousePosition { get; private set; }

		public static Touch GetTouch(int index) => default(Touch);
		public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
		public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		// The state for the following frames.
		internal static void SetMouse(bool held, Vector3 screenPosition)
		{
			nextHeld = held;
			nextPosition = screenPosition;
		}

		// GetKeyDown(key) is true during the next frame only.
		internal static void PressKey(KeyCode key) => nextKeys.Add(key);

		internal static void NextFrame()
		{
			wasHeld = held;
			held = nextHeld;
			mousePosition = nextPosition;
			keysDown.Clear();
			keysDown.UnionWith(nextKeys);
			nextKeys.Clear();
		}

		internal static void Clear()
		{
			held = wasHeld = nextHeld = false;
			mousePosition = nextPosition = Vector3.zero;
			keysDown.Clear();
			nextKeys.Clear();
		}
	}
}
