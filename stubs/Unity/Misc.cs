// Stand-in for the rest of the Unity API that the game calls: PlayerPrefs, Debug, Resources, materials and
// renderers, Animator, ParticleSystem, audio, cameras, screen and textures, Social, WWW, JsonUtility,
// the inspector attributes and UnityEngine.UI.Text. Nothing is drawn or heard: each keeps the state that
// the game sets, and audio and URLs are written to the log.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for this process and only ints are kept, unlike Unity, which
		/// keeps PlayerPrefs on disk across runs.
		/// </summary>
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) => values.Remove(key);
		public static void DeleteAll() => values.Clear();
		public static void Save() { }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// Art is not shipped: each path gives one blank material, named after the path's last part.
		public static T Load<T>(string path) where T : Object, new()
		{
			// A path with no asset still gives an object here, unlike Unity, which returns null
			// when nothing is found at the path.
			if (!loaded.TryGetValue(path, out var asset))
				loaded[path] = asset = new T { name = path.Substring(path.LastIndexOf('/') + 1) };
			return (T)asset;
		}
	}

	public class Material : Object
	{
		public Vector2 mainTextureScale = Vector2.one, mainTextureOffset;
		public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(string name) { this.name = name; }
		public void SetColor(string property, Color color) => colors[property] = color;
	}

	public class Renderer : Component
	{
		Material current;
		bool instanced;
		public Material sharedMaterial { get => current; set { current = value; instanced = false; } }

		// The first read makes this renderer's own copy, named "<name> (Instance)".
		public Material material
		{
			get
			{
				if (!instanced && current is not null)
				{
					// Colors set on the shared material are not carried into the copy, unlike
					// Unity, whose instance copies every property of the shared material.
					current = new Material(current.name + " (Instance)") { mainTextureScale = current.mainTextureScale, mainTextureOffset = current.mainTextureOffset };
					instanced = true;
				}
				return current;
			}
			set => sharedMaterial = value;
		}
	}

	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { }

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetTrigger(string name) => bools[name] = true;
		public void SetBool(string name, bool value) => bools[name] = value;
		public void SetFloat(string name, float value) => floats[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
		public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;

		internal override Component Copy()
		{
			var copy = (Animator)base.Copy();
			copy.bools = new Dictionary<string, bool>();
			copy.floats = new Dictionary<string, float>();
			return copy;
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioClip : Object { }
	public class AudioLowPassFilter : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() => PlayOneShot(clip);
		public void PlayOneShot(AudioClip sound) => Debug.Log("Sound: " + sound?.name);
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c is not null);
		public void Render() { }

		// A plain orthographic mapping: the camera's view, orthographicSize high, spans the screen.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			var c = transform.position;
			return new Vector3((p.x - c.x + w) / (2 * w) * Screen.width, (p.y - c.y + h) / (2 * h) * Screen.height, p.z - c.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed here, unlike Unity, which reports the real size of the window
		/// or display.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier =>
			Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }

		// Nothing is rendered, so what is read from the active render target is blank.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
				for (int x = 0; x < (int)source.width && destX + x < width; x++) pixels[(destY + y) * width + destX + x] = new Color(0, 0, 0, 0);
		}

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					var p = pixels[y * width + x];
					raw.Write(new[] { (byte)(p.r * 255), (byte)(p.g * 255), (byte)(p.b * 255), (byte)(p.a * 255) });
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

		static void Chunk(Stream png, string type, byte[] data)
		{
			var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (var b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			png.Write(BigEndian(data.Length));
			png.Write(body);
			png.Write(BigEndian((int)~crc));
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
	}

	// Stand-in for the platform's game service behind Social (Google Play Games): a signed-in local player
	// and the best score reported to each leaderboard.
	public static class Social
	{
		internal static readonly Dictionary<string, long> best = new Dictionary<string, long>();
		public static LocalUser localUser { get; internal set; } = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated) best[board] = Math.Max(score, best.TryGetValue(board, out var b) ? b : 0);
			callback?.Invoke(localUser.authenticated);
		}

		public static void ShowLeaderboardUI()
		{
			foreach (var board in best) Debug.Log("Leaderboard " + board.Key + ": " + localUser.userName + " " + board.Value);
		}
	}

	public class LocalUser
	{
		public bool authenticated;
		public string userName = "Player";
		public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
	}

	// Stand-in for Unity's WWW: file URLs are read from disk; this machine has no other network.
	public class WWW
	{
		public readonly string url, text, error;
		public readonly byte[] bytes;
		public bool isDone => true;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				var uri = new Uri(url);
				if (!uri.IsFile) throw new IOException("no network here: " + url);
				bytes = File.ReadAllBytes(uri.LocalPath);
				text = Encoding.UTF8.GetString(bytes);
			}
			catch (Exception e) { error = e.Message; }
		}

		// The size is taken from a PNG's header; the image itself stays blank.
		public Texture2D texture => error is not null ? null : bytes.Length > 24 && bytes[1] == 'P'
			? new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20))) { name = Path.GetFileName(url) }
			: new Texture2D(2, 2) { name = Path.GetFileName(url) };
	}

	public class WWWForm
	{
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		public void AddField(string field, string value) => fields[field] = value;
		public void AddBinaryData(string field, byte[] contents, string fileName) => fields[field] = contents;
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) =>
			System.Text.Json.JsonSerializer.Deserialize<T>(json, new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
	}

	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public sealed class HideInInspector : Attribute { }
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	internal static class StandIns
	{
		internal static void Reset()
		{
			Social.best.Clear();
			Social.localUser = new LocalUser();
			Facebook.Unity.FB.Reset();
			Prime31.IAP.Reset();
			Prime31.FlurryAnalytics.Reset();
			AdColony.Reset();
			ChartboostSDK.Chartboost.Reset();
			ELANManager.Reset();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour { public string text; }
}
