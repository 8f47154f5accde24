// Stand-in for the Unity engine's runtime (UnityEngine): the frame loop, scene loads by build index,
// time, host-set input, a fixed screen, PlayerPrefs in a key=value file, Resources, a plain 2D camera,
// screen-rectangle colliders, audio that records what it plays and a GUI that draws nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The engine's loop, driven by the host program (the example or a test).</summary>
	public static class Host
	{
		internal static List<GameObject> m_objects = new List<GameObject>();
		internal static List<Object> m_destroyLater = new List<Object>();
		static Dictionary<int, Action> m_scenes = new Dictionary<int, Action>();
		static Dictionary<string, MethodInfo[]> m_methods = new Dictionary<string, MethodInfo[]>();
		internal static int m_pendingLevel = -1;

		/// <summary>True while a scene is being set up: Awake waits until every object exists.</summary>
		public static bool loading = true;
		public static bool quit;
		public static float frameTime = 1f / 30f;
		public static int loadedLevel = -1;
		/// <summary>Exceptions thrown by scripts; Unity logs them and goes on with the frame.</summary>
		public static List<Exception> errors = new List<Exception>();
		public static Action<string> output = Console.WriteLine;
		/// <summary>The host's input for the next frame, handed to the objects after the Starts,
		/// where Unity's input events come.</summary>
		public static Action input;

		public static void RegisterScene(int level, Action setup) { m_scenes[level] = setup; }
		public static IEnumerable<GameObject> objects { get { return m_objects.ToArray(); } }

		/// <summary>Drops every object, asset, static engine state and pending load.</summary>
		public static void Reset()
		{
			foreach (GameObject g in m_objects.ToArray()) Object.DestroyImmediate(g);
			m_objects.Clear();
			m_destroyLater.Clear();
			m_pendingLevel = -1;
			loadedLevel = -1;
			quit = false;
			input = null;
			loading = true;
			errors.Clear();
			Time.timeScale = 1;
			Input.touches = new Touch[0];
			Input.keys.Clear();
			Input.mouseHeld = false;
			Resources.m_assets.Clear();
		}

		public static void LoadLevel(int level)
		{
			foreach (GameObject g in m_objects.ToArray())
				if (!g.m_keep && g.transform.parent == null) Object.DestroyImmediate(g);
			loading = true;
			m_scenes[level]();
			loading = false;
			loadedLevel = level;
			output("scene " + level + " loaded");
			foreach (GameObject g in m_objects.ToArray())
				if (g.m_active)
					foreach (Component c in g.m_components.ToArray()) Awake(c);
		}

		internal static void AwakeTree(GameObject g)
		{
			if (loading) return;
			if (g.m_active)
				foreach (Component c in g.m_components.ToArray()) Awake(c);
			foreach (Transform child in g.transform.m_children.ToArray()) AwakeTree(child.gameObject);
		}

		internal static void Awake(Component c)
		{
			if (c.m_awoken) return;
			c.m_awoken = true;
			Guard(c, "Awake");
		}

		static void Guard(Component c, string method)
		{
			try { Call(c, method); }
			catch (Exception e)
			{
				errors.Add(e);
				Console.Error.WriteLine(method + " of " + c.GetType().Name + " on " + c.name + ": " + e);
			}
		}

		/// <summary>Calls a method by name, with the value or, for a method without parameters,
		/// without it. Returns whether the component has such a method.</summary>
		internal static bool Call(Component c, string name, object value = null)
		{
			MethodInfo[] methods;
			string key = c.GetType().FullName + ":" + name;
			if (!m_methods.TryGetValue(key, out methods))
			{
				var found = new List<MethodInfo>();
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
					found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1));
				m_methods[key] = methods = found.ToArray();
			}
			if (methods.Length == 0) return false;
			MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1)) ?? methods[0];
			ParameterInfo[] ps = method.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { value == null || ps[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, ps[0].ParameterType) };
			try { method.Invoke(c, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}

		static List<Behaviour> Running()
		{
			var list = new List<Behaviour>();
			foreach (GameObject g in m_objects)
				if (g.m_active)
					foreach (Component c in g.m_components)
						if (c is Behaviour && ((Behaviour)c).enabled) list.Add((Behaviour)c);
			return list;
		}

		static bool StillRunning(Behaviour b) { return !b.m_destroyed && b.enabled && b.gameObject.m_active && b.gameObject.live; }

		/// <summary>One frame: Awake and Start where due, Update, LateUpdate, OnGUI, then the
		/// destroys and the level load asked for during the frame.</summary>
		public static void Frame()
		{
			Time.deltaTime = frameTime * Time.timeScale;
			Time.realtimeSinceStartup += frameTime;
			foreach (Behaviour b in Running())
				if (StillRunning(b)) Awake(b);
			foreach (Behaviour b in Running())
				if (StillRunning(b) && !b.m_started) { b.m_started = true; Guard(b, "Start"); }
			Action events = input;
			input = null;
			if (events != null) events();
			foreach (string phase in new[] { "Update", "LateUpdate", "OnGUI" })
				foreach (Behaviour b in Running())
					if (StillRunning(b) && b.m_started) Guard(b, phase);
			foreach (Object o in m_destroyLater.ToArray()) Object.DestroyImmediate(o);
			m_destroyLater.Clear();
			if (m_pendingLevel >= 0)
			{
				int level = m_pendingLevel;
				m_pendingLevel = -1;
				LoadLevel(level);
			}
		}

		/// <summary>Runs frames for the given seconds of frame time, or until Quit.</summary>
		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / frameTime) && !quit; i++) Frame();
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime;
		public static float realtimeSinceStartup;
		public static float smoothDeltaTime { get { return deltaTime; } }
	}

	public enum KeyCode { None, Escape, Menu }

	public struct Touch
	{
		public Vector2 position;
	}

	/// <summary>Input as the host sets it.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		/// <summary>The left button, held where mousePosition says.</summary>
		public static bool mouseHeld;
		public static Vector3 mousePosition;
		public static int touchCount { get { return touches.Length; } }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 320;
		public static bool fullScreen;
		public static void SetResolution(int width, int height, bool full) { }
	}

	public static class Application
	{
		public static void LoadLevel(int level) { Host.m_pendingLevel = level; }
		public static void Quit()
		{
			Host.quit = true;
			Host.output("quit");
		}
		public static void OpenURL(string url) { Host.output("open " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.output(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	/// <summary>Kept in a plain key=value file at <see cref="path"/>, written at every change.</summary>
	public static class PlayerPrefs
	{
		public static string path = "playerprefs.txt";
		static Dictionary<string, string> m_values;
		static string m_loadedPath;

		static Dictionary<string, string> values
		{
			get
			{
				if (m_values == null || m_loadedPath != path)
				{
					m_loadedPath = path;
					m_values = new Dictionary<string, string>();
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path))
						{
							int eq = line.IndexOf('=');
							if (eq > 0) m_values[line.Substring(0, eq)] = line.Substring(eq + 1);
						}
				}
				return m_values;
			}
		}

		static void Set(string key, string value)
		{
			values[key] = value;
			File.WriteAllLines(path, values.Select(kv => kv.Key + "=" + kv.Value));
		}

		public static int GetInt(string key, int defaultValue)
		{
			string v;
			return values.TryGetValue(key, out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue)
		{
			string v;
			return values.TryGetValue(key, out v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		/// <summary>Forgets what was read, so the next read comes from the file again.</summary>
		public static void Reload() { m_values = null; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioClip : Object { }

	/// <summary>Records what it plays.</summary>
	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public AudioClip clip;
		public bool isPlaying;
		public List<string> played = new List<string>();

		public void Play() { isPlaying = true; played.Add(clip == null ? "(none)" : clip.name); }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { played.Add(c == null ? "(none)" : c.name); }
	}

	/// <summary>Assets the host registers, else a text file under Resources/ beside the program.</summary>
	public static class Resources
	{
		internal static Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

		/// <summary>Registers an asset; a game object becomes a prefab, outside every scene.</summary>
		public static void Add(string path, Object asset)
		{
			GameObject g = asset as GameObject;
			if (g != null) RemoveFromScene(g);
			asset.name = path.Substring(path.LastIndexOf('/') + 1);
			m_assets[path] = asset;
		}

		static void RemoveFromScene(GameObject g)
		{
			Host.m_objects.Remove(g);
			foreach (Transform child in g.transform.m_children) RemoveFromScene(child.gameObject);
		}

		public static Object Load(string path)
		{
			Object asset;
			if (m_assets.TryGetValue(path, out asset)) return asset;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			return m_assets[path] = new TextAsset { text = File.ReadAllText(file), name = Path.GetFileName(path) };
		}
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Ray(Vector3 origin) { this.origin = origin; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	/// <summary>A screen rectangle that rays from screen points hit.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public Rect rect;

		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit { point = ray.origin };
			return enabled && gameObject.active && rect.Contains(ray.origin);
		}
	}

	/// <summary>A plain 2D camera: one world unit a pixel, centred on its position.</summary>
	public class Camera : Behaviour
	{
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(p.x - c.x + Screen.width / 2, p.y - c.y + Screen.height / 2, 0);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(p.x + c.x - Screen.width / 2, p.y + c.y - Screen.height / 2, 0);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(p); }
	}
}
