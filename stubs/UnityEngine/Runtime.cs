// Stand-in for UnityEngine's runtime types (math, settings, device, audio, attributes, enums);
// not the engine. The device and the system browser only print what they are asked to do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
		/// <summary>
		/// The load type is dropped. Engine runs every marked method on its first frame, whatever
		/// the type, while Unity runs BeforeSceneLoad and AfterSceneLoad methods at different
		/// points of the first scene load.
		/// </summary>
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
		{
		}
	}

	public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM }

	public enum SystemLanguage { English, Russian }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum KeyCode { Escape }

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		/// <summary>Rotates around z, then x, then y, in degrees, as Unity does.</summary>
		public static Quaternion Euler(Vector3 euler)
		{
			var half = (float)(Math.PI / 360);
			var qx = new Quaternion((float)Math.Sin(euler.x * half), 0, 0, (float)Math.Cos(euler.x * half));
			var qy = new Quaternion(0, (float)Math.Sin(euler.y * half), 0, (float)Math.Cos(euler.y * half));
			var qz = new Quaternion(0, 0, (float)Math.Sin(euler.z * half), (float)Math.Cos(euler.z * half));
			return qy * qx * qz;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf
	{
		public static int Min(int a, int b) => Math.Min(a, b);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// NextDouble never returns 1, while Unity's Random.value can return both 0 and 1.
		/// </summary>
		public static float value => (float)random.NextDouble();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed values; Unity reports the real size of the screen or window.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
	}

	/// <summary>Kept as JSON in PlayerPrefs.json under persistentDataPath, written on each change.</summary>
	public static class PlayerPrefs
	{
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, string> Load()
		{
			return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		}

		static void Set(string key, string value)
		{
			var prefs = Load();
			prefs[key] = value;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
		}

		/// <summary>
		/// Every value is stored as a string, so GetInt parses whatever was saved under the key. A
		/// string saved with SetString is parsed if it holds digits and throws otherwise, where
		/// Unity's GetInt returns the default for a key that does not hold an int.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;

		public static void SetInt(string key, int value) => Set(key, value.ToString());

		public static string GetString(string key, string defaultValue = "") => Load().TryGetValue(key, out var value) ? value : defaultValue;

		public static void SetString(string key, string value) => Set(key, value);
	}

	public static class Application
	{
		/// <summary>
		/// The identifier, version and platform are fixed here, where Unity reads them from the
		/// build's player settings and the device it runs on.
		/// </summary>
		public static string identifier => "com.example.cardgame";
		public static string version => "1.0";
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		/// <summary>The host may set it, as a device's settings would.</summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		/// <summary>The host may set it, as the device's network would.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The folder in STANDIN_DATA_PATH, else standin-data under the temp folder; created on use.</summary>
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("STANDIN_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "standin-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The system browser's stand-in: prints the address and keeps it in Engine.openedURLs.</summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("Application.OpenURL: " + url);
			Engine.openedURLs.Add(url);
		}
	}

	public static class Handheld
	{
		public static void Vibrate() => Console.WriteLine("Handheld.Vibrate");
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("AudioSource plays " + clip.name);
	}

	public static class Resources
	{
		/// <summary>No assets ship: a blank placeholder named after the path.</summary>
		public static T Load<T>(string path) where T : Object, new()
		{
			return new T { name = path };
		}
	}

	public class Animator : Behaviour
	{
		public AnimatorUpdateMode updateMode;
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public int sortingOrder;
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName)
		{
		}
	}
}
