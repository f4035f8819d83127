// The example's commands (see README): a user's touches, the clock, what the screen shows, and the inspector's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Runs the typed session commands against the live scene: each line is split on spaces and
/// dispatched on its first word to simulated NGUI touches, swipes, text entry, the clock, or
/// inspector-style reading, writing and calling of members through reflection. Objects are reached
/// by Find's slash path over Host.Roots, and most commands end with Host.Step so the change is
/// processed before the next line. Text is turned into values by Parse according to the target
/// type, and results are printed as JSON through ToJson. Input errors are printed as "error:" lines
/// and the session goes on; only quit ends it.
/// </summary>
public static class Commands
{
	// Runs one command line; false when the session ends.
	public static bool Run(string line)
	{
		// Empty lines and lines starting with '#' are skipped but keep the session going.
		if (line.Length == 0 || line.StartsWith("#")) return true;
		// RemoveEmptyEntries keeps repeated spaces from making empty words; a missing argument
		// shows up as an IndexOutOfRangeException, which is caught below.
		var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
				// The order is press down, release, then click.
				case "tap": Touch(words, go => { UICamera.Press(go, true); UICamera.Press(go, false); UICamera.Click(go); }); break;
				case "press": Touch(words, go => UICamera.Press(go, true)); break;
				case "release": Touch(words, go => UICamera.Press(go, false)); break;
				case "drag":
					// The drag delta comes from words 2 and 3, e.g. "drag UIRoot/Camera/PlayField
					// 0 -50".
					Touch(words, go => UICamera.Drag(go, new Vector2(Float(words, 2), Float(words, 3))));
					break;
				case "swipe":
					// Every SwipeRecognizer gets the swipe, from (word 1, word 2) to (word 3, word
					// 4).
					foreach (var r in UnityEngine.Object.FindObjectsOfType<SwipeRecognizer>())
						r.Swipe(new Vector2(Float(words, 1), Float(words, 2)), new Vector2(Float(words, 3), Float(words, 4)));
					Host.Step();
					break;
				case "type":
					var input = Component<UIInput>(words[1]);
					// Rest keeps inner spaces, so "type Box hello  world" sets "hello  world".
					input.value = Rest(line, 2);
					Host.Step();
					break;
				case "wait": Host.Run(Float(words, 1)); break;
				case "show": Show(words.Length > 1 ? Find(words[1]) : null); break;
				case "add": Find(words[1]).AddComponent(TypeOf(words[2])); break;
				case "set": Set(Component(words[1], words[2]), words[3], Rest(line, 4)); break;
				case "get": Console.WriteLine(ToJson(Get(Component(words[1], words[2]), words[3]))); break;
				case "call": Call(Component(words[1], words[2]), words[3], words.Skip(4).ToArray()); break;
				case "gui": GUI.Click(Rest(line, 1)); Host.Step(); break;
				case "pause": Host.ApplicationPause(true); Host.Step(); break;
				case "resume": Host.ApplicationPause(false); Host.Step(); break;
				// Returns false without a Step.
				case "quit": Host.ApplicationQuit(); return false;
				default: Console.WriteLine("error: unknown command " + words[0]); break;
			}
		}
		catch (CommandError e) { Console.WriteLine("error: " + e.Message); }
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is JsonException)
		{
			// Prefixed with the command name; other exception types are not caught here.
			Console.WriteLine("error: " + words[0] + ": " + e.Message);
		}
		return true;
	}

	/// <summary>
	/// Raised for names that match no object, type, member or method.
	/// </summary>
	class CommandError : Exception { public CommandError(string m) : base(m) { } }

	static void Touch(string[] words, Action<GameObject> act)
	{
		act(Find(words[1]));
		Host.Step();
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same in any locale.
	/// </summary>
	static float Float(string[] words, int i) { return float.Parse(words[i], CultureInfo.InvariantCulture); }
	static string Rest(string line, int skipWords)
	{
		// With a count of skipWords+1, the last part is the unsplit remainder: Rest("set A B c d
		// e", 4) gives "d e".
		var parts = line.Split(new[] { ' ' }, skipWords + 1, StringSplitOptions.RemoveEmptyEntries);
		return parts.Length > skipWords ? parts[skipWords].Trim() : "";
	}

	// PATH: the names from a root object down, joined with '/'.
	public static GameObject Find(string path)
	{
		// Leading and trailing slashes are dropped, and the path is split once into the root name
		// and the rest: "/UIRoot/Camera/HUD" gives "UIRoot" and "Camera/HUD".
		var parts = path.Trim('/').Split(new[] { '/' }, 2);
		// Active roots are tried first; if a same-named root lacks the rest of the path, the
		// search goes on to the next one.
		foreach (var root in Host.Roots().OrderBy(r => r.activeInHierarchy ? 0 : 1))
		{
			if (root.name != parts[0]) continue;
			var t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
			if (t != null) return t.gameObject;
		}
		throw new CommandError("no object at " + path);
	}

	static Type TypeOf(string name)
	{
		// Takes the first loaded assembly whose GetType finds the name and whose type is a
		// Component, so the name must include any namespace.
		var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null && typeof(Component).IsAssignableFrom(x));
		if (t == null) throw new CommandError("no component type " + name);
		return t;
	}
	static T Component<T>(string path) where T : Component
	{
		var c = Find(path).GetComponent<T>();
		if (c == null) throw new CommandError("no " + typeof(T).Name + " at " + path);
		return c;
	}
	static Component Component(string path, string type)
	{
		var c = Find(path).GetComponent(TypeOf(type));
		if (c == null) throw new CommandError("no " + type + " at " + path);
		return c;
	}

	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
	static MemberInfo Member(object target, string name)
	{
		// Walks up the base types with DeclaredOnly so private members of base classes are found
		// too; at each level a field is preferred over a property.
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var m = (MemberInfo)t.GetField(name, Members | BindingFlags.DeclaredOnly) ?? t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
			if (m != null) return m;
		}
		throw new CommandError("no field " + name + " on " + target.GetType().Name);
	}
	static object Get(object target, string name)
	{
		var m = Member(target, name);
		return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target);
	}
	static void Set(object target, string name, string text)
	{
		var m = Member(target, name);
		var type = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
		// Parsing happens before writing, so text that fails to parse leaves the member unchanged.
		var value = Parse(text, type);
		if (m is FieldInfo fi) fi.SetValue(target, value); else ((PropertyInfo)m).SetValue(target, value);
		Host.Step();
	}
	static void Call(object target, string name, string[] args)
	{
		// Takes the first method with this name whose required parameters fit in the given
		// arguments and whose total count covers them; M(int a, int b = 2) matches one or two
		// arguments.
		var method = target.GetType().GetMethods(Members).FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Count(p => !p.IsOptional) <= args.Length && mi.GetParameters().Length >= args.Length);
		if (method == null) throw new CommandError("no method " + name + " with " + args.Length + " arguments on " + target.GetType().Name);
		var ps = method.GetParameters();
		// Trailing parameters with no argument get their declared defaults.
		var values = ps.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
		try
		{
			// An exception thrown inside the method is logged through Debug.LogException instead
			// of printed as a command error, and the Step still runs.
			var result = method.Invoke(target, values);
			if (method.ReturnType != typeof(void)) Console.WriteLine(ToJson(result));
		}
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		Host.Step();
	}

	// A value read as its field's or parameter's type: a path for a Unity object, JSON for lists and objects, else plain text.
	static object Parse(string text, Type type)
	{
		// GameObject and Component targets are read as paths; a missing component gives null, not
		// an error.
		if (typeof(GameObject) == type) return Find(text);
		if (typeof(Component).IsAssignableFrom(type)) return Find(text).GetComponent(type);
		if (type == typeof(string)) return text;
		if (type.IsEnum) return Enum.Parse(type, text);
		// JSON is tried first, so "3" or "[1,2]" deserialize to the target type; text that is not
		// valid JSON falls back to Convert.ChangeType.
		try { return JsonConvert.DeserializeObject(text, type); }
		catch (JsonException) { return Convert.ChangeType(text, type, CultureInfo.InvariantCulture); }
	}

	/// <summary>
	/// Reference loops are dropped, and every serialization error is marked handled, so a member
	/// that throws is skipped and the rest still prints.
	/// </summary>
	static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
	{
		ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
		Converters = { new UnityObjectConverter(), new Newtonsoft.Json.Converters.StringEnumConverter() },
		ContractResolver = new NoDelegates(),
		Error = (s, e) => e.ErrorContext.Handled = true,
	};
	static string ToJson(object value) { return JsonConvert.SerializeObject(value, jsonSettings); }

	// Delegates (the code's callbacks) are left out, as the inspector leaves them out.
	class NoDelegates : Newtonsoft.Json.Serialization.DefaultContractResolver
	{
		protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
		{
			var p = base.CreateProperty(member, ms);
			// Delegate-typed members are ignored.
			if (typeof(Delegate).IsAssignableFrom(p.PropertyType)) p.Ignored = true;
			return p;
		}
	}

	// A Unity object is shown by its path, as the inspector shows a reference.
	class UnityObjectConverter : JsonConverter
	{
		public override bool CanConvert(Type t) { return typeof(UnityEngine.Object).IsAssignableFrom(t); }
		/// <summary>
		/// The converter only writes; reading is not supported.
		/// </summary>
		public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s) { throw new NotSupportedException(); }
		public override void WriteJson(JsonWriter w, object value, JsonSerializer s)
		{
			var o = (UnityEngine.Object)value;
			// The `!o` test uses Unity's bool operator, so a destroyed object also prints null.
			if (!o) w.WriteNull();
			else if (o is GameObject g) w.WriteValue(g.transform.Path());
			else if (o is Component c) w.WriteValue(c.transform.Path() + " (" + c.GetType().Name + ")");
			else w.WriteValue(o.name);
		}
	}

	// Prints each active object under root (or everywhere) that shows something: its path and its text, sprite or value.
	static void Show(GameObject root)
	{
		// With no root given, every root is scanned.
		var roots = root != null ? new[] { root } : Host.Roots().ToArray();
		foreach (var r in roots)
			foreach (var go in r.GetComponentsInChildren<Transform>().Select(t => t.gameObject))
			{
				string shown = Shown(go);
				if (shown != null) Console.WriteLine(go.transform.Path() + ": " + shown);
			}
	}

	/// <summary>
	/// Components are checked in a fixed order, and the first that shows something wins: input,
	/// label, 2D sprite, texture, TextMesh (no enabled check), SpriteRenderer. It returns null when
	/// nothing shows.
	/// </summary>
	static string Shown(GameObject go)
	{
		var input = go.GetComponent<UIInput>();
		if (input != null && input.enabled) return input.value;
		var label = go.GetComponent<UILabel>();
		if (label != null && label.enabled) return label.text;
		var sprite2D = go.GetComponent<UI2DSprite>();
		if (sprite2D != null && sprite2D.enabled && sprite2D.sprite2D != null) return sprite2D.sprite2D.name;
		var texture = go.GetComponent<UITexture>();
		if (texture != null && texture.enabled && texture.mainTexture != null) return texture.mainTexture.name;
		var text = go.GetComponent<TextMesh>();
		if (text != null) return text.text;
		var renderer = go.GetComponent<SpriteRenderer>();
		if (renderer != null && renderer.enabled && renderer.sprite != null) return renderer.sprite.name;
		return null;
	}
}
