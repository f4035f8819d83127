// Stand-in for Prime31's shared parts: Prime31.Json, Prime31.P31Error, and the "prime31" object that hands the plugins' answers to the game on the next frame, as their native callbacks arrive.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public string message;
		public override string ToString() { return message; }
	}

	public static class Json
	{
		// Turns decoded JSON (dictionaries and lists) into T, starting at rootElement when one is named.
		public static T decodeObject<T>(object jsonObject, string rootElement)
		{
			if (rootElement != null && jsonObject != null) jsonObject = ((IDictionary<string, object>)jsonObject)[rootElement];
			return jsonObject == null ? default(T) : JToken.FromObject(jsonObject).ToObject<T>();
		}
	}
}

namespace P31RestKit
{
	public class P31Dispatcher : MonoBehaviour
	{
		static P31Dispatcher instance;
		readonly List<Action> answers = new List<Action>();

		internal static void Later(Action answer)
		{
			if (instance == null) instance = new GameObject("prime31").AddComponent<P31Dispatcher>();
			instance.answers.Add(answer);
		}

		internal static string Format(IDictionary<string, string> parameters)
		{
			return "{" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
		}

		void Update()
		{
			var now = answers.ToList();
			answers.Clear();
			foreach (var answer in now) answer();
		}
	}
}
