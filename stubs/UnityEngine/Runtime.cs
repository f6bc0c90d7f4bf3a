// Stand-in for the Unity engine: logging, player prefs, application, resources, JSON, assets and the web request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for this process, while Unity's PlayerPrefs are saved to disk
		/// between runs.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => prefs[key] = value;
	}

	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		IPhonePlayer,
		Android,
		LinuxPlayer
	}

	public static class Application
	{
		static string dataPath;

		public static readonly List<string> openedURLs = new List<string>();

		/// <summary>
		/// Always LinuxPlayer, whatever system is running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		public static string persistentDataPath
		{
			get
			{
				// A new temporary folder per process, unlike Unity's fixed per-app folder.
				if (dataPath == null)
					dataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-" + Guid.NewGuid().ToString("N"))).FullName;
				return dataPath;
			}
		}

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			// Reads loose files beside the program, not Unity's built assets; other types give
			// null.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".txt"))
				return (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file + ".txt") };
			if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && File.Exists(file + ".json"))
			{
				var asset = (T)JsonSerializer.Deserialize(File.ReadAllText(file + ".json"), typeof(T), JsonUtility.options);
				asset.name = path;
				return asset;
			}
			return null;
		}
	}

	public static class JsonUtility
	{
		internal static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			Converters = { new StringConverter(), new SpriteConverter() },
			TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver
			{
				Modifiers = { FieldsOnly }
			}
		};

		public static string ToJson(object obj)
		{
			return JsonSerializer.Serialize(obj, obj.GetType(), options);
		}

		public static T FromJson<T>(string json)
		{
			return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, options);
		}

		static void FieldsOnly(System.Text.Json.Serialization.Metadata.JsonTypeInfo info)
		{
			if (info.Kind != System.Text.Json.Serialization.Metadata.JsonTypeInfoKind.Object)
				return;
			info.Properties.Clear();
			foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsDefined(typeof(NonSerializedAttribute)) || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))
					continue;
				var property = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
				FieldInfo field = f;
				property.Get = o => field.GetValue(o);
				property.Set = (o, v) => field.SetValue(o, v);
				info.Properties.Add(property);
			}
			info.OnDeserialized = o =>
			{
				foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (f.GetValue(o) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(o, Activator.CreateInstance(f.FieldType));
			};
		}

		class StringConverter : JsonConverter<string>
		{
			public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => reader.GetString();
			public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options) => writer.WriteStringValue(value ?? string.Empty);
			public override bool HandleNull => true;
		}

		class SpriteConverter : JsonConverter<Sprite>
		{
			/// <summary>
			/// Sprites travel as their name alone, where Unity's JsonUtility writes object
			/// references as instance IDs.
			/// </summary>
			public override Sprite Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => new Sprite { name = reader.GetString() };
			public override void Write(Utf8JsonWriter writer, Sprite value, JsonSerializerOptions options) => writer.WriteStringValue(value ? value.name : string.Empty);
		}
	}

	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { rect = rect, name = texture.name };
		}
	}

	public class WWW : IDisposable
	{
		public Texture2D texture { get; }

		/// <summary>
		/// Downloads nothing: a blank 128 by 128 texture named after the URL, unlike Unity's
		/// asynchronous fetch.
		/// </summary>
		public WWW(string url)
		{
			texture = new Texture2D(128, 128) { name = url };
		}

		public void Dispose()
		{
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
	}
}
