// Stand-in for the SimpleJSON helper (no registry serves it): objects of string values, enough for
// the scripts' saved data. Parsing and writing are handed to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string key] { get => null; set { } }

        public virtual string Value => "";

        public JSONClass AsObject => this as JSONClass;

        public int AsInt => int.TryParse(Value, out int result) ? result : 0;

        public static implicit operator JSONNode(string s) => new JSONData(s);

        /// <summary>Throws a JsonException on text that is not JSON.</summary>
        public static JSONNode Parse(string aJSON) => From(JsonNode.Parse(aJSON));

        static JSONNode From(JsonNode node)
        {
            // Non-objects, arrays too, become JSONData holding their JSON text; SimpleJSON parses
            // arrays into JSONArray.
            if (!(node is JsonObject obj)) return new JSONData(node is JsonValue v && v.TryGetValue(out string s) ? s : node?.ToJsonString());
            var result = new JSONClass();
            foreach (var pair in obj) result[pair.Key] = From(pair.Value);
            return result;
        }

        internal virtual JsonNode ToNode() => JsonValue.Create(Value);

        public override string ToString() => ToNode().ToJsonString();
    }

    public class JSONData : JSONNode
    {
        readonly string value;

        public JSONData(string value) => this.value = value;

        public override string Value => value;
    }

    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            // A missing key gives plain null; SimpleJSON returns a lazy node that compares equal
            // to null.
            get => items.TryGetValue(key, out JSONNode node) ? node : null;
            set => items[key] = value;
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal override JsonNode ToNode()
        {
            var obj = new JsonObject();
            foreach (var pair in items) obj[pair.Key] = pair.Value.ToNode();
            return obj;
        }
    }
}
