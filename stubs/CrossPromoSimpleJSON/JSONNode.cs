// Stand-in for the SimpleJSON plug-in bundled with the cross-promotion package, on System.Text.Json.
// As in the plug-in, a missing key or index gives a node that compares equal to null.
using System.Globalization;
using System.Text.Json;

namespace CrossPromoSimpleJSON
{
	public class JSONNode
	{
		protected readonly JsonElement element;

		protected JSONNode(JsonElement element)
		{
			this.element = element;
		}

		public static JSONNode Parse(string json)
		{
			// As in the plug-in, text holding no value parses to null.
			if (string.IsNullOrWhiteSpace(json))
				return null;
			return Wrap(JsonSerializer.Deserialize<JsonElement>(json));
		}

		protected static JSONNode Wrap(JsonElement element)
		{
			return element.ValueKind == JsonValueKind.Array ? new JSONArray(element) : new JSONNode(element);
		}

		public JSONNode this[string key]
		{
			get
			{
				JsonElement value;
				return Wrap(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value) ? value : default(JsonElement));
			}
		}

		public string Value
		{
			get { return element.ValueKind == JsonValueKind.String ? element.GetString() : element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText(); }
		}

		public bool AsBool
		{
			get { bool result; return bool.TryParse(Value, out result) ? result : !string.IsNullOrEmpty(Value); }
		}

		public float AsFloat
		{
			get { float result; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f; }
		}

		public static bool operator ==(JSONNode node, object other)
		{
			if (other is null)
				return node is null || node.element.ValueKind == JsonValueKind.Undefined || node.element.ValueKind == JsonValueKind.Null;
			return ReferenceEquals(node, other);
		}

		public static bool operator !=(JSONNode node, object other)
		{
			return !(node == other);
		}

		public override bool Equals(object other)
		{
			return this == other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
