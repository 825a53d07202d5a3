// Replacement for MiniJson: Json.Serialize/Deserialize handing on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJson
{
    /// <summary>
    /// Deserialize copies a parsed JsonDocument into plain collections through ToObject; Serialize
    /// writes values recursively with a Utf8JsonWriter and returns the bytes as text.
    /// </summary>
    public static class Json
    {
        /// <summary>Parses JSON into Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string, bool or null; null on bad input.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                // Unlike MiniJson, nesting deeper than 64 levels or a trailing comma makes parsing
                // fail here, which gives null.
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return ToObject(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>Writes dictionaries, lists, strings, numbers, bools and null; any other value as its ToString() string.</summary>
        public static string Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream))
                    Write(writer, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter w, object value)
        {
            switch (value)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case char c: w.WriteStringValue(c.ToString()); break;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry entry in dict)
                    {
                        w.WritePropertyName(entry.Key.ToString());
                        Write(w, entry.Value);
                    }
                    w.WriteEndObject();
                    break;
                case IList list:
                    w.WriteStartArray();
                    foreach (object item in list)
                        Write(w, item);
                    w.WriteEndArray();
                    break;
                // Unlike MiniJson, which writes NaN and infinities as text, a non-finite float or
                // double makes the writer throw here.
                case float f: w.WriteNumberValue(f); break;
                case double d: w.WriteNumberValue(d); break;
                case decimal m: w.WriteNumberValue(m); break;
                case sbyte or byte or short or ushort or int or uint or long:
                    w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture)); break;
                case ulong u: w.WriteNumberValue(u); break;
                default: w.WriteStringValue(value.ToString()); break;
            }
        }
    }
}
