using System;
using Newtonsoft.Json;

namespace KJson
{
	/// <summary>
	/// The game's JSON mapper: public fields and readable properties of an object to JSON and back,
	/// honouring JsonIgnore, JsonSerialize, JsonRename and JsonDelete (see JsonContractResolver).
	/// The parsing and writing are done by Json.NET.
	/// </summary>
	public static class JsonMapper
	{
		/// <summary>
		/// When set, a JsonRename(From, To) on a class reads the old key From into the member To.
		/// Read when a type is first mapped; call ClearDatas after changing it.
		/// </summary>
		public static bool EnableRenameAttributes = true;

		/// <summary>
		/// When set, a JsonDelete(Name) on a class skips the key Name when reading; otherwise a key
		/// that no member takes is an error. Read when a type is first mapped; call ClearDatas after
		/// changing it.
		/// </summary>
		public static bool EnableDeleteAttributes = true;

		private static JsonSerializerSettings settings;

		private static JsonSerializerSettings Settings
		{
			get
			{
				if (settings == null)
				{
					settings = new JsonSerializerSettings();
					settings.ContractResolver = new JsonContractResolver();
					// A key that no member takes is an error, unless a JsonDelete names it.
					settings.MissingMemberHandling = MissingMemberHandling.Error;
					// A member is set to what was read, not added to the collection its
					// initializer made.
					settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
					// Strings stay strings; a DateTime member still reads its string.
					settings.DateParseHandling = DateParseHandling.None;
				}
				return settings;
			}
		}

		/// <summary>
		/// Drops what was learnt about the types mapped so far, so the next call maps them again
		/// with the current EnableRenameAttributes and EnableDeleteAttributes.
		/// </summary>
		public static void ClearDatas()
		{
			settings = null;
		}

		public static string ToJson(object obj, bool escapeStrings = false)
		{
			return Write(obj, Formatting.None, escapeStrings);
		}

		public static string ToJsonPretty(object obj, bool escapeStrings = false)
		{
			return Write(obj, Formatting.Indented, escapeStrings);
		}

		public static T ToObject<T>(string json)
		{
			return (T)ToObject(json, typeof(T));
		}

		public static object ToObject(string json, Type type)
		{
			return JsonConvert.DeserializeObject(json, type, Settings);
		}

		/// <summary>
		/// With escapeStrings the whole text is escaped to sit inside a string: " becomes \" and \
		/// becomes \\.
		/// </summary>
		private static string Write(object obj, Formatting formatting, bool escapeStrings)
		{
			string json = JsonConvert.SerializeObject(obj, formatting, Settings);
			if (escapeStrings)
			{
				json = json.Replace("\\", "\\\\").Replace("\"", "\\\"");
			}
			return json;
		}
	}
}
