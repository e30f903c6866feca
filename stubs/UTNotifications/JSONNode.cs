// Stands in for UTNotifications' JSON node. Parsing is handed to System.Text.Json; the node wraps
// what it returns.
using System.Text.Json.Nodes;

namespace UTNotifications
{
	public class JSONNode
	{
		public JsonNode node { get; }

		JSONNode(JsonNode node)
		{
			this.node = node;
		}

		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode(JsonNode.Parse(aJSON));
		}

		public override string ToString()
		{
			return node == null ? "null" : node.ToJsonString();
		}
	}
}
