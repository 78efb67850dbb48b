// Replacement of outside code: the SimpleJSON reader, written from the game's calls, on
// System.Text.Json. A missing key reads as a node whose numbers are 0.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        protected readonly JsonNode node;

        internal JSONNode(JsonNode node)
        {
            this.node = node;
        }

        /// <summary>Parses JSON text; throws on text that is not JSON.</summary>
        public static JSONNode Parse(string json)
        {
            return new JSONNode(JsonNode.Parse(json));
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonObject obj = node as JsonObject;
                return new JSONNode(obj != null && obj.ContainsKey(key) ? obj[key] : null);
            }
        }

        public int AsInt
        {
            get { return (int)AsDouble; }
        }

        /// <summary>Read as a whole number, so that values past a double's precision (DateTime.ToBinary) stay exact.</summary>
        public long AsLong
        {
            get
            {
                long value;
                if (long.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return value;
                return (long)AsDouble;
            }
        }

        public double AsDouble
        {
            get
            {
                double value;
                return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }

        public JSONArray AsArray
        {
            get { return new JSONArray(node as JsonArray); }
        }

        // A number's JSON text, or a string's content; null for anything else.
        string Text
        {
            get
            {
                JsonValue value = node as JsonValue;
                if (value == null) return null;
                switch (value.GetValueKind())
                {
                    case JsonValueKind.Number: return value.ToJsonString();
                    case JsonValueKind.String: return value.GetValue<string>();
                    default: return null;
                }
            }
        }
    }

    /// <summary>The items of a JSON array; a node that is no array enumerates nothing.</summary>
    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        internal JSONArray(JsonArray array) : base(array)
        {
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            JsonArray array = node as JsonArray;
            if (array == null) yield break;
            foreach (JsonNode item in array) yield return new JSONNode(item);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
