// Stand-in for the SimpleJSON library: parsing and reading values, handing on to System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JsonElement? mElement;

        internal JSONNode(JsonElement? element)
        {
            mElement = element;
        }

        // A missing key gives an empty node, whose values read as 0.
        public JSONNode this[string key]
        {
            get
            {
                if (mElement.HasValue && mElement.Value.ValueKind == JsonValueKind.Object && mElement.Value.TryGetProperty(key, out JsonElement child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode(null);
            }
        }

        private double AsDouble
        {
            get
            {
                if (!mElement.HasValue)
                {
                    return 0.0;
                }
                JsonElement e = mElement.Value;
                if (e.ValueKind == JsonValueKind.Number)
                {
                    return e.GetDouble();
                }
                double.TryParse(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value);
                return value;
            }
        }

        public float AsFloat => (float)AsDouble;

        public int AsInt => (int)AsDouble;
    }

    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            return new JSONNode(JsonDocument.Parse(json).RootElement);
        }
    }
}
