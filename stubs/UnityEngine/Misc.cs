// Stand-in for small parts of the Unity engine (UnityEngine.Screen/JsonUtility/UnityException/GUIText and the enums NetworkReachability, SystemLanguage, Space, SendMessageOptions).
using System;
using System.Text.Json;

namespace UnityEngine
{
	public static class Screen
	{
		// The size of a landscape 720p phone screen.
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
	}

	public enum Space
	{
		World,
		Self,
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}

	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}

	public class GUIText : Behaviour
	{
	}

	public static class JsonUtility
	{
		// Public fields, as Unity's serializer; numbers may also come as strings.
		private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
		};

		public static string ToJson(object obj)
		{
			// System.Text.Json also writes public properties and skips private [SerializeField]
			// fields. Unity's JsonUtility writes only serializable fields, so the JSON text can
			// differ.
			return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return default(T);
			}
			try
			{
				return JsonSerializer.Deserialize<T>(json, s_Options);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}
	}
}
