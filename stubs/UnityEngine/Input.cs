// Stands in for the Unity engine: Input (set by the host), Time, Screen, SystemInfo, Application, Debug.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Holds only None and the letters here, whereas Unity's KeyCode lists every key.
	/// </summary>
	public enum KeyCode { None = 0, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static Vector3? pointer, held;
		static bool wasHeld, pressedNow, releasedNow;

		public static Vector3 mousePosition { get; private set; }

		// Host: GetKeyDown(key) is true for exactly the next frame.
		public static void PressKey(KeyCode key) { pressed.Add(key); }
		// Host: a finger / mouse held at that screen position from the next frame on (null = released).
		public static void SetPointer(Vector3? screenPosition) { pointer = screenPosition; }

		internal static void Latch()
		{
			down.Clear(); down.UnionWith(pressed); pressed.Clear();
			wasHeld = held != null;
			held = pointer;
			pressedNow = held != null && !wasHeld;
			releasedNow = held == null && wasHeld;
			if (held != null) mousePosition = held.Value;
		}

		internal static void Clear()
		{
			pressed.Clear(); down.Clear();
			pointer = held = null;
			wasHeld = pressedNow = releasedNow = false;
			mousePosition = new Vector3();
		}

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// Only button 0 ever reports a press here, whereas Unity also tracks buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressedNow; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && releasedNow; }
		/// <summary>
		/// A held or just-released pointer counts as one touch here, whereas Unity counts only real
		/// touches.
		/// </summary>
		public static int touchCount { get { return held != null || releasedNow ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
			return new Touch { position = mousePosition };
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		internal static int frameCount;

		internal static void Advance(float seconds)
		{
			frameCount++;
			unscaledDeltaTime = seconds;
			deltaTime = seconds * timeScale;
			time += deltaTime;
		}

		internal static void Reset() { timeScale = 1f; deltaTime = unscaledDeltaTime = time = 0f; frameCount = 0; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in phone"; } }
	}

	public enum RuntimePlatform { Android, IPhonePlayer }

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>
		/// Always Android here, whereas Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get; set; } = Path.GetTempPath();

		// Nothing is drawn, so the picture is a single black pixel; the file lands in persistentDataPath.
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), System.Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="));
		}
	}

	public static class Debug
	{
		// Where Log / LogError write; null = nowhere.
		public static TextWriter Writer;
		public static void Log(object message) { Writer?.WriteLine(message); }
		public static void LogError(object message) { Writer?.WriteLine("Error: " + message); }
	}
}
