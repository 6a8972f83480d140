/* Stand-in for the SimpleJSON library, over System.Text.Json: a missing key or position gives an empty node. */
using System.Text.Json;

namespace SimpleJSON {
	public class JSONNode {
		JsonElement? element;
		public JSONNode (JsonElement? element) { this.element = element; }
		public JSONNode this[string key] => new JSONNode(element?.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(key, out JsonElement e) ? e : null);
		public JSONNode this[int index] => new JSONNode(element?.ValueKind == JsonValueKind.Array && index >= 0 && index < element.Value.GetArrayLength() ? element.Value[index] : null);
		public string Value => element?.ValueKind == JsonValueKind.String ? element.Value.GetString() : element?.GetRawText();
		public int AsInt => int.TryParse(Value, out int n) ? n : 0;
		static public implicit operator string (JSONNode node) => node.Value;
		public override string ToString () => element?.GetRawText() ?? "";
	}

	static public class JSON {
		static public JSONNode Parse (string text) => new JSONNode(JsonDocument.Parse(text).RootElement);
	}
}
