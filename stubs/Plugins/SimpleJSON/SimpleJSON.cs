// Stand-in for the SimpleJSON library (its old API with JSONClass and JSONData): a node tree that System.Text.Json parses and writes.
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// Parses text with System.Text.Json into a tree of JSONClass objects, JSONArray lists and
    /// JSONData strings, where a missing key or index yields a lazy node that compares equal to
    /// null, and ToString writes the tree back as compact JSON.
    /// </summary>
    public static class JSON
    {
        /// <summary>Null for empty text; malformed text throws. Every value that is not an object or array becomes a JSONData holding its text.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            using (JsonDocument document = JsonDocument.Parse(aJSON))
                return From(document.RootElement);
        }

        private static JSONNode From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject()) obj.Add(property.Name, From(property.Value));
                    return obj;
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray()) array.items.Add(From(item));
                    return array;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                default:
                    return new JSONData(element.GetRawText());
            }
        }
    }

    public class JSONNode
    {
        /// <summary>A missing key or index gives a node that equals null and can be indexed again.</summary>
        public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(); } }
        /// <summary>
        /// Both indexers here can only be read, unlike SimpleJSON, where assigning through them
        /// stores a member in the node.
        /// </summary>
        public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(); } }
        public virtual string Value { get { return ""; } }
        public virtual int Count { get { return 0; } }
        /// <summary>
        /// A node that is not an array gives a new, empty, unattached JSONArray in this stub, where
        /// SimpleJSON gives null.
        /// </summary>
        public virtual JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }

        internal virtual void Write(Utf8JsonWriter writer) { writer.WriteNullValue(); }

        /// <summary>Compact JSON.</summary>
        public override string ToString()
        {
            var buffer = new ArrayBufferWriter<byte>();
            using (var writer = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(writer);
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONLazyCreator) return true;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int aIndex] { get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : new JSONLazyCreator(); } }
        public override int Count { get { return items.Count; } }

        public IEnumerator<JSONNode> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JSONNode item in items) item.Write(writer);
            writer.WriteEndArray();
        }
    }

    public class JSONClass : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string aKey]
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> member in members)
                    if (member.Key == aKey) return member.Value;
                return new JSONLazyCreator();
            }
        }

        public override int Count { get { return members.Count; } }

        /// <summary>A key that is already there gets the new node.</summary>
        public void Add(string aKey, JSONNode aItem)
        {
            int i = members.FindIndex(m => m.Key == aKey);
            if (i >= 0) members[i] = new KeyValuePair<string, JSONNode>(aKey, aItem);
            else members.Add(new KeyValuePair<string, JSONNode>(aKey, aItem));
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> member in members)
            {
                writer.WritePropertyName(member.Key);
                if (ReferenceEquals(member.Value, null)) writer.WriteNullValue();
                else member.Value.Write(writer);
            }
            writer.WriteEndObject();
        }
    }

    public class JSONData : JSONNode
    {
        private readonly string data;

        public JSONData(string aData) { data = aData ?? ""; }

        public override string Value { get { return data; } }

        internal override void Write(Utf8JsonWriter writer) { writer.WriteStringValue(data); }
    }

    internal class JSONLazyCreator : JSONNode
    {
        public override string ToString() { return ""; }
    }
}
