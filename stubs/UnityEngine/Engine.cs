// Stand-in for Unity (UnityEngine): the player's services and the plain components that Gems' scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName = "";
		private static bool asked;
		private static bool cancelled;

		public static void LoadLevel(string name) => Player.Load(name);
		/// <summary>
		/// This only logs the address, whereas Unity's OpenURL opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Open URL: " + url);
		public static void CancelQuit() => cancelled = true;

		public static void Quit() => asked = true;

		// At the end of the frame: sends OnApplicationQuit for the Quit asked for; a Quit asked for during it waits for the next frame.
		internal static void EndFrame()
		{
			if (!asked)
				return;
			asked = false;
			cancelled = false;
			Player.SendAll("OnApplicationQuit");
			Player.quit |= !cancelled;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime = 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Player.log.Add(message.ToString());
			Console.WriteLine(message);
		}
	}

	public enum KeyCode { Escape }
	public enum TouchPhase { Moved }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static HashSet<string> keys = new HashSet<string>();

		public static bool anyKeyDown => keys.Count > 0;
		public static bool GetKeyDown(string name) => keys.Contains(name);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key.ToString().ToLowerInvariant());
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	// Kept in one file; its place is a setting of the host's.
	public static class PlayerPrefs
	{
		public static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Gems", "prefs.txt");
		private static Dictionary<string, string> values;

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file).Where(l => l.Contains('=')))
							values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
				}
				return values;
			}
		}

		public static void Reload() => values = null;
		public static void SetInt(string key, int value) => Values[key] = value.ToString();
		public static void SetFloat(string key, float value) => Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		public static void SetString(string key, string value) => Values[key] = value;
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out string v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;

		/// <summary>
		/// The file is written only by this call, whereas Unity also writes the preferences to disk
		/// by itself when the application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	// Reads Resources/<path>.txt beside the program.
	public static class Resources
	{
		/// <summary>
		/// Only .txt files are found, and they come back as TextAsset, whereas Unity's
		/// Resources.Load loads any kind of asset kept in a Resources folder.
		/// </summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}
	}

	// Pictures, fonts and meshes are blank named placeholders.
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Font : Object { }
	public class Mesh : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		/// <summary>
		/// The property name is ignored, whereas Unity sets the named shader property.
		/// </summary>
		public void SetColor(string property, Color value) => color = value;
		public void SetTexture(string property, Texture value) => mainTexture = value;
		internal Material Copy() => (Material)MemberwiseClone();
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		private Material[] shared = { new Material() };

		/// <summary>
		/// This returns the stored material itself, whereas Unity's renderer.material makes a copy
		/// for the renderer on first use.
		/// </summary>
		public Material material { get => shared[0]; set => shared[0] = value; }
		public Material[] materials { get => shared.Select(m => m.Copy()).ToArray(); set => shared = value; }

		internal override Component Copy()
		{
			Renderer r = (Renderer)base.Copy();
			r.shared = materials;
			return r;
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
		public Color color = Color.white;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		private float playedAt = -1;

		/// <summary>
		/// This stays true for half a second after Play whatever the sound, whereas in Unity it
		/// lasts as long as the clip plays.
		/// </summary>
		public bool isPlaying => playedAt >= 0 && Time.time < playedAt + 0.5f;

		public void Play()
		{
			playedAt = Time.time;
			Debug.Log("Sound: " + gameObject.name + " at volume " + volume);
		}
	}

	// An orthographic camera looking straight down on the board's x-z plane.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = 2 * orthographicSize / Screen.height;
			return new Vector3(transform.position.x + (position.x - Screen.width / 2f) * unit, 0, transform.position.z + (position.y - Screen.height / 2f) * unit);
		}
	}
}
