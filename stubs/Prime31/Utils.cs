// Stand-in for the Prime31 helpers (Prime31.Utils.logObject, Prime31.Json.decodeObject): logging of an object and JSON-to-object conversion, over System.Text.Json.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(Json.Describe(obj));
		}
	}

	public static class Json
	{
		private static readonly JsonSerializerOptions m_options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

		// Converts a graph answer (JSON text, or its decoded dictionaries and lists) into T.
		public static T decodeObject<T>(object jsonObject)
		{
			if (jsonObject == null)
				return default(T);
			if (jsonObject is T)
				return (T)jsonObject;
			string json = jsonObject as string;
			if (json == null)
				json = JsonSerializer.Serialize(jsonObject, m_options);
			return JsonSerializer.Deserialize<T>(json, m_options);
		}

		internal static string Describe(object obj)
		{
			if (obj == null)
				return "null";
			try
			{
				return JsonSerializer.Serialize(obj, obj.GetType(), m_options);
			}
			catch (Exception)
			{
				return obj.ToString();
			}
		}
	}
}
