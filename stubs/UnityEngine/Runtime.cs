// Stand-in for the Unity engine: Time, Input, Application, Resources, PlayerPrefs, Physics,
// LayerMask and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode
	{
		L = 108
	}

	/// <summary>
	/// The host sets the pointer and presses a key (by Unity's key name, such as "escape" or "l") or a
	/// mouse button: each press is down and held for the next frame only.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static HashSet<string> keys = new HashSet<string>(), pressedKeys = new HashSet<string>();
		static HashSet<int> buttons = new HashSet<int>(), pressedButtons = new HashSet<int>();

		public static void PressKey(string name)
		{
			pressedKeys.Add(name);
		}

		public static void PressMouseButton(int button)
		{
			pressedButtons.Add(button);
		}

		internal static void BeginFrame()
		{
			keys = pressedKeys;
			buttons = pressedButtons;
			pressedKeys = new HashSet<string>();
			pressedButtons = new HashSet<int>();
		}

		internal static void Clear()
		{
			BeginFrame();
			BeginFrame();
		}

		public static bool GetKeyDown(string name)
		{
			return keys.Contains(name);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return GetKeyDown(key.ToString().ToLowerInvariant());
		}

		public static bool GetMouseButtonDown(int button)
		{
			return buttons.Contains(button);
		}
	}

	public static class Application
	{
		/// <summary>
		/// Set by Quit, for the host to stop.
		/// </summary>
		public static bool quitRequested { get; internal set; }

		public static bool isLoadingLevel { get { return Engine.pendingScene != null; } }

		public static void Quit()
		{
			quitRequested = true;
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		/// <summary>
		/// Registers a prefab under its path, as the project's Resources folder holds it.
		/// </summary>
		public static void Add(string path, Func<GameObject> build)
		{
			prefabs[path] = Engine.BuildPrefab(build);
		}

		public static Object Load(string path)
		{
			GameObject prefab;
			prefabs.TryGetValue(path, out prefab);
			return prefab;
		}
	}

	/// <summary>
	/// Held in memory and kept in one plain-text file, a key a line ("int gameStarted=1"). The file is
	/// named by the PLAYERPREFS_FILE environment variable, else playerprefs.txt in the working folder.
	/// </summary>
	public static class PlayerPrefs
	{
		static SortedDictionary<string, object> values;

		static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; } }

		static SortedDictionary<string, object> Values
		{
			get
			{
				if (values != null)
					return values;
				values = new SortedDictionary<string, object>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int space = line.IndexOf(' '), equals = line.IndexOf('=');
						if (space < 0 || equals < space)
							continue;
						string type = line.Substring(0, space), key = line.Substring(space + 1, equals - space - 1), value = line.Substring(equals + 1);
						if (type == "int")
							values[key] = int.Parse(value, CultureInfo.InvariantCulture);
						else if (type == "float")
							values[key] = float.Parse(value, CultureInfo.InvariantCulture);
						else
							values[key] = value;
					}
				}
				return values;
			}
		}

		internal static void Forget()
		{
			values = null;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static void Save()
		{
			var lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				lines.Add(type + " " + pair.Key + "=" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(FilePath, lines);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public static class LayerMask
	{
		/// <summary>
		/// The layer names, as the project's settings give them; the host adds its own.
		/// </summary>
		public static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default";
			names[2] = "Ignore Raycast";
		}

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(names, layerName);
		}
	}

	public static class Physics
	{
		const int IgnoreRaycastLayer = 2;

		/// <summary>
		/// Tests the segment against the bounds of the active colliders on the mask's layers and gives
		/// the nearest hit.
		/// </summary>
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue, t;
			foreach (GameObject gameObject in Engine.objects)
			{
				if ((layerMask & (1 << gameObject.layer)) == 0 || !gameObject.activeInHierarchy)
					continue;
				foreach (Collider collider in gameObject.Components<Collider>())
				{
					if (collider.bounds.IntersectSegment(start, end, out t) && t < nearest)
					{
						nearest = t;
						hitInfo.point = start + (end - start) * t;
						hitInfo.collider = collider;
					}
				}
			}
			return hitInfo.collider != null;
		}

		/// <summary>
		/// The object whose collider is first along the main camera's ray through the pointer, as
		/// OnMouseOver finds it; the Ignore Raycast layer is passed over.
		/// </summary>
		internal static GameObject UnderPointer()
		{
			Camera camera = Camera.main;
			if (!camera)
				return null;
			Vector3 p = Input.mousePosition;
			RaycastHit hit;
			Linecast(camera.ScreenToWorldPoint(new Vector3(p.x, p.y, camera.nearClipPlane)), camera.ScreenToWorldPoint(new Vector3(p.x, p.y, camera.farClipPlane)), out hit, ~(1 << IgnoreRaycastLayer));
			return hit.collider ? hit.collider.gameObject : null;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// A load takes effect at the end of the frame; see Engine.
	/// </summary>
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.pendingScene = sceneBuildIndex;
		}

		public static void LoadScene(string sceneName)
		{
			Engine.pendingScene = Engine.sceneIndices[sceneName];
		}
	}
}
