// Stands in for the JsonFx.Json writer plug-in: writes JSON text through System.Text.Json's Utf8JsonWriter.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace JsonFx.Json
{
	/// <summary>
	/// Writes dictionaries as objects (keys as text), other collections as arrays, enums by name,
	/// and plain objects by their public read/write properties and public fields.
	/// </summary>
	public class JsonWriter
	{
		private const int MaxDepth = 64;

		private static readonly JsonWriterOptions mOptions = new JsonWriterOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			SkipValidation = true,
		};

		public static string Serialize(object value)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, mOptions))
				{
					Write(writer, value, 0);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void Write(Utf8JsonWriter w, object value, int depth)
		{
			if (depth > MaxDepth)
			{
				throw new InvalidOperationException("JsonWriter: nesting deeper than " + MaxDepth + " (reference loop?)");
			}
			if (value == null || value is DBNull)
			{
				w.WriteNullValue();
				return;
			}
			Type type = value.GetType();
			if (value is string || value is char)
			{
				w.WriteStringValue(value.ToString());
			}
			else if (value is bool)
			{
				w.WriteBooleanValue((bool)value);
			}
			else if (type.IsEnum)
			{
				w.WriteStringValue(value.ToString());
			}
			else if (value is float)
			{
				w.WriteRawValue(((float)value).ToString("R", System.Globalization.CultureInfo.InvariantCulture), true);
			}
			else if (value is double)
			{
				w.WriteRawValue(((double)value).ToString("R", System.Globalization.CultureInfo.InvariantCulture), true);
			}
			else if (value is decimal)
			{
				w.WriteNumberValue((decimal)value);
			}
			else if (type.IsPrimitive)
			{
				w.WriteRawValue(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), true);
			}
			else if (value is DateTime)
			{
				w.WriteStringValue(((DateTime)value).ToString("o", System.Globalization.CultureInfo.InvariantCulture));
			}
			else if (value is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					w.WritePropertyName(Convert.ToString(entry.Key, System.Globalization.CultureInfo.InvariantCulture));
					Write(w, entry.Value, depth + 1);
				}
				w.WriteEndObject();
			}
			else if (value is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object item in (IEnumerable)value)
				{
					Write(w, item, depth + 1);
				}
				w.WriteEndArray();
			}
			else
			{
				// Members are picked only by being public instance properties and fields; their
				// attributes are not read. A JsonFx JsonIgnore or JsonName on a member changes
				// nothing here, unlike the JsonFx writer, which skips or renames such members.
				w.WriteStartObject();
				foreach (PropertyInfo prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (!prop.CanRead || !prop.CanWrite || prop.GetGetMethod() == null || prop.GetSetMethod() == null || prop.GetIndexParameters().Length > 0)
					{
						continue;
					}
					w.WritePropertyName(prop.Name);
					Write(w, prop.GetValue(value), depth + 1);
				}
				foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					w.WritePropertyName(field.Name);
					Write(w, field.GetValue(value), depth + 1);
				}
				w.WriteEndObject();
			}
		}
	}
}
