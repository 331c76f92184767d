// Stand-in for the game engine (namespace UnityEngine): time, log, resources, application, screen,
// input and audio. Platform, screen, input and the data path are values the host (example, tests)
// sets: stand-ins for the device.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = PlayerLoop.FrameTime;
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Resources
	{
		/// <summary>The game's audio files are missing art: a blank placeholder clip named after the path.</summary>
		public static Object Load(string path)
		{
			return new AudioClip { name = path };
		}
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "slots-game");

		/// <summary>Every URL the game opened, in order (stand-in for the operating system).</summary>
		public static readonly List<string> OpenedURLs = new List<string>();

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>
	/// The host sets touches and the mouse. As the engine does by default, the first touch that has not
	/// Ended or been Canceled holds mouse button 0 at its position.
	/// </summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		static Vector3 mouse;
		static readonly bool[] held = new bool[3];
		static readonly bool[] heldLastFrame = new bool[3];

		public static Vector3 mousePosition
		{
			get { return TouchHeld() ? (Vector3)touches[0].position : mouse; }
			set { mouse = value; }
		}

		/// <summary>The host presses or releases a mouse button; Down and Up hold for the next frame.</summary>
		public static void SetMouseButton(int button, bool down)
		{
			held[button] = down;
		}

		static bool TouchHeld()
		{
			return touches.Length > 0 && touches[0].phase != TouchPhase.Ended && touches[0].phase != TouchPhase.Canceled;
		}

		public static bool GetMouseButton(int button)
		{
			return held[button] || (button == 0 && TouchHeld());
		}

		public static bool GetMouseButtonDown(int button)
		{
			return GetMouseButton(button) && !heldLastFrame[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !GetMouseButton(button) && heldLastFrame[button];
		}

		internal static void EndFrame()
		{
			for (int button = 0; button < held.Length; button++)
				heldLastFrame[button] = GetMouseButton(button);
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Plays nothing: it holds what the game set, for the host to see.</summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}
}
