// Stand-in for the MiniJSON library: JSON text to dictionaries, lists, strings, numbers (long or
// double), booleans and null, and back, through the framework's own JSON reader and writer.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json)) return From(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        private static object From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = From(p.Value);
                    return d;
                case JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (var item in e.EnumerateArray()) l.Add(From(item));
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
            using (var stream = new System.IO.MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream)) Write(writer, obj);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter w, object value)
        {
            switch (value)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry e in dict)
                    {
                        w.WritePropertyName(e.Key.ToString());
                        Write(w, e.Value);
                    }
                    w.WriteEndObject();
                    break;
                // Any enumerable that is not a dictionary becomes an array here, whereas MiniJSON
                // does this only for lists and writes other objects as quoted ToString text.
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (var item in list) Write(w, item);
                    w.WriteEndArray();
                    break;
                case float f: w.WriteNumberValue(f); break;
                case double db: w.WriteNumberValue(db); break;
                case decimal m: w.WriteNumberValue(m); break;
                case char c: w.WriteStringValue(c.ToString()); break;
                default:
                    // A ulong above long.MaxValue throws OverflowException here, whereas MiniJSON
                    // writes the number as it is.
                    if (value.GetType().IsPrimitive) w.WriteNumberValue(System.Convert.ToInt64(value));
                    else w.WriteStringValue(value.ToString());
                    break;
            }
        }
    }
}
