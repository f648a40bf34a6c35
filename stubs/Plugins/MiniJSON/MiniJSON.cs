// Stand-in for MiniJSON as ShareSDK's Unity plug-in ships it (cn.sharesdk.unity3d.MiniJSON); parsing and writing are handed to System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

namespace cn.sharesdk.unity3d
{
    public class MiniJSON
    {
        // Objects come back as Hashtable, arrays as ArrayList, numbers as double; null when the text is not JSON.
        public static object jsonDecode(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return ToValue(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        // Writes Hashtable/IDictionary, ArrayList/IList/arrays, strings, chars, bools, numbers and null; null when a value has no JSON form.
        public static string jsonEncode(object json)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
            {
                try
                {
                    if (!Write(writer, json)) return null;
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static object ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = ToValue(p.Value);
                    return table;
                case JsonValueKind.Array:
                    var list = new ArrayList();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(ToValue(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        private static bool Write(Utf8JsonWriter w, object value)
        {
            switch (value)
            {
                case null: w.WriteNullValue(); return true;
                case string s: w.WriteStringValue(s); return true;
                case char c: w.WriteStringValue(c.ToString()); return true;
                case bool b: w.WriteBooleanValue(b); return true;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry entry in dict)
                    {
                        w.WritePropertyName(Convert.ToString(entry.Key));
                        if (!Write(w, entry.Value)) return false;
                    }
                    w.WriteEndObject();
                    return true;
                case IEnumerable items:
                    w.WriteStartArray();
                    foreach (object item in items)
                        if (!Write(w, item)) return false;
                    w.WriteEndArray();
                    return true;
            }
            if (value.GetType().IsPrimitive || value is decimal)
            {
                w.WriteNumberValue(Convert.ToDouble(value));
                return true;
            }
            return false;
        }
    }
}
