// Stand-in for the engine's static services: Application, Time, Screen, Input, Resources, Debug, Physics and platform odds and ends.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel = -1;
		public static bool isPlaying = true;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath =>
			Directory.CreateDirectory(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FarmRacer")).FullName;
		/// <summary>
		/// Only records the name in Runtime.pendingLevel, unlike Unity, which loads the scene.
		/// </summary>
		public static void LoadLevel(string name) => Runtime.pendingLevel = name;
		public static void OpenURL(string url) => Runtime.Print("url " + url);
		public static void Quit() => Runtime.QuitRequested = true;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Time
	{
		public static float time => (float)Runtime.clock;
		public static float deltaTime => Runtime.Step;
	}

	public static class Screen
	{
		public static bool fullScreen;
		public static int sleepTimeout;
		/// <summary>
		/// Fixed at 960 by 640, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width => 960;
		public static int height => 640;
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Input
	{
		public static bool multiTouchEnabled;
		public static bool GetMouseButtonDown(int button) => button == 0 && Runtime.mouseDown;
	}

	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(TextAsset));
		public static Object Load(string path, Type type)
		{
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Runtime.Print(message?.ToString());
	}

	public static class Physics
	{
		/// <summary>
		/// Always misses, unlike Unity, which casts against colliders.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = default;
			return false;
		}
	}

	public static class LayerMask { public static int NameToLayer(string name) => 0; }

	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	public static class iPhoneUtils { public static void Vibrate() { } }
	public enum iPhoneKeyboardType { Default }
}
