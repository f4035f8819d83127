// Stand-in for MiniJSON's Json: Serialize/Deserialize handed on to Newtonsoft.Json, giving MiniJSON's plain types.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		// Dictionary<string, object>, List<object>, long, double, string, bool or null, as MiniJSON gives; null for bad text.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { return Plain(Token(json)); }
			catch (JsonException) { return null; }
		}

		public static string Serialize(object obj) { return JsonConvert.SerializeObject(obj); }

		// Parses without turning date-like strings into dates, so strings stay strings.
		internal static JToken Token(string json)
		{
			using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
				return JToken.Load(reader);
		}

		internal static object Plain(JToken t)
		{
			switch (t.Type)
			{
				case JTokenType.Object: return ((JObject)t).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
				case JTokenType.Array: return t.Select(Plain).ToList();
				case JTokenType.Integer: return (long)t;
				case JTokenType.Float: return (double)t;
				case JTokenType.Boolean: return (bool)t;
				case JTokenType.Null: return null;
				default: return (string)t;
			}
		}
	}
}
