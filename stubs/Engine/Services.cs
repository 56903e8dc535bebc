// Stand-in for the Unity engine's services (Time, Input, Screen, Camera, Debug, Application,
// Resources, PlayerPrefs, SceneManager, WaitForSeconds, assets and inspector attributes), written
// from the game's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time => (float)EngineHost.Now;
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime => EngineHost.FixedStep;
		public static float timeScale { get; set; } = 1f;
	}

	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Touch[] current = new Touch[0];
		public static int touchCount => current.Length;
		public static Touch GetTouch(int i) => current[i];
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 in this stub, unlike Unity, where Screen.width and Screen.height
		/// report the real window or display size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}

	/// <summary>An orthographic camera: world units map linearly onto a 1280x720 screen.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public static Camera main =>
			EngineHost.Live.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		float Scale => Screen.height / (2f * orthographicSize);
		/// <summary>
		/// Ignores the camera's rotation in this stub, unlike Unity, whose conversion uses the
		/// camera's full transform, so a camera turned about z still maps points as if upright.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * Scale + Screen.width / 2f, (p.y - c.y) * Scale + Screen.height / 2f, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3((s.x - Screen.width / 2f) / Scale + c.x, (s.y - Screen.height / 2f) / Scale + c.y, s.z + c.z);
		}
	}

	public static class Debug
	{
		/// <summary>Where log lines go; standard error unless the host changes it.</summary>
		public static TextWriter Out = Console.Error;
		public static void Log(object message) => Out?.WriteLine(message);
		public static void LogError(object message) => Out?.WriteLine(message);
	}

	public static class Application
	{
		static string dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ??
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");
		/// <summary>Where PlayerPrefs and the game's files are kept; the host may point it elsewhere.</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; PlayerPrefs.Unload(); }
		}
		public static int loadedLevel => EngineHost.ActiveSceneIndex;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

	public class Sprite : Object
	{
		public Sprite() { }
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		/// <summary>A prefab the host registered under the path, else a text file shipped under Resources/.</summary>
		public static Object Load(string path)
		{
			Object prefab = EngineHost.Prefab(path);
			if(prefab != null) return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
		}
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
	}

	/// <summary>Preferences kept in a file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		internal static void Unload() { values = null; }
		static Dictionary<string, string> Values
		{
			get
			{
				if(values == null)
				{
					values = new Dictionary<string, string>();
					if(System.IO.File.Exists(File))
						foreach(string line in System.IO.File.ReadAllLines(File))
						{
							int i = line.IndexOf('=');
							if(i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
						}
				}
				return values;
			}
		}
		public static string GetString(string key, string def = "") => Values.TryGetValue(key, out string v) ? v : def;
		public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : def;
		/// <summary>
		/// Writes the whole file on every set in this stub, whereas Unity keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) => SetString(key, value.ToString());
		public static void Save() =>
			System.IO.File.WriteAllLines(File, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static void LoadScene(string name) => EngineHost.LoadScene(name);
		public static Scene GetActiveScene() => new Scene { name = EngineHost.ActiveScene };
	}
}
