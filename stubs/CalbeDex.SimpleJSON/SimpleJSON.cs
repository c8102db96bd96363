// Stand-in for CalbeDex.SimpleJSON (a SimpleJSON copy under that namespace: JSONNode.Parse, JSONObject): parses for real by handing on to Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CalbeDex.SimpleJSON
{
	public class JSONNode
	{
		internal readonly JToken token;

		internal JSONNode(JToken token)
		{
			this.token = token;
		}

		/// <summary>
		/// Missing keys, bad indexes and JSON null give null here; SimpleJSON returns a node that
		/// merely compares equal to null.
		/// </summary>
		internal static JSONNode Wrap(JToken token)
		{
			if (token == null || token.Type == JTokenType.Null)
				return null;
			return token is JObject ? new JSONObject(token) : new JSONNode(token);
		}

		public static JSONNode Parse(string aJSON)
		{
			return Wrap(JsonText.Parse(aJSON));
		}

		public JSONNode this[int aIndex]
		{
			get { return Wrap(token is JArray a && aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null); }
		}

		public JSONNode this[string aKey]
		{
			get { return Wrap(token is JObject o ? o[aKey] : null); }
		}

		public int Count
		{
			get { return token is JContainer c ? c.Count : 0; }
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

	public class JSONObject : JSONNode
	{
		internal JSONObject(JToken token) : base(token)
		{
		}

		public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
		{
			foreach (var property in ((JObject)token).Properties())
				yield return new KeyValuePair<string, JSONNode>(property.Name, Wrap(property.Value));
		}
	}
}
