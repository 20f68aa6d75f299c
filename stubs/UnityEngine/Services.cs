// Stand-in for Unity's Screen, Application, PlayerPrefs, Debug, JsonUtility, Resources and assets (TextAsset,
// ScriptableObject, Sprite, Texture2D, AudioClip), and the plain components the game touches (Camera,
// AudioSource, Animator, MeshRenderer). Text assets come from the game's Resources folder; art and sound are blank
// placeholders named after their path; prefabs are the ones the host registered. Written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public struct Resolution { public int width, height; }

	public static class Screen
	{
		public static bool fullScreen;
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }
		public static void SetResolution(int w, int h, bool full) { fullScreen = full; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, WebGLPlayer = 17 }

	public static class Application
	{
		/// <summary>The save folder: the UNITY_SAVE setting, else a folder under the user's home.</summary>
		public static string persistentDataPath = Environment.GetEnvironmentVariable("UNITY_SAVE")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".typing-game");
		/// <summary>The folder whose Resources subfolder holds the game's data.</summary>
		public static string dataPath = AppContext.BaseDirectory.TrimEnd('/');
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>Where OpenURL writes the address (the host's output; tests may read it).</summary>
		public static System.IO.TextWriter UrlOut = Console.Out;
		public static void OpenURL(string url) { UrlOut?.WriteLine("OpenURL " + url); Debug.Log("OpenURL " + url); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	/// <summary>Kept as JSON in the save folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Data;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }
		static Dictionary<string, JsonElement> Data
		{
			get
			{
				if (s_Data == null)
					s_Data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return s_Data;
			}
		}
		internal static void Reset() { s_Data = null; }
		public static void SetInt(string key, int v) { Data[key] = JsonSerializer.SerializeToElement(v); Save(); }
		public static int GetInt(string key, int def = 0) { return Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : def; }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}
	}

	public static class Debug
	{
		/// <summary>Where Debug.Log writes; the host may silence it.</summary>
		public static TextWriter Out = Console.Error;
		public static void Log(object message) { Out?.WriteLine(message); }
		public static void Assert(bool condition) { if (!condition) Out?.WriteLine("error: Assertion failed"); }
	}

	/// <summary>JSON of the public and serialisable fields (as Unity, no properties), through System.Text.Json.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, TypeInfoResolver = new DefaultJsonTypeInfoResolver
		{
			Modifiers = { ti => { foreach (JsonPropertyInfo p in ti.Properties.Where(p => p.AttributeProvider is PropertyInfo).ToList()) ti.Properties.Remove(p); } }
		} };
		public static string ToJson(object obj, bool pretty) { return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(s_Options) { WriteIndented = pretty }); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_Options); }
		public static object FromJson(string json, Type type) { return JsonSerializer.Deserialize(json, type, s_Options); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class ScriptableObject : Object { }

	public class Texture2D : Object { }

	/// <summary>A blank image of 100 x 100 pixels.</summary>
	public class Sprite : Object
	{
		public float pixelsPerUnit = 100;
		public Bounds bounds { get { return new Bounds { size = new Vector3(100 / pixelsPerUnit, 100 / pixelsPerUnit, 0) }; } }
	}
	public struct Bounds { public Vector3 size; }

	/// <summary>A silent sound.</summary>
	public class AudioClip : Object { }

	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> s_Prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly string[] s_Text = { ".txt", ".json" };

		/// <summary>The host registers what a prefab builds; Resources.Load of its path gives a template and
		/// Instantiate builds a fresh copy.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build) { s_Prefabs[path] = build; s_Cache.Remove(path); }
		internal static void Reset() { s_Cache.Clear(); }

		static string FileOf(string path)
		{
			string b = Path.Combine(Application.dataPath, "Resources", path);
			return s_Text.Select(e => b + e).FirstOrDefault(File.Exists);
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			if (s_Cache.TryGetValue(key, out Object hit)) return hit;
			Object o = null;
			string file = FileOf(path);
			if (type == typeof(GameObject))
			{
				if (s_Prefabs.TryGetValue(path, out Func<GameObject> build))
				{
					SceneManagement.Scene keep = SceneManagement.SceneManager.s_Building;
					SceneManagement.SceneManager.s_Building = null;
					Engine.s_nDeferAwake++;
					GameObject go = build();
					Engine.s_nDeferAwake--;
					SceneManagement.SceneManager.s_Building = keep;
					GameObject.s_Roots.Remove(go);
					go.m_Prefab = build;
					o = go;
				}
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (file != null) o = (Object)JsonUtility.FromJson(File.ReadAllText(file), type);
			}
			else if (type == typeof(TextAsset))
			{
				if (file != null) o = new TextAsset { text = File.ReadAllText(file) };
			}
			else if (type == typeof(Object)) o = new AudioClip();   // the one untyped load is a sound
			else o = (Object)Activator.CreateInstance(type);
			if (o != null) o.name = Path.GetFileName(path);
			s_Cache[key] = o;
			return o;
		}
		/// <summary>Placeholders for the frames of an animation: ten blank ones.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return Enumerable.Range(0, 10).Select(i => Load<T>(path + "/" + i)).Where(o => o != null).ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public class Camera : Behaviour { public static Camera main { get { return Object.FindObjectOfType<Camera>(); } } }
	public class MeshRenderer : Component { public int sortingOrder; }

	/// <summary>Plays nothing; keeps what was asked of it.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		public int oneShots { get; private set; }
		public AudioClip lastOneShot { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { if (c != null) { oneShots++; lastOneShot = c; } }
	}

	public class Animator : Behaviour
	{
		public void SetTrigger(string name) { }
	}

	[AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenuAttribute : Attribute { public AddComponentMenuAttribute(string menu) { } }
}

namespace UnityEngine.Rendering
{
	/// <summary>Stand-in for Unity's rendering namespace, which a game file names and uses nothing of.</summary>
	public enum BlendMode { }
}
