// Stands in for the Unity engine: JsonUtility, with Unity's field rules (see UnitySerializer).
// A reference to an engine object is written as {"instanceID":N} (0 for none) and read back as that
// object while it is alive in this run, else as null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly Dictionary<int, WeakReference<Object>> written = new Dictionary<int, WeakReference<Object>>();
		static readonly UnitySerializer.ReadMode readMode = new UnitySerializer.ReadMode { references = ReadReference };

		public static string ToJson(object obj) { return ToJson(obj, false); }

		// Pretty output is indented by four spaces. A null object gives "".
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			if (obj.GetType().IsPrimitive || obj is string || obj.GetType().IsArray || obj is System.Collections.IList)
				return "{}";
			var stream = new MemoryStream();
			var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (var writer = new Utf8JsonWriter(stream, options))
				UnitySerializer.WriteFields(writer, obj, 0, Remember);
			if (prettyPrint)
			{
				// Indented from the compact text, which keeps each number as written ("1.0").
				byte[] compact = stream.ToArray();
				stream = new MemoryStream();
				options.Indented = true;
				options.IndentSize = 4;
				using (JsonDocument document = JsonDocument.Parse(compact))
				using (var writer = new Utf8JsonWriter(stream, options))
					document.RootElement.WriteTo(writer);
			}
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		// Sets the object's fields named in the JSON; the others keep their values.
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json))
				return;
			if (objectToOverwrite == null)
				throw new ArgumentNullException("objectToOverwrite");
			Read(json, objectToOverwrite);
		}

		static void Read(string json, object target)
		{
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
				UnitySerializer.ReadFields(target, document.RootElement, 0, readMode);
		}

		static int Remember(Object obj)
		{
			if (obj == null)
				return 0;
			lock (written)
				written[obj.GetInstanceID()] = new WeakReference<Object>(obj);
			return obj.GetInstanceID();
		}

		static bool ReadReference(Type type, JsonElement element, out Object value)
		{
			value = null;
			JsonElement id;
			if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty("instanceID", out id) || id.ValueKind != JsonValueKind.Number)
				return false;
			WeakReference<Object> reference;
			Object found;
			lock (written)
			{
				if (written.TryGetValue(id.GetInt32(), out reference) && reference.TryGetTarget(out found) && found != null && type.IsInstanceOfType(found))
					value = found;
			}
			return true;
		}
	}
}
