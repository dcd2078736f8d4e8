// Stand-in for the Unity engine's services (Unity can't be had here): time, input, the application,
// saved preferences, the log, and plain holders for what a renderer, an audio device and the GUI would use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1.0f;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		private static Dictionary<string, float> axes = new Dictionary<string, float>();
		private static HashSet<KeyCode> released = new HashSet<KeyCode>();
		private static HashSet<KeyCode> releasedThisFrame = new HashSet<KeyCode>();

		public static float GetAxisRaw(string axisName)
		{
			float value;
			// An axis the host never set reads 0 here. Unity throws an ArgumentException for an
			// axis that is not set up in its input manager.
			return axes.TryGetValue(axisName, out value) ? value : 0.0f;
		}

		// True during the one frame after the host released the key
		public static bool GetKeyUp(KeyCode key) { return releasedThisFrame.Contains(key); }

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void ReleaseKey(KeyCode key) { released.Add(key); }

		internal static void NextFrame()
		{
			releasedThisFrame = released;
			released = new HashSet<KeyCode>();
		}

		internal static void Clear()
		{
			axes.Clear();
			released.Clear();
			releasedThisFrame.Clear();
		}
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get; internal set; }

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				return string.IsNullOrEmpty(dir) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".platformer") : dir;
			}
		}

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		// There is no browser here
		public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }
	}

	// Kept in a file under Application.persistentDataPath: read on first use, written by Save
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if(values == null)
				{
					values = new Dictionary<string, string>();
					if(File.Exists(FilePath))
					{
						foreach(string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if(tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
						}
					}
				}
				return values;
			}
		}

		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; }
		/// <summary>
		/// Any stored string that parses as an integer comes back, so a value saved by SetString or
		/// SetFloat can be read here. Unity keeps each key's type and gives the default on a
		/// mismatch.
		/// </summary>
		public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(GetString(key, null), out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue)
		{
			float v;
			return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, string> pair in Values)
			{
				lines.Add(pair.Key + "\t" + pair.Value.Replace("\n", "\\n"));
			}
			File.WriteAllLines(FilePath, lines);
		}

		internal static void Forget() { values = null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1024 by 768, where Unity reports the actual screen or window size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	// The GUI and the gizmos draw nothing: there is no screen here
	public static class GUI
	{
		public static int depth;
		public static Color color;
		public static void Label(Rect position, Texture image, GUIStyle style) { }
	}

	public enum EventType { Layout, Repaint }

	// The GUI event that OnGUI is called for; a frame calls OnGUI for a layout and then for a repaint
	public class Event
	{
		public static Event current { get; internal set; }
		public EventType type;
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector3[] normals;
		public Vector4[] tangents;
		public Color[] colors;
		public Vector2[] uv;
		public int[] triangles;
	}

	public class MeshFilter : Component
	{
		private Mesh meshData;
		public Mesh mesh
		{
			get { return meshData ?? (meshData = new Mesh()); }
			set { meshData = value; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here. Unity returns null for a shader it can't find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		public Texture mainTexture
		{
			get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
			set { textures["_MainTex"] = value; }
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		private Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
		public void Apply() { }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5.0f;
		public float aspect = (float)Screen.width / Screen.height;
	}

	public class AudioClip : Object { }

	// Plays nothing: there is no audio device here; it keeps what the game sets and whether it plays
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1.0f;
		public bool loop;
		public bool mute;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop is called. In Unity it turns false when a clip that
		/// doesn't loop ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop is called. In Unity a system that doesn't loop stops
		/// playing once it has run its course.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
