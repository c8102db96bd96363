// Stand-in for SimpleJSON (JSON.Parse, JSONNode): parses for real by handing on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Wrap(JsonText.Parse(aJSON));
		}
	}

	public class JSONNode
	{
		readonly JToken token;

		JSONNode(JToken token)
		{
			this.token = token;
		}

		/// <summary>
		/// Missing keys and JSON null give null, not SimpleJSON's null-equal node.
		/// </summary>
		internal static JSONNode Wrap(JToken token)
		{
			return token == null || token.Type == JTokenType.Null ? null : new JSONNode(token);
		}

		public JSONNode this[string aKey]
		{
			get { return Wrap(token is JObject o ? o[aKey] : null); }
		}

		public string Value
		{
			get { return JsonText.Value(token); }
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}
	}
}
