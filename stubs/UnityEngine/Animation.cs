// Stand-in for UnityEngine.Animator: parameters and named states (set up by the host, the controller asset's part),
// each entered on the parameter the code sets and left after its length; a state may send a message when it ends,
// as an animation event would. Also the legacy Animation component.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string fullName;
		internal float time;
		public int nameHash { get { return Animator.StringToHash(fullName ?? ""); } }
		public float length;
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } }
		public bool IsName(string name) { return fullName == name || (fullName != null && fullName.EndsWith("." + name)); }
	}

	public class Animator : Behaviour
	{
		class State { public string name; public float length; public string next; public string endMessage; }
		class Transition { public string from, parameter, to; public object value; }
		// The controller asset: an Object, so that Instantiate hands the copy the same controller, as Unity does.
		class Controller : Object
		{
			public readonly Dictionary<string, State> states = new Dictionary<string, State>();
			public readonly List<Transition> transitions = new List<Transition>();
			public State first;
		}

		[SerializeField] Controller controller = new Controller();
		Dictionary<string, State> states { get { return controller.states; } }
		List<Transition> transitions { get { return controller.transitions; } }
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		readonly HashSet<string> triggers = new HashSet<string>();
		State current;
		float timeInState;
		bool endSent;
		public float speed = 1f;

		// The controller asset's part, for the host: a state (full name, e.g. "Base Layer.Idle"), its length in seconds
		// (0: it stays), the state that follows it, and the message it sends to its object when it ends.
		public void AddState(string fullName, float length = 0f, string next = null, string endMessage = null)
		{
			states[fullName] = new State { name = fullName, length = length, next = next, endMessage = endMessage };
			if (controller.first == null) controller.first = states[fullName];
			if (current == null) current = states[fullName];
		}
		// Enters `to` when parameter equals value (a bool, a float threshold reached, an int, or a trigger when value is null); from null = any state.
		public void AddTransition(string from, string parameter, object value, string to)
		{
			transitions.Add(new Transition { from = from, parameter = parameter, value = value, to = to });
		}

		public static int StringToHash(string name) { unchecked { int h = 23; foreach (char c in name) h = h * 31 + c; return h; } }

		public void SetBool(string name, bool value) { parameters[name] = value; Evaluate(); }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; Evaluate(); }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) ? (float)v : 0f; }
		public void SetInteger(string name, int value) { parameters[name] = value; Evaluate(); }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) ? (int)v : 0; }
		public void SetTrigger(string name) { triggers.Add(name); Evaluate(); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			var s = states.Values.FirstOrDefault(st => st.name == stateName || st.name.EndsWith("." + stateName));
			if (s != null) Enter(s, normalizedTime * s.length);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			if (current == null) current = controller.first;
			return new AnimatorStateInfo { fullName = current != null ? current.name : "", time = timeInState, length = current != null ? current.length : 0f };
		}

		void Enter(State s, float at = 0f) { current = s; timeInState = at; endSent = false; }

		void Evaluate()
		{
			if (!enabled) return;
			if (current == null) current = controller.first;
			foreach (var t in transitions)
			{
				if (t.from != null && (current == null || current.name != t.from)) continue;
				if (current != null && current.name == t.to) continue;
				bool holds;
				if (t.value == null) holds = triggers.Remove(t.parameter);
				else if (!parameters.TryGetValue(t.parameter, out var v)) holds = false;
				else if (v is float f && t.value is float tf) holds = f >= tf;
				else holds = v.Equals(t.value);
				if (holds && states.TryGetValue(t.to, out var next)) { Enter(next); return; }
			}
		}

		// Advanced by the player loop after Update.
		internal void Tick()
		{
			if (current == null) current = controller.first;
			if (!enabled || current == null) return;
			Evaluate();
			timeInState += Time.deltaTime * speed;
			if (current.length > 0 && timeInState >= current.length && !endSent)
			{
				var ended = current;
				endSent = true;
				if (ended.next != null && states.TryGetValue(ended.next, out var n)) Enter(n);
				if (ended.endMessage != null) gameObject.SendMessage(ended.endMessage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool Play() { isPlaying = true; return true; }
		public bool Play(string name) { isPlaying = true; return true; }
		public void Stop() { isPlaying = false; }
	}
}
