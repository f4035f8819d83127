// Part of the engine stand-in: the one world and its player loop on a simulated clock (0.02 s a frame),
// in Unity's order: Start, FixedUpdate, triggers, Update, coroutines and Invoke timers, LateUpdate, OnGUI, destroys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 0.02f;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly HashSet<GameObject> registered = new HashSet<GameObject>();
		static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Register(GameObject go) { if (registered.Add(go)) objects.Add(go); }
		internal static void Track(MonoBehaviour mb) { }
		public static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.isDestroyed).ToList(); }
		public static IEnumerable<GameObject> Roots() { return AllObjects().Where(g => g.transform.parent == null); }
		internal static List<Object> FindAll(Type type)
		{
			var live = AllObjects().Where(g => g.activeInHierarchy);
			if (type == typeof(GameObject)) return live.Cast<Object>().ToList();
			return live.SelectMany(g => g.GetComponents(type)).Cast<Object>().ToList();
		}
		internal static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
		}

		static IEnumerable<Behaviour> Behaviours(GameObject go) { return go.components.OfType<Behaviour>().ToList(); }

		internal static void RefreshActivation(GameObject root)
		{
			foreach (var t in root.transform.SelfAndDescendants())
			{
				var go = t.gameObject;
				if (!registered.Contains(go) || go.isAsset || go.isDestroyed) continue;
				bool active = go.activeInHierarchy;
				foreach (var b in Behaviours(go))
				{
					if (b.isDestroyed) continue;
					if (active)
					{
						if (!b.awoken) { b.awoken = true; Messages.Invoke(b, "Awake", null); }
						if (b.enabledValue && !b.onEnableCalled && go.activeInHierarchy && !b.isDestroyed) { b.onEnableCalled = true; Messages.Invoke(b, "OnEnable", null); }
					}
					else if (b.onEnableCalled)
					{
						b.onEnableCalled = false;
						if (b is MonoBehaviour mb) mb.StopAllCoroutines();
						Messages.Invoke(b, "OnDisable", null);
					}
				}
			}
		}

		internal static void RefreshBehaviour(Behaviour b)
		{
			if (!registered.Contains(b.gameObject) || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken) { RefreshActivation(b.gameObject); return; }
			if (b.enabledValue && !b.onEnableCalled) { b.onEnableCalled = true; Messages.Invoke(b, "OnEnable", null); }
			else if (!b.enabledValue && b.onEnableCalled) { b.onEnableCalled = false; Messages.Invoke(b, "OnDisable", null); }
		}

		internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroys.Add((obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.isDestroyed) return;
			if (obj is GameObject go)
			{
				var all = go.transform.SelfAndDescendants().Reverse().ToList();
				foreach (var t in all)
					foreach (var b in Behaviours(t.gameObject)) Retire(b);
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
				go.transform.parentValue = null;
				foreach (var t in all)
				{
					foreach (var c in t.gameObject.components) c.isDestroyed = true;
					t.gameObject.isDestroyed = true;
					objects.Remove(t.gameObject);
					registered.Remove(t.gameObject);
				}
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				if (c is Behaviour b) Retire(b);
				c.isDestroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.isDestroyed = true;
		}

		static void Retire(Behaviour b)
		{
			if (b.isDestroyed) return;
			if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
			if (b.onEnableCalled) { b.onEnableCalled = false; Messages.Invoke(b, "OnDisable", null); }
			if (b.awoken) Messages.Invoke(b, "OnDestroy", null);
		}

		static List<MonoBehaviour> Live()
		{
			return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => !m.isDestroyed).ToList();
		}
		static void CallAll(string message)
		{
			foreach (var m in Live())
				if (m.enabledValue && m.started && !m.isDestroyed && m.gameObject.activeInHierarchy && Messages.Has(m, message)) Messages.Invoke(m, message, null);
		}

		// Runs one frame.
		public static void Step()
		{
			Time.Advance(FrameTime);
			RunStarts();
			// FixedUpdate runs exactly once each frame here, because every frame is one 0.02 s
			// step; Unity runs it zero or more times a frame to keep its fixed timestep.
			CallAll("FixedUpdate");
			Physics.Step(touching);
			CallAll("Update");
			RunTimersAndCoroutines();
			foreach (var a in AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Animator>()).ToList()) a.Tick();
			RunStarts();
			CallAll("LateUpdate");
			// OnGUI is called once a frame here, unlike Unity, which calls it at least twice a
			// frame, for layout and repaint events.
			CallAll("OnGUI");
			GUI.EndFrame();
			foreach (var d in pendingDestroys.Where(d => d.at <= Time.time).ToList())
			{
				pendingDestroys.Remove(d);
				if (d.obj) DestroyNow(d.obj);
			}
		}

		static void RunStarts()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var pending = Live().Where(m => m.enabledValue && !m.started).ToList();
				if (pending.Count == 0) return;
				foreach (var m in pending)
				{
					if (m.started || m.isDestroyed || !m.enabledValue || !m.gameObject.activeInHierarchy) continue;
					m.started = true;
					Messages.Invoke(m, "Start", null);
				}
			}
		}

		static void RunTimersAndCoroutines()
		{
			foreach (var m in AllObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
			{
				if (m.isDestroyed) continue;
				foreach (var timer in m.timers.Where(t => t.due <= Time.time).OrderBy(t => t.due).ToList())
				{
					if (!m.timers.Contains(timer)) continue;
					if (timer.repeat > 0) timer.due += timer.repeat; else m.timers.Remove(timer);
					if (!m.isDestroyed) Messages.Invoke(m, timer.method, null);
				}
				foreach (var co in m.coroutines.ToList())
					if (co.Ready()) co.Step();
				m.coroutines.RemoveAll(c => c.done);
			}
		}

		// Runs the player loop for that much game time (frames of 0.02 s).
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Step();
		}

		public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void ApplicationQuit() { Broadcast("OnApplicationQuit", null); }
		static void Broadcast(string message, object arg)
		{
			foreach (var m in Live())
				if (Messages.Has(m, message)) Messages.Invoke(m, message, arg);
		}
	}
}
