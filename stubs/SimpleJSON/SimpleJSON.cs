// Stand-in for the SimpleJSON library: a JSON tree (objects, arrays, values) read by the framework's
// own JSON reader and written back as text. A missing key or index gives a node that equals null,
// indexes on to more missing nodes, and reads as "", 0, false, an empty array or an empty object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            using (var doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                return From(doc.RootElement);
        }

        private static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JSONClass();
                    foreach (var p in e.EnumerateObject()) o[p.Name] = From(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new JSONArray();
                    foreach (var item in e.EnumerateArray()) a.Add(From(item));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Number: return new JSONData(e.GetRawText()) { isNumber = true };
                case JsonValueKind.True: return new JSONData("true") { isBool = true };
                case JsonValueKind.False: return new JSONData("false") { isBool = true };
                default: return new JSONNull();
            }
        }
    }

    public class JSONNode
    {
        /// <summary>
        /// Setting a key or index on a missing node is dropped in this stub, whereas SimpleJSON's
        /// lazy creator adds a new object or array to the parent.
        /// </summary>
        public virtual JSONNode this[string key] { get { return new JSONLazyCreator(); } set { } }
        public virtual JSONNode this[int index] { get { return new JSONLazyCreator(); } set { } }
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }

        public virtual void Add(string key, JSONNode item) { }
        public virtual void Add(JSONNode item) { Add(null, item); }

        public int AsInt
        {
            get
            {
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
            }
        }

        public float AsFloat { get { return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f; } }
        public bool AsBool { get { return bool.TryParse(Value, out bool b) ? b : !string.IsNullOrEmpty(Value) && Value != "0"; } }
        /// <summary>
        /// A value node gives a new, detached empty array here, whereas SimpleJSON gives null.
        /// </summary>
        public virtual JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }
        public virtual JSONClass AsObject { get { return this as JSONClass ?? new JSONClass(); } }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        /// <summary>
        /// A missing node converts to an empty string here, whereas SimpleJSON converts it to null
        /// because its test goes through the overloaded ==.
        /// </summary>
        public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator || a is JSONNull;
            if (b == null) return aNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal virtual void Write(StringBuilder sb) { sb.Append("null"); }

        internal static void Quote(StringBuilder sb, string s)
        {
            sb.Append(JsonSerializer.Serialize(s ?? ""));
        }
    }

    public class JSONArray : JSONNode, IEnumerable
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : new JSONLazyCreator(); }
            set { if (index >= 0 && index < list.Count) list[index] = value; else list.Add(value); }
        }

        public override JSONNode this[string key] { get { return new JSONLazyCreator(); } set { list.Add(value); } }
        public override int Count { get { return list.Count; } }
        public override void Add(string key, JSONNode item) { list.Add(item); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONClass : JSONNode, IEnumerable
    {
        private readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get { return key != null && dict.TryGetValue(key, out var n) ? n : new JSONLazyCreator(); }
            set { dict[key] = value; }
        }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < dict.Count ? dict.Values.ElementAt(index) : new JSONLazyCreator(); }
            set { if (index >= 0 && index < dict.Count) dict[dict.Keys.ElementAt(index)] = value; }
        }

        public override int Count { get { return dict.Count; } }
        public override void Add(string key, JSONNode item) { dict[key ?? Guid.NewGuid().ToString()] = item; }
        public IEnumerator GetEnumerator() { return dict.GetEnumerator(); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (var kv in dict)
            {
                if (!first) sb.Append(',');
                first = false;
                Quote(sb, kv.Key);
                sb.Append(':');
                kv.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONData : JSONNode
    {
        private string value;
        internal bool isNumber, isBool;

        public JSONData(string value) { this.value = value; }

        public override string Value { get { return value; } set { this.value = value; isNumber = isBool = false; } }

        internal override void Write(StringBuilder sb)
        {
            // Numbers and booleans are written bare here, whereas SimpleJSON writes every value in
            // quotes.
            if (isNumber || isBool) sb.Append(value);
            else Quote(sb, value);
        }
    }

    public class JSONNull : JSONNode { }

    /// <summary>What a missing key or index gives: equal to null, read as empty.</summary>
    public class JSONLazyCreator : JSONNode { }
}
