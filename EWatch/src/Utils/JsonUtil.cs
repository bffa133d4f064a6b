/*
 * Wraps JSON.NET LINQ tokens behind object-typed parameters, so callers can read parsed JSON
 * without handling JToken types. Parse yields a JObject, GetObject and GetArray step into it by
 * property name or array index, and the typed getters read leaf values. Every accessor checks the
 * argument's exact runtime type. When it is not the expected container, the accessor returns null,
 * false, 0 or an empty list, so a walk can continue without its own type tests.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace EWatch.Utils
{
	public class JsonUtil
	{
		/// <summary>
		/// JObject.Parse requires the top-level JSON value to be an object; text whose root is an
		/// array or a scalar throws.
		/// </summary>
		public static object Parse(string json)
		{
			return JObject.Parse(json);
		}

		public static bool IsDefined(object jsonObject, string name)
		{
			if (jsonObject.GetType() == typeof(JObject))
			{
				return ((JObject)jsonObject)[name] != null;
			}

			return false;
		}

		public static string GetString(object jsonObject, string name)
		{
			if (jsonObject.GetType() == typeof(JObject))
			{
				return (string)((JObject)jsonObject)[name];
			}
			return null;
		}

		/// <summary>
		/// A missing property gives null; a present one goes through JToken's explicit int
		/// conversion.
		/// </summary>
		public static int? GetInt(object jsonObject, string name)
		{
			if (jsonObject.GetType() == typeof(JObject))
			{
				JToken jsonToken = ((JObject)jsonObject)[name];
				if (jsonToken != null)
				{
					return (int)jsonToken;
				}
			}
			return null;
		}

		public static double? GetDouble(object jsonObject, string name)
		{
			if (jsonObject.GetType() == typeof(JObject))
			{
				JToken jsonToken = ((JObject)jsonObject)[name];
				if (jsonToken != null)
				{
					return (double)jsonToken;
				}
			}
			return null;
		}

		public static DateTime? GetDateTime(object jsonObject, string name)
		{
			if (jsonObject.GetType() == typeof(JObject))
			{
				JToken jsonToken = ((JObject)jsonObject)[name];
				if (jsonToken != null)
				{
					return (DateTime)jsonToken;
				}
			}
			return null;
		}

		public static object GetObject(object jsonObject, string name)
		{
			if (jsonObject.GetType() == typeof(JObject))
			{
				return ((JObject)jsonObject)[name];
			}
			return null;
		}

		public static object GetObject(object jsonObject, int index)
		{
			if (jsonObject.GetType() == typeof(JArray))
			{
				return ((JArray)jsonObject)[index];
			}
			return null;
		}

		/// <summary>
		/// A property that exists but holds a non-array value makes the JArray cast throw, while a
		/// missing one passes null through.
		/// </summary>
		public static object GetArray(object jsonObject, string name)
		{
			if (jsonObject.GetType() == typeof(JObject))
			{
				return (JArray)((JObject)jsonObject)[name];
			}
			return null;
		}

		public static object GetArray(object jsonObject, int index)
		{
			if (jsonObject.GetType() == typeof(JArray))
			{
				return (JArray)((JArray)jsonObject)[index];
			}
			return null;
		}

		/// <summary>
		/// Only arrays have a count here; an object or any other value gives 0.
		/// </summary>
		public static int GetCount(object jsonObject)
		{
			if (jsonObject.GetType() == typeof(JArray))
			{
				return ((JArray)jsonObject).Count;
			}
			return 0;
		}

		public static ICollection<string> GetPropertyNames(object jsonObject)
		{
			List<string> names = new List<string>();
			if (jsonObject.GetType() == typeof(JObject))
			{
				foreach (JProperty prop in ((JObject)jsonObject).Properties())
				{
					names.Add(prop.Name);
				}
			}
			return names;
		}

		/// <summary>
		/// Produces compact single-line JSON, and obj must serialize to a JSON object for
		/// JObject.FromObject to accept it.
		/// </summary>
		public static string ObjectToString(object obj)
		{
			return JObject.FromObject(obj).ToString(Formatting.None);
		}

		public static object StringToObject(string json, Type type)
		{
			return JsonConvert.DeserializeObject(json, type);
		}

		public static bool IsComment(object jsonObject)
		{
			return jsonObject is JToken && ((JToken)jsonObject).Type == JTokenType.Comment;
		}
	}
}
