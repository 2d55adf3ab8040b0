using KJson;

namespace RalroRo.Extensions
{
	/// <summary>
	/// A component containing a number of helper functions for working with json strings
	/// </summary>
	public static class JSONExtension
	{
		/// <summary>
		/// Converts a class variable to a Json string
		/// </summary>
		/// <typeparam name="T">The class variable type</typeparam>
		/// <param name="t">The class instance variable</param>
		/// <param name="escapeStrings">Should the json string be escaped ex: " become \ "  </param>
		/// <returns>A string formatted json from the class instance</returns>
		public static string ToJson<T>(this T t, bool escapeStrings = false)
		{
			return JsonMapper.ToJson(t, escapeStrings);
		}

		/// <summary>
		/// Same conversion as ToJson through JsonMapper.ToJsonPretty, with the same escaping flag.
		/// </summary>
		public static string ToJsonPretty<T>(this T t, bool escapeStrings = false)
		{
			return JsonMapper.ToJsonPretty(t, escapeStrings);
		}

		/// <summary>
		/// Converts a Json string to a class type   
		/// </summary>
		/// <typeparam name="T">the class type</typeparam>
		/// <param name="json">the json string</param>
		/// <returns>the instantiated class from the json string</returns>
		public static T FromJsonString<T>(this string json)
		{
			return JsonMapper.ToObject<T>(json);
		}

		/// <summary>
		/// Converts a Json string to a type   
		/// </summary>
		/// <param name="json">the json string</param>
		/// <returns>the instantiated type from the json string</returns>
		public static object FromJsonString(this string json, System.Type type)
		{
			return JsonMapper.ToObject(json, type);
		}

		/// <summary>
		/// Load a json file with the filename and convert it to the given type filled with the data from the file
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <typeparam name="T">class type to convert</typeparam> 
		public static T FromJson<T>(this string filename)
		{
			// The whole file is read as UTF-8, and the using block closes the reader even when
			// parsing throws. A missing file throws from the StreamReader constructor.
			using (System.IO.TextReader reader = new System.IO.StreamReader(filename, System.Text.Encoding.UTF8))
			{
				string json_str = reader.ReadToEnd();
				return JsonMapper.ToObject<T>(json_str);
			}
		}
	}
}
