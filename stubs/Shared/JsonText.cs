// Not a stand-in itself: the Newtonsoft.Json reading shared by the SimpleJSON stand-ins.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

static class JsonText
{
	internal static JToken Parse(string json)
	{
		if (string.IsNullOrWhiteSpace(json))
			return null;
		using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
		{
			return JToken.ReadFrom(reader);
		}
	}

	// A node's text as SimpleJSON gives it: strings as they are, numbers and booleans in their JSON form, "" for objects and arrays.
	internal static string Value(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.String: return (string)token;
			case JTokenType.Integer:
			case JTokenType.Float: return ((double)token).ToString(CultureInfo.InvariantCulture);
			case JTokenType.Boolean: return (bool)token ? "true" : "false";
			default: return string.Empty;
		}
	}
}
