// Stand-in for the Parse SDK (ParseObject, ParseQuery): records live in the JSON file that env PARSE_STORE names (default parse.json under
// Application.persistentDataPath), {"ClassName": [{"objectId": "..", field: value, ..}]}; each query re-reads it and each save writes it, under a
// file lock, so several players may share one store. Calls complete at once and return finished Tasks, as Parse's Task API does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseObject
	{
		internal readonly string className;
		internal readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public ParseObject(string className) { this.className = className; }

		public string ObjectId { get; internal set; }

		public object this[string key] { get { return data[key]; } set { data[key] = value; } }

		public bool ContainsKey(string key) { return data.ContainsKey(key); }

		public T Get<T>(string key)
		{
			object value = data[key];
			return value is T same ? same : value == null ? default(T) : JToken.FromObject(value).ToObject<T>();
		}

		public static ParseObject CreateWithoutData(string className, string objectId) { return new ParseObject(className) { ObjectId = objectId }; }

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		// Adds the record, or sets these fields on the stored record with the same objectId.
		public Task SaveAsync()
		{
			if (ObjectId == null) ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
			var record = JObject.FromObject(data);
			record["objectId"] = ObjectId;
			ParseStore.Use(store =>
			{
				var records = (JArray)(store[className] ?? (store[className] = new JArray()));
				var old = records.OfType<JObject>().FirstOrDefault(r => (string)r["objectId"] == ObjectId);
				if (old == null) records.Add(record);
				else foreach (var field in record.Properties()) old[field.Name] = field.Value;
				return true;
			}, true);
			return Task.CompletedTask;
		}
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<Func<JObject, bool>> conditions = new List<Func<JObject, bool>>();

		public ParseQuery(string className) { this.className = className; }

		ParseQuery<T> With(Func<JObject, bool> condition)
		{
			var query = new ParseQuery<T>(className);
			query.conditions.AddRange(conditions);
			query.conditions.Add(condition);
			return query;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value) { return With(r => Same(r[key], value)); }

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			var list = values.ToList();
			return With(r => list.Any(v => Same(r[key], v)));
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			var found = ParseStore.Use(store => (store[className] ?? new JArray()).OfType<JObject>().Where(r => conditions.All(c => c(r))).ToList(), false);
			return Task.FromResult(found.Select(r =>
			{
				var obj = new ParseObject(className) { ObjectId = (string)r["objectId"] };
				foreach (var field in r.Properties().Where(f => f.Name != "objectId")) obj.data[field.Name] = MiniJSON.Json.Plain(field.Value);
				return (T)obj;
			}).ToList().AsEnumerable());
		}

		// Numbers match by value (3 equals 3.0), as JSON numbers do.
		static bool Same(JToken stored, object value)
		{
			var wanted = value == null ? JValue.CreateNull() : JToken.FromObject(value);
			if (stored == null) return wanted.Type == JTokenType.Null;
			bool numbers = (stored.Type == JTokenType.Integer || stored.Type == JTokenType.Float) && (wanted.Type == JTokenType.Integer || wanted.Type == JTokenType.Float);
			return numbers ? (double)stored == (double)wanted : JToken.DeepEquals(stored, wanted);
		}
	}

	static class ParseStore
	{
		// Runs work on the store's content under an exclusive lock of the file, writing it back when asked.
		internal static TResult Use<TResult>(Func<JObject, TResult> work, bool write)
		{
			string path = Environment.GetEnvironmentVariable("PARSE_STORE");
			if (string.IsNullOrEmpty(path)) path = Path.Combine(UnityEngine.Application.persistentDataPath, "parse.json");
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					using (var file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
					{
						string text = new StreamReader(file).ReadToEnd();
						var store = text.Trim().Length == 0 ? new JObject() : (JObject)MiniJSON.Json.Token(text);
						TResult result = work(store);
						if (write)
						{
							file.SetLength(0);
							file.Position = 0;
							var writer = new StreamWriter(file);
							writer.Write(store.ToString());
							writer.Flush();
						}
						return result;
					}
				}
				catch (IOException) when (attempt < 100) { Thread.Sleep(20); }
			}
		}
	}
}
