// Stands in for the Unity engine: the rules of Unity's serializer, shared by JsonUtility and by the
// Resources asset loader, and ISerializationCallbackReceiver.
// A field is serialized when it is an instance field that is public (and not [NonSerialized]) or
// marked [SerializeField], is not readonly, and its type is one Unity serializes: a primitive,
// string, enum (as its number), a UnityEngine.Object reference, a [Serializable] class or struct
// (engine structs such as Vector2 and Color included), or a one-dimensional array or List<T> of
// those. Properties, dictionaries, interfaces, abstract classes and nested lists are not. Base
// class fields come first; the engine's own base classes (MonoBehaviour, ScriptableObject...) add
// none. Nesting stops at 10 levels, so a class that holds itself does not recurse for ever.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	static class UnitySerializer
	{
		const int MaxDepth = 10;

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		// Reads a reference to an engine object from its JSON value; false leaves the field as it is.
		internal delegate bool ReferenceReader(Type type, JsonElement element, out Object value);

		// How a reader takes references, and whether a string may stand for a serializable class
		// that has a constructor taking one string (data assets write a ClassTypeReference so).
		internal sealed class ReadMode
		{
			public ReferenceReader references;
			public bool stringConstructed;
		}

		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> fields;
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out fields))
					return fields;
			}
			var hierarchy = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && !IsEngineClass(t); t = t.BaseType)
				hierarchy.Insert(0, t);
			fields = new List<FieldInfo>();
			foreach (Type t in hierarchy)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool marked = field.IsPublic ? !field.IsDefined(typeof(NonSerializedAttribute), false) : field.IsDefined(typeof(SerializeField), false);
					if (marked && !field.IsInitOnly && IsSerializableType(field.FieldType))
						fields.Add(field);
				}
			}
			lock (fieldCache)
				fieldCache[type] = fields;
			return fields;
		}

		// An engine class (Object and the components and assets below it) declares no serialized fields.
		static bool IsEngineClass(Type t)
		{
			return t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t);
		}

		internal static bool IsSerializableType(Type type)
		{
			if (IsListOrArray(type))
			{
				Type element = ElementType(type);
				return element != null && !IsListOrArray(element) && IsSerializableType(element);
			}
			return IsLeaf(type) || typeof(Object).IsAssignableFrom(type) || IsSerializableClass(type);
		}

		static bool IsLeaf(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string);
		}

		static bool IsSerializableClass(Type type)
		{
			if (type.IsAbstract || type.IsInterface || type.IsPointer || type.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(type))
				return false;
			if (type.IsValueType && type.Assembly == typeof(Object).Assembly)
				return true;
			string ns = type.Namespace ?? "";
			return type.IsDefined(typeof(SerializableAttribute), false) && ns != "System" && !ns.StartsWith("System.");
		}

		static bool IsListOrArray(Type type)
		{
			return type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
		}

		static Type ElementType(Type type)
		{
			if (type.IsArray)
				return type.GetArrayRank() == 1 ? type.GetElementType() : null;
			return type.GetGenericArguments()[0];
		}

		// A new instance as Unity makes one: through the parameterless constructor when there is one.
		internal static object CreateInstance(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// ---- writing ----

		internal static void WriteFields(Utf8JsonWriter writer, object obj, int depth, Func<Object, int> referenceId)
		{
			ISerializationCallbackReceiver receiver = obj as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnBeforeSerialize();
			writer.WriteStartObject();
			foreach (FieldInfo field in SerializedFields(obj.GetType()))
			{
				if (depth >= MaxDepth && IsSerializableClass(field.FieldType) && !field.FieldType.IsValueType)
					continue;
				writer.WritePropertyName(field.Name);
				WriteValue(writer, field.FieldType, field.GetValue(obj), depth + 1, referenceId);
			}
			writer.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter writer, Type type, object value, int depth, Func<Object, int> referenceId)
		{
			if (type == typeof(string))
				writer.WriteStringValue((string)value ?? "");
			else if (type == typeof(bool))
				writer.WriteBooleanValue((bool)value);
			else if (type == typeof(float))
				writer.WriteRawValue(FormatReal(((float)value).ToString("R", CultureInfo.InvariantCulture)), true);
			else if (type == typeof(double))
				writer.WriteRawValue(FormatReal(((double)value).ToString("R", CultureInfo.InvariantCulture)), true);
			else if (type == typeof(ulong))
				writer.WriteNumberValue((ulong)value);
			else if (type.IsEnum || type.IsPrimitive)
				writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			else if (typeof(Object).IsAssignableFrom(type))
			{
				writer.WriteStartObject();
				writer.WriteNumber("instanceID", referenceId((Object)value));
				writer.WriteEndObject();
			}
			else if (IsListOrArray(type))
			{
				Type element = ElementType(type);
				writer.WriteStartArray();
				if (value != null)
				{
					foreach (object item in (IEnumerable)value)
						WriteValue(writer, element, item, depth, referenceId);
				}
				writer.WriteEndArray();
			}
			else
			{
				// Unity has no null for a serializable class: it is written as a new default instance.
				WriteFields(writer, value ?? CreateInstance(type), depth, referenceId);
			}
		}

		// Whole numbers keep a decimal point ("1.0"), as Unity writes them.
		static string FormatReal(string text)
		{
			if (text.IndexOfAny(new[] { '.', 'E', 'e', 'N', 'I' }) < 0)
				text += ".0";
			return text;
		}

		// ---- reading ----

		// Sets each serialized field found in the JSON object; fields it does not name keep their values.
		internal static void ReadFields(object target, JsonElement json, int depth, ReadMode mode)
		{
			if (json.ValueKind == JsonValueKind.Object)
			{
				foreach (FieldInfo field in SerializedFields(target.GetType()))
				{
					JsonElement element;
					if (!json.TryGetProperty(field.Name, out element))
						continue;
					if (depth >= MaxDepth && IsSerializableClass(field.FieldType) && !field.FieldType.IsValueType)
						continue;
					object value;
					if (TryRead(field.FieldType, element, field.GetValue(target), depth + 1, mode, out value))
						field.SetValue(target, value);
				}
			}
			ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnAfterDeserialize();
		}

		static bool TryRead(Type type, JsonElement element, object existing, int depth, ReadMode mode, out object value)
		{
			value = null;
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object reference;
				bool read = mode.references(type, element, out reference);
				value = reference;
				return read;
			}
			switch (element.ValueKind)
			{
				case JsonValueKind.String:
					if (type == typeof(string))
					{
						value = element.GetString();
						return true;
					}
					ConstructorInfo fromString = mode.stringConstructed && IsSerializableClass(type) ? type.GetConstructor(new[] { typeof(string) }) : null;
					if (fromString == null)
						return false;
					value = fromString.Invoke(new object[] { element.GetString() });
					return true;
				case JsonValueKind.True:
				case JsonValueKind.False:
					if (type != typeof(bool))
						return false;
					value = element.GetBoolean();
					return true;
				case JsonValueKind.Number:
					return TryReadNumber(type, element, out value);
				case JsonValueKind.Array:
					if (!IsListOrArray(type))
						return false;
					Type elementType = ElementType(type);
					var items = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						object itemValue;
						if (!TryRead(elementType, item, null, depth, mode, out itemValue))
							itemValue = elementType.IsValueType ? Activator.CreateInstance(elementType) : null;
						if (itemValue == null && !typeof(Object).IsAssignableFrom(elementType) && elementType != typeof(string))
							itemValue = CreateInstance(elementType);
						items.Add(itemValue);
					}
					if (type.IsArray)
					{
						Array array = Array.CreateInstance(elementType, items.Count);
						for (int i = 0; i < items.Count; i++)
							array.SetValue(items[i], i);
						value = array;
					}
					else
					{
						IList list = (IList)Activator.CreateInstance(type);
						foreach (object item in items)
							list.Add(item);
						value = list;
					}
					return true;
				case JsonValueKind.Object:
					if (IsLeaf(type) || IsListOrArray(type))
						return false;
					object instance = existing ?? CreateInstance(type);
					ReadFields(instance, element, depth, mode);
					value = instance;
					return true;
				default:
					return false;
			}
		}

		static bool TryReadNumber(Type type, JsonElement element, out object value)
		{
			value = null;
			double number;
			if (!element.TryGetDouble(out number))
				return false;
			long whole;
			bool isWhole = element.TryGetInt64(out whole);
			if (type.IsEnum)
			{
				value = Enum.ToObject(type, isWhole ? whole : (long)number);
				return true;
			}
			if (type == typeof(float))
				value = (float)number;
			else if (type == typeof(double))
				value = number;
			else if (type == typeof(ulong))
				value = element.TryGetUInt64(out ulong big) ? big : (ulong)number;
			else if (type.IsPrimitive && type != typeof(bool) && type != typeof(IntPtr) && type != typeof(UIntPtr))
			{
				try
				{
					value = Convert.ChangeType(isWhole ? whole : (long)number, type, CultureInfo.InvariantCulture);
				}
				catch (OverflowException)
				{
					return false;
				}
			}
			else
				return false;
			return true;
		}
	}
}
