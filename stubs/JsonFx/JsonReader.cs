// Stands in for the JsonFx.Json reader plug-in: parses JSON text through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace JsonFx.Json
{
	/// <summary>
	/// Untyped results: objects become Dictionary&lt;string, object&gt;, arrays become typed arrays when
	/// every element has the same type (Dictionary&lt;string, object&gt;[], int[], string[] ...), object[]
	/// otherwise, and an empty array is an empty Dictionary&lt;string, object&gt;[] (also castable to
	/// object[]). Numbers are int when they fit, then long, then double.
	/// </summary>
	public class JsonReader
	{
		private static readonly JsonDocumentOptions mOptions = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
		};

		public static object Deserialize(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return null;
			}
			using (JsonDocument doc = JsonDocument.Parse(value, mOptions))
			{
				return ReadUntyped(doc.RootElement);
			}
		}

		public static T Deserialize<T>(string value)
		{
			return (T)Deserialize(value, typeof(T));
		}

		private static object Deserialize(string value, Type type)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return DefaultOf(type);
			}
			using (JsonDocument doc = JsonDocument.Parse(value, mOptions))
			{
				return ReadAs(doc.RootElement, type);
			}
		}

		private static object ReadUntyped(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					dict[p.Name] = ReadUntyped(p.Value);
				}
				return dict;
			case JsonValueKind.Array:
				List<object> items = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
				{
					items.Add(ReadUntyped(item));
				}
				return ToTypedArray(items);
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				int i;
				if (e.TryGetInt32(out i))
				{
					return i;
				}
				long l;
				if (e.TryGetInt64(out l))
				{
					return l;
				}
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		private static Array ToTypedArray(List<object> items)
		{
			if (items.Count == 0)
			{
				return new Dictionary<string, object>[0];
			}
			Type common = null;
			bool hasNull = false;
			bool numeric = true;
			bool hasLong = false;
			bool hasDouble = false;
			bool same = true;
			foreach (object o in items)
			{
				if (o == null)
				{
					hasNull = true;
					numeric = false;
					continue;
				}
				Type t = o.GetType();
				if (t == typeof(long))
				{
					hasLong = true;
				}
				else if (t == typeof(double))
				{
					hasDouble = true;
				}
				else if (t != typeof(int))
				{
					numeric = false;
				}
				if (common == null)
				{
					common = t;
				}
				else if (common != t)
				{
					same = false;
				}
			}
			if (common == null)
			{
				return items.ToArray();
			}
			if (!same && numeric)
			{
				common = hasDouble ? typeof(double) : (hasLong ? typeof(long) : typeof(int));
				same = true;
			}
			if (!same || (hasNull && common.IsValueType))
			{
				return items.ToArray();
			}
			Array result = Array.CreateInstance(common, items.Count);
			for (int n = 0; n < items.Count; n++)
			{
				object o = items[n];
				if (o != null && o.GetType() != common)
				{
					o = Convert.ChangeType(o, common, CultureInfo.InvariantCulture);
				}
				result.SetValue(o, n);
			}
			return result;
		}

		private static object DefaultOf(Type type)
		{
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}

		private static object ReadAs(JsonElement e, Type type)
		{
			if (type == typeof(object))
			{
				return ReadUntyped(e);
			}
			if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined)
			{
				return DefaultOf(type);
			}
			Type underlying = Nullable.GetUnderlyingType(type);
			if (underlying != null)
			{
				return ReadAs(e, underlying);
			}
			if (type == typeof(string))
			{
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			}
			if (type.IsEnum)
			{
				if (e.ValueKind == JsonValueKind.String)
				{
					return Enum.Parse(type, e.GetString(), true);
				}
				return Enum.ToObject(type, e.GetInt64());
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				return ReadPrimitive(e, type);
			}
			if (type.IsArray)
			{
				Type elem = type.GetElementType();
				List<object> items = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
				{
					items.Add(ReadAs(item, elem));
				}
				Array arr = Array.CreateInstance(elem, items.Count);
				for (int n = 0; n < items.Count; n++)
				{
					arr.SetValue(items[n], n);
				}
				return arr;
			}
			if (e.ValueKind == JsonValueKind.Object && typeof(IDictionary).IsAssignableFrom(ConcreteType(type)))
			{
				Type concrete = ConcreteType(type);
				IDictionary dict = (IDictionary)Activator.CreateInstance(concrete, true);
				Type keyType = typeof(object);
				Type valueType = typeof(object);
				if (concrete.IsGenericType)
				{
					Type[] args = concrete.GetGenericArguments();
					keyType = args[0];
					valueType = args[1];
				}
				foreach (JsonProperty p in e.EnumerateObject())
				{
					dict[ReadKey(p.Name, keyType)] = ReadAs(p.Value, valueType);
				}
				return dict;
			}
			if (e.ValueKind == JsonValueKind.Array && typeof(IList).IsAssignableFrom(ConcreteType(type)))
			{
				Type concrete = ConcreteType(type);
				IList list = (IList)Activator.CreateInstance(concrete, true);
				Type elem = concrete.IsGenericType ? concrete.GetGenericArguments()[0] : typeof(object);
				foreach (JsonElement item in e.EnumerateArray())
				{
					list.Add(ReadAs(item, elem));
				}
				return list;
			}
			if (e.ValueKind != JsonValueKind.Object)
			{
				return Convert.ChangeType(ReadUntyped(e), type, CultureInfo.InvariantCulture);
			}
			object obj = Activator.CreateInstance(type, true);
			foreach (JsonProperty p in e.EnumerateObject())
			{
				// Keys are matched only by the exact public field or property name; unlike JsonFx,
				// which also honours its JsonName and JsonIgnore attributes, this stub reads no
				// attributes.
				FieldInfo field = type.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
				if (field != null && !field.IsInitOnly)
				{
					field.SetValue(obj, ReadAs(p.Value, field.FieldType));
					continue;
				}
				PropertyInfo prop = type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
				if (prop != null && prop.CanWrite && prop.GetSetMethod() != null && prop.GetIndexParameters().Length == 0)
				{
					prop.SetValue(obj, ReadAs(p.Value, prop.PropertyType));
				}
			}
			return obj;
		}

		/// <summary>
		/// Interfaces such as IDictionary&lt;K, V&gt; or IList&lt;T&gt; are filled as Dictionary / List.
		/// </summary>
		private static Type ConcreteType(Type type)
		{
			if (!type.IsInterface)
			{
				return type;
			}
			if (type.IsGenericType)
			{
				Type[] args = type.GetGenericArguments();
				if (args.Length == 2)
				{
					return typeof(Dictionary<,>).MakeGenericType(args);
				}
				if (args.Length == 1)
				{
					return typeof(List<>).MakeGenericType(args);
				}
			}
			if (type == typeof(IDictionary))
			{
				return typeof(Hashtable);
			}
			if (type == typeof(IList) || type == typeof(IEnumerable) || type == typeof(ICollection))
			{
				return typeof(ArrayList);
			}
			return type;
		}

		private static object ReadKey(string name, Type keyType)
		{
			if (keyType == typeof(string) || keyType == typeof(object))
			{
				return name;
			}
			if (keyType.IsEnum)
			{
				return Enum.Parse(keyType, name, true);
			}
			return Convert.ChangeType(name, keyType, CultureInfo.InvariantCulture);
		}

		private static object ReadPrimitive(JsonElement e, Type type)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.True:
			case JsonValueKind.False:
				return Convert.ChangeType(e.GetBoolean(), type, CultureInfo.InvariantCulture);
			case JsonValueKind.String:
				return Convert.ChangeType(e.GetString(), type, CultureInfo.InvariantCulture);
			case JsonValueKind.Number:
				if (type == typeof(float) || type == typeof(double))
				{
					return Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
				}
				long l;
				if (e.TryGetInt64(out l))
				{
					return Convert.ChangeType(l, type, CultureInfo.InvariantCulture);
				}
				return Convert.ChangeType(e.GetDecimal(), type, CultureInfo.InvariantCulture);
			default:
				throw new FormatException("JSON " + e.ValueKind + " cannot be read as " + type.Name);
			}
		}
	}
}
