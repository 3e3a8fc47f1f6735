// Engine stand-in: JsonUtility (the engine's JSON over serialized fields), written on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Converts objects to and from JSON the way the engine serializes them: over FIELDS, not
	/// properties. A field is written when it is an instance field that is public or marks
	/// [SerializeField], is neither readonly, const nor [NonSerialized], and has a serializable
	/// type: a primitive, string, enum, an engine value type (Vector2/3/4, Quaternion, Color,
	/// Color32, Rect, Bounds, Matrix4x4, LayerMask), a [Serializable] class or struct (recursively,
	/// at most 10 levels deep), an engine object reference, or an array or List&lt;T&gt; of those.
	/// Base-class fields come first. Null strings are written as "", null arrays and lists as [],
	/// null [Serializable] classes as a default instance, engine objects as {"instanceID":id}.
	/// Reading: an engine object field is found by instanceID among live objects (0 is null), or,
	/// given a JSON string, loaded with Resources.Load(string, fieldType).
	/// </summary>
	public static class JsonUtility
	{
		private const int MaxDepth = 10;

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			JsonWriterOptions options = new JsonWriterOptions();
			options.Indented = prettyPrint;
			options.IndentSize = 4;
			options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
				{
					WriteFields(writer, obj, obj.GetType(), 0);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
			{
				return;
			}
			if (objectToOverwrite.GetType().IsValueType)
			{
				throw new ArgumentException("Cannot overwrite a value type: pass a class or engine object.");
			}
			using (JsonDocument document = Parse(json))
			{
				ReadFields(document.RootElement, objectToOverwrite, objectToOverwrite.GetType(), 0);
			}
		}

		private static JsonDocument Parse(string json)
		{
			try
			{
				JsonDocumentOptions options = new JsonDocumentOptions();
				options.AllowTrailingCommas = true;
				options.CommentHandling = JsonCommentHandling.Skip;
				return JsonDocument.Parse(json, options);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}

		// ---- which fields ----

		private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		private static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] cached;
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out cached))
				{
					return cached;
				}
			}
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				if (t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t))
				{
					// The engine's own object classes keep their state natively.
					continue;
				}
				chain.Insert(0, t);
			}
			List<FieldInfo> fields = new List<FieldInfo>();
			HashSet<string> names = new HashSet<string>();
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Auto-property backing fields, whose names contain '<', are skipped here even
					// when marked [field: SerializeField]; the engine's serializer does write such
					// a marked backing field.
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || f.Name.Contains("<"))
					{
						continue;
					}
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
					{
						continue;
					}
					if (!IsSerializable(f.FieldType, true) || !names.Add(f.Name))
					{
						continue;
					}
					fields.Add(f);
				}
			}
			cached = fields.ToArray();
			lock (fieldCache)
			{
				fieldCache[type] = cached;
			}
			return cached;
		}

		private static bool IsEngineValue(Type t)
		{
			return t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Quaternion)
				|| t == typeof(Color) || t == typeof(Color32) || t == typeof(Rect) || t == typeof(Bounds)
				|| t == typeof(Matrix4x4) || t == typeof(LayerMask);
		}

		private static bool IsPlain(Type t)
		{
			return t.IsPrimitive || t == typeof(string) || t.IsEnum;
		}

		private static Type ElementType(Type t)
		{
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				return t.GetElementType();
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return t.GetGenericArguments()[0];
			}
			return null;
		}

		private static bool IsSerializable(Type t, bool allowCollection)
		{
			if (t == typeof(IntPtr) || t == typeof(UIntPtr))
			{
				return false;
			}
			if (IsPlain(t) || IsEngineValue(t) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			Type element = ElementType(t);
			if (element != null)
			{
				return allowCollection && IsSerializable(element, false);
			}
			if (t.IsArray || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition || t.IsPointer || typeof(Delegate).IsAssignableFrom(t))
			{
				return false;
			}
			if (t.IsGenericType && t.Assembly != typeof(Object).Assembly)
			{
				return false;
			}
			return t.IsDefined(typeof(SerializableAttribute), false) && (t.IsValueType || t.IsClass) && t != typeof(decimal);
		}

		private static object CreateInstance(Type t)
		{
			try
			{
				if (typeof(ScriptableObject).IsAssignableFrom(t))
				{
					return ScriptableObject.CreateInstance(t);
				}
				return Activator.CreateInstance(t, true);
			}
			catch (Exception)
			{
				return null;
			}
		}

		// ---- writing ----

		private static void WriteFields(Utf8JsonWriter w, object obj, Type type, int depth)
		{
			w.WriteStartObject();
			if (IsEngineValue(type))
			{
				WriteEngineValueBody(w, obj, type);
			}
			else if (depth <= MaxDepth)
			{
				foreach (FieldInfo f in SerializedFields(type))
				{
					w.WritePropertyName(f.Name);
					WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
				}
			}
			w.WriteEndObject();
		}

		private static void WriteEngineValueBody(Utf8JsonWriter w, object value, Type type)
		{
			if (type == typeof(Rect))
			{
				Rect r = (Rect)value;
				w.WritePropertyName("x");
				WriteFloat(w, r.x);
				w.WritePropertyName("y");
				WriteFloat(w, r.y);
				w.WritePropertyName("width");
				WriteFloat(w, r.width);
				w.WritePropertyName("height");
				WriteFloat(w, r.height);
				return;
			}
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(value), f.FieldType, 0);
			}
		}

		private static void WriteFloat(Utf8JsonWriter w, double d)
		{
			if (double.IsNaN(d) || double.IsInfinity(d))
			{
				w.WriteStringValue(double.IsNaN(d) ? "NaN" : (d > 0 ? "Infinity" : "-Infinity"));
			}
			else
			{
				w.WriteNumberValue(d);
			}
		}

		private static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
		{
			if (type == typeof(string))
			{
				w.WriteStringValue((string)value ?? "");
			}
			else if (type == typeof(bool))
			{
				w.WriteBooleanValue((bool)value);
			}
			else if (type == typeof(float))
			{
				float f = (float)value;
				if (float.IsNaN(f) || float.IsInfinity(f))
				{
					WriteFloat(w, f);
				}
				else
				{
					w.WriteNumberValue(f);
				}
			}
			else if (type == typeof(double))
			{
				WriteFloat(w, (double)value);
			}
			else if (type == typeof(ulong))
			{
				w.WriteNumberValue((ulong)value);
			}
			else if (type == typeof(char))
			{
				w.WriteNumberValue((long)(char)value);
			}
			else if (type.IsEnum || type.IsPrimitive)
			{
				w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			else if (typeof(Object).IsAssignableFrom(type))
			{
				Object o = value as Object;
				w.WriteStartObject();
				w.WritePropertyName("instanceID");
				w.WriteNumberValue(o != null ? o.GetInstanceID() : 0);
				w.WriteEndObject();
			}
			else if (ElementType(type) != null)
			{
				Type element = ElementType(type);
				w.WriteStartArray();
				IEnumerable items = value as IEnumerable;
				if (items != null && depth <= MaxDepth)
				{
					foreach (object item in items)
					{
						WriteValue(w, item, element, depth);
					}
				}
				w.WriteEndArray();
			}
			else
			{
				if (value == null)
				{
					value = CreateInstance(type);
				}
				if (value == null || depth > MaxDepth)
				{
					w.WriteStartObject();
					w.WriteEndObject();
				}
				else
				{
					WriteFields(w, value, type, depth);
				}
			}
		}

		// ---- reading ----

		private static void ReadFields(JsonElement e, object target, Type type, int depth)
		{
			if (e.ValueKind != JsonValueKind.Object || depth > MaxDepth)
			{
				return;
			}
			foreach (FieldInfo f in SerializedFields(type))
			{
				JsonElement property;
				if (!e.TryGetProperty(f.Name, out property))
				{
					continue;
				}
				object current = f.GetValue(target);
				object value;
				if (TryRead(property, f.FieldType, current, depth + 1, out value))
				{
					f.SetValue(target, value);
				}
			}
		}

		private static bool TryRead(JsonElement e, Type type, object current, int depth, out object value)
		{
			value = current;
			try
			{
				if (type == typeof(string))
				{
					if (e.ValueKind == JsonValueKind.String)
					{
						value = e.GetString();
						return true;
					}
					if (e.ValueKind == JsonValueKind.Null)
					{
						value = "";
						return true;
					}
					if (e.ValueKind == JsonValueKind.Number || e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False)
					{
						value = e.GetRawText();
						return true;
					}
					return false;
				}
				if (type == typeof(bool))
				{
					if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False)
					{
						value = e.GetBoolean();
						return true;
					}
					if (e.ValueKind == JsonValueKind.Number)
					{
						value = e.GetDouble() != 0.0;
						return true;
					}
					return false;
				}
				if (type.IsEnum)
				{
					if (e.ValueKind == JsonValueKind.Number)
					{
						value = Enum.ToObject(type, e.GetInt64());
						return true;
					}
					if (e.ValueKind == JsonValueKind.String)
					{
						value = Enum.Parse(type, e.GetString(), true);
						return true;
					}
					return false;
				}
				if (type.IsPrimitive)
				{
					double d;
					if (e.ValueKind == JsonValueKind.Number)
					{
						if (type == typeof(float) || type == typeof(double))
						{
							d = e.GetDouble();
						}
						else if (type == typeof(ulong))
						{
							value = e.GetUInt64();
							return true;
						}
						else
						{
							value = Convert.ChangeType(e.GetInt64(), type, CultureInfo.InvariantCulture);
							return true;
						}
					}
					else if (e.ValueKind == JsonValueKind.String && (type == typeof(float) || type == typeof(double)))
					{
						string s = e.GetString();
						if (s == "NaN")
						{
							d = double.NaN;
						}
						else if (s == "Infinity")
						{
							d = double.PositiveInfinity;
						}
						else if (s == "-Infinity")
						{
							d = double.NegativeInfinity;
						}
						else if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
						{
							return false;
						}
					}
					else if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False)
					{
						value = Convert.ChangeType(e.GetBoolean() ? 1 : 0, type, CultureInfo.InvariantCulture);
						return true;
					}
					else
					{
						return false;
					}
					value = Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
					return true;
				}
				if (typeof(Object).IsAssignableFrom(type))
				{
					return TryReadObjectReference(e, type, out value) || RestoreCurrent(current, out value);
				}
				Type element = ElementType(type);
				if (element != null)
				{
					if (e.ValueKind == JsonValueKind.Null)
					{
						value = type.IsArray ? (object)Array.CreateInstance(element, 0) : Activator.CreateInstance(type);
						return true;
					}
					if (e.ValueKind != JsonValueKind.Array)
					{
						return false;
					}
					List<object> items = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
					{
						object read;
						TryRead(item, element, DefaultOf(element), depth, out read);
						items.Add(read);
					}
					if (type.IsArray)
					{
						Array array = Array.CreateInstance(element, items.Count);
						for (int i = 0; i < items.Count; i++)
						{
							array.SetValue(items[i], i);
						}
						value = array;
					}
					else
					{
						IList list = (IList)Activator.CreateInstance(type);
						foreach (object item in items)
						{
							list.Add(item);
						}
						value = list;
					}
					return true;
				}
				if (e.ValueKind != JsonValueKind.Object)
				{
					return false;
				}
				if (IsEngineValue(type))
				{
					value = ReadEngineValue(e, type, current);
					return true;
				}
				object target = current ?? CreateInstance(type);
				if (target == null)
				{
					return false;
				}
				ReadFields(e, target, type, depth);
				value = target;
				return true;
			}
			catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException || ex is ArgumentException || ex is InvalidCastException)
			{
				value = current;
				return false;
			}
		}

		private static bool RestoreCurrent(object current, out object value)
		{
			value = current;
			return false;
		}

		private static object DefaultOf(Type t)
		{
			if (t == typeof(string))
			{
				return "";
			}
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		private static object ReadEngineValue(JsonElement e, Type type, object current)
		{
			object boxed = current ?? Activator.CreateInstance(type);
			if (type == typeof(Rect))
			{
				Rect r = (Rect)boxed;
				JsonElement p;
				if (e.TryGetProperty("x", out p) && p.ValueKind == JsonValueKind.Number)
				{
					r.x = (float)p.GetDouble();
				}
				if (e.TryGetProperty("y", out p) && p.ValueKind == JsonValueKind.Number)
				{
					r.y = (float)p.GetDouble();
				}
				if (e.TryGetProperty("width", out p) && p.ValueKind == JsonValueKind.Number)
				{
					r.width = (float)p.GetDouble();
				}
				if (e.TryGetProperty("height", out p) && p.ValueKind == JsonValueKind.Number)
				{
					r.height = (float)p.GetDouble();
				}
				return r;
			}
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				JsonElement p;
				object read;
				if (e.TryGetProperty(f.Name, out p) && TryRead(p, f.FieldType, f.GetValue(boxed), 0, out read))
				{
					f.SetValue(boxed, read);
				}
			}
			return boxed;
		}

		private static bool TryReadObjectReference(JsonElement e, Type type, out object value)
		{
			value = null;
			if (e.ValueKind == JsonValueKind.Null)
			{
				return true;
			}
			if (e.ValueKind == JsonValueKind.String)
			{
				// A JSON string in an engine object field is treated as a Resources path and
				// loaded as the field's type; the engine's JsonUtility does no such path lookup.
				value = Resources.Load(e.GetString(), type);
				return true;
			}
			JsonElement id;
			if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty("instanceID", out id) || id.ValueKind != JsonValueKind.Number)
			{
				return false;
			}
			int instanceId = id.GetInt32();
			if (instanceId == 0)
			{
				return true;
			}
			foreach (Object o in EngineHost.FindLiveObjects(type))
			{
				if (o.GetInstanceID() == instanceId)
				{
					value = o;
					return true;
				}
			}
			return false;
		}
	}
}
