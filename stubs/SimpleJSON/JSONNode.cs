// Stand-in for SimpleJSON's JSONNode (not its code), parsing with System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement element;

        JSONNode(JsonElement element) { this.element = element; }

        public static JSONNode Parse(string aJSON)
        {
            using JsonDocument document = JsonDocument.Parse(aJSON);
            return new JSONNode(document.RootElement.Clone());
        }

        /// <summary>A missing key or index gives an empty node, whose string is null.</summary>
        public JSONNode this[string aKey]
        {
            get { return new JSONNode(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out JsonElement v) ? v : default); }
        }

        public JSONNode this[int aIndex]
        {
            get { return new JSONNode(aIndex >= 0 && aIndex < Count && element.ValueKind == JsonValueKind.Array ? element[aIndex] : default); }
        }

        /// <summary>
        /// Count is 0 for an object here, and an int index into an object gives an empty node.
        /// SimpleJSON counts an object's members and indexes them in order.
        /// </summary>
        public int Count
        {
            get { return element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; }
        }

        public int AsInt
        {
            get
            {
                int.TryParse(Value, out int value);
                return value;
            }
        }

        string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.Undefined:
                    case JsonValueKind.Null:
                        return null;
                    case JsonValueKind.String:
                        return element.GetString();
                    default:
                        return element.GetRawText();
                }
            }
        }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
    }
}
