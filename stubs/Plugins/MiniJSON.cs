// Stand-in for the MiniJSON plugin (Json.Serialize / Json.Deserialize), written from this game's calls; hands on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string, object>, arrays List<object>, numbers long or double; null or blank text gives null.
		public static object Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json)) return null;
			using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Read(p.Value);
					return d;
				case JsonValueKind.Array:
					var l = new List<object>();
					foreach (JsonElement i in e.EnumerateArray()) l.Add(Read(i));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long n) ? (object)n : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) Write(w, obj);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static void Write(Utf8JsonWriter w, object o)
		{
			switch (o)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case char c: w.WriteStringValue(c.ToString()); break;
				case bool b: w.WriteBooleanValue(b); break;
				case float f: w.WriteNumberValue(f); break;
				case double db: w.WriteNumberValue(db); break;
				case decimal m: w.WriteNumberValue(m); break;
				// Enums go out as numbers here, where MiniJSON writes the enum's name as a string.
				case Enum en: w.WriteNumberValue(Convert.ToInt64(en)); break;
				case ulong u: w.WriteNumberValue(u); break;
				case IConvertible i when i.GetTypeCode() >= TypeCode.SByte && i.GetTypeCode() <= TypeCode.Int64: w.WriteNumberValue(i.ToInt64(CultureInfo.InvariantCulture)); break;
				case IDictionary d:
					w.WriteStartObject();
					foreach (DictionaryEntry e in d) { w.WritePropertyName(Convert.ToString(e.Key, CultureInfo.InvariantCulture)); Write(w, e.Value); }
					w.WriteEndObject(); break;
				case IList l:
					w.WriteStartArray();
					foreach (object i in l) Write(w, i);
					w.WriteEndArray(); break;
				default: w.WriteStringValue(Convert.ToString(o, CultureInfo.InvariantCulture)); break;
			}
		}
	}
}
