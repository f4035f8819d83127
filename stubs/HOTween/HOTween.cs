// Stand-in for HOTween (Holoville.HOTween): tweens a named public field or property of any object over the engine clock.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseInElastic, EaseOutBounce, EaseOutExpo }

	public enum LoopType { Restart, Yoyo }

	public enum UpdateType { Update, TimeScaleIndependentUpdate }

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal EaseType ease;
		internal UpdateType updateType;
		internal TweenDelegate.TweenCallback onComplete;
		internal GameObject onCompleteObject;
		internal string onCompleteMethod;
		internal object onCompleteValue;

		public TweenParms Prop(string propName, object endValue)
		{
			props.Add(new KeyValuePair<string, object>(propName, endValue));
			return this;
		}

		public TweenParms Delay(float seconds)
		{
			delay = seconds;
			return this;
		}

		public TweenParms Loops(int count, LoopType type)
		{
			loops = count;
			loopType = type;
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		public TweenParms UpdateType(UpdateType type)
		{
			updateType = type;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}

		public TweenParms OnComplete(GameObject sendMessageTarget, string methodName, object value)
		{
			onCompleteObject = sendMessageTarget;
			onCompleteMethod = methodName;
			onCompleteValue = value;
			return this;
		}
	}

	public class Tweener
	{
		internal object target;
		internal float duration;
		internal TweenParms parms;
		internal float elapsed;
		internal bool paused;
		internal bool complete;
		internal bool started;
		private readonly List<TweenedMember> _members = new List<TweenedMember>();

		private class TweenedMember
		{
			public PropertyInfo property;
			public FieldInfo field;
			public Type type;
			public object from;
			public object to;

			public object Get(object o) { return property != null ? property.GetValue(o) : field.GetValue(o); }
			public void Set(object o, object v) { if (property != null) property.SetValue(o, v); else field.SetValue(o, v); }
		}

		internal bool TargetGone
		{
			get { return target == null || (target is UnityEngine.Object && (UnityEngine.Object)target == null); }
		}

		// Advances by dt seconds; returns true once the tween has ended.
		internal bool Advance(float dt)
		{
			if (complete) return true;
			if (TargetGone) { complete = true; return true; }
			if (paused) return false;
			elapsed += dt;
			if (elapsed < parms.delay) return false;
			if (!started) Startup();
			float t = elapsed - parms.delay;
			bool done = parms.loops > 0 && t >= duration * parms.loops;
			int loop;
			float f;
			if (done)
			{
				loop = parms.loops - 1;
				f = 1f;
			}
			else if (duration <= 0f || float.IsInfinity(duration))
			{
				loop = 0;
				f = duration <= 0f ? 1f : 0f;
			}
			else
			{
				loop = (int)(t / duration);
				f = (t - loop * duration) / duration;
			}
			if (parms.loopType == LoopType.Yoyo && loop % 2 == 1) f = 1f - f;
			Apply(Eased(parms.ease, f));
			if (!done) return false;
			complete = true;
			if (parms.onComplete != null) parms.onComplete();
			if (parms.onCompleteMethod != null && parms.onCompleteObject != null)
				parms.onCompleteObject.SendMessage(parms.onCompleteMethod, parms.onCompleteValue);
			return true;
		}

		// Start values are read when the delay has passed, as the tween begins to move.
		private void Startup()
		{
			started = true;
			foreach (KeyValuePair<string, object> p in parms.props)
			{
				TweenedMember m = Find(target.GetType(), p.Key);
				if (m == null)
				{
					Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property " + p.Key);
					continue;
				}
				m.from = m.Get(target);
				m.to = m.type == typeof(float) ? Convert.ToSingle(p.Value) : p.Value;
				_members.Add(m);
			}
		}

		private static TweenedMember Find(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo prop = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (prop != null && prop.CanRead && prop.CanWrite)
					return new TweenedMember { property = prop, type = prop.PropertyType };
				FieldInfo field = t.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (field != null)
					return new TweenedMember { field = field, type = field.FieldType };
			}
			return null;
		}

		private void Apply(float e)
		{
			foreach (TweenedMember m in _members)
			{
				object v;
				if (m.type == typeof(float))
				{
					float a = (float)m.from, b = (float)m.to;
					v = a + (b - a) * e;
				}
				else if (m.type == typeof(Vector3))
				{
					Vector3 a = (Vector3)m.from, b = (Vector3)m.to;
					v = a + (b - a) * e;
				}
				else if (m.type == typeof(Color))
				{
					Color a = (Color)m.from, b = (Color)m.to;
					v = new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
				}
				else
				{
					// Only float, Vector3 and Color members move in this stub. Others, such as
					// Vector2, int or Quaternion, are skipped and keep their value, unlike
					// HOTween, which has plugins that tween those types too.
					continue;
				}
				m.Set(target, v);
			}
		}

		private static float Eased(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseInElastic:
					if (t <= 0f || t >= 1f) return t;
					float p = 0.3f;
					return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - p / 4) * (2 * Math.PI) / p));
				case EaseType.EaseOutBounce:
					if (t < 1 / 2.75f) return 7.5625f * t * t;
					if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f;
					return 7.5625f * t * t + 0.984375f;
				case EaseType.EaseOutExpo:
					return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				default:
					return t;
			}
		}
	}

	public static class HOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();
		private static HOTweenDriver _driver;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (_driver == null)
			{
				GameObject go = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_driver = go.AddComponent<HOTweenDriver>();
			}
			Tweener tween = new Tweener { target = target, duration = duration, parms = parms };
			tweens.Add(tween);
			return tween;
		}

		public static void Kill(object target)
		{
			foreach (Tweener t in tweens)
				if (ReferenceEquals(t.target, target)) t.complete = true;
			tweens.RemoveAll(t => ReferenceEquals(t.target, target));
		}

		// Runs the target's tweens to their end at once, calling their OnComplete; returns how many.
		public static int Complete(object target)
		{
			int count = 0;
			foreach (Tweener t in tweens.ToArray())
				if (ReferenceEquals(t.target, target) && !t.complete && t.Advance(float.PositiveInfinity)) count++;
			return count;
		}

		public static bool IsTweening(object target)
		{
			foreach (Tweener t in tweens)
				if (ReferenceEquals(t.target, target) && !t.complete && !t.paused) return true;
			return false;
		}

		public static void Pause()
		{
			foreach (Tweener t in tweens) t.paused = true;
		}

		public static void Play()
		{
			foreach (Tweener t in tweens) t.paused = false;
		}
	}

	// The hidden object's component whose Update advances every tween, scaled or on real time.
	internal class HOTweenDriver : MonoBehaviour
	{
		private float _lastRealtime;

		void Awake()
		{
			_lastRealtime = Time.realtimeSinceStartup;
		}

		void Update()
		{
			float realDelta = Time.realtimeSinceStartup - _lastRealtime;
			_lastRealtime = Time.realtimeSinceStartup;
			foreach (Tweener t in HOTween.tweens.ToArray())
			{
				if (t.complete) continue;
				float dt = t.parms.updateType == UpdateType.TimeScaleIndependentUpdate ? realDelta : Time.deltaTime;
				t.Advance(dt);
			}
			HOTween.tweens.RemoveAll(t => t.complete);
		}
	}
}
