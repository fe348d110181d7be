// Stands in for the Unity engine: JsonUtility, with Unity's field rules (see UnitySerializer).
// Written from the game's one use, the profile (PlayerStats): it holds no reference to an engine
// object, so none is written or read here.
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly UnitySerializer.ReadMode readMode = new UnitySerializer.ReadMode();

		public static string ToJson(object obj)
		{
			var stream = new MemoryStream();
			var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (var writer = new Utf8JsonWriter(stream, options))
				UnitySerializer.WriteFields(writer, obj, 0, null);
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		// Sets the object's fields named in the JSON; the others keep their values.
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json))
				return;
			JsonDocument document;
			try
			{
				document = JsonDocument.Parse(json);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
			using (document)
				UnitySerializer.ReadFields(objectToOverwrite, document.RootElement, 0, readMode);
		}
	}
}
