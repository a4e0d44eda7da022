// Stand-in for the game engine's UnityEngine API (the engine is not on these machines):
// input (set by the host or the tests), time, screen, application, log and resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	// Only the left button (0) exists.
	public static class Input
	{
		static bool pressedThisFrame;
		static bool releasedThisFrame;
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButtonDown(int button) => button == 0 && pressedThisFrame;
		public static bool GetMouseButtonUp(int button) => button == 0 && releasedThisFrame;
		public static bool GetKey(KeyCode key) => keysHeld.Contains(key);

		public static void SetMousePosition(Vector3 screen)
		{
			mousePosition = screen;
		}

		public static void PressMouse()
		{
			pressedThisFrame = true;
		}

		public static void ReleaseMouse()
		{
			releasedThisFrame = true;
		}

		public static void SetKey(KeyCode key, bool isHeld)
		{
			if (isHeld)
			{
				keysHeld.Add(key);
			}
			else
			{
				keysHeld.Remove(key);
			}
		}

		internal static void EndFrame()
		{
			pressedThisFrame = false;
			releasedThisFrame = false;
		}

		internal static void Reset()
		{
			EndFrame();
			keysHeld.Clear();
			mousePosition = new Vector3(0f, 0f, 0f);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here, with fixed defaults. In Unity these are read-only and report the real
		/// screen or window size.
		/// </summary>
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
	}

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
		public static int targetFrameRate { get; set; }
		public static bool quitRequested { get; internal set; }

		/// <summary>
		/// This stub always gives LinuxPlayer, whereas Unity reports the platform the player
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		// There is no browser here: the address is printed.
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}

		// The host's loop ends when it sees quitRequested.
		public static void Quit()
		{
			quitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class TextAsset : Object
	{
		internal TextAsset(string name, string text)
		{
			this.name = name;
			this.text = text;
		}

		public string text { get; }
	}

	public static class Resources
	{
		// Reads Resources/<path>.<any extension> beside the program; null when absent.
		public static T Load<T>(string path) where T : Object
		{
			// This stub gives null for any type other than TextAsset, while Unity also loads
			// sprites, prefabs and other assets.
			if (typeof(T) != typeof(TextAsset))
			{
				return null;
			}
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(full);
			string name = Path.GetFileName(full);
			if (!Directory.Exists(folder))
			{
				return null;
			}
			string[] files = Directory.GetFiles(folder, name + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (Path.GetFileNameWithoutExtension(file) == name)
				{
					return (T)(Object)new TextAsset(name, File.ReadAllText(file));
				}
			}
			return null;
		}
	}
}
