// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the GetComponent family, enabled, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;
		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue.transform; } }
		public override string name { get { return gameObjectValue != null ? gameObjectValue.name : base.name; } set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.tag == t; }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessageUpwards(methodName, value, options); }

		// Unity 4 shortcuts
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Camera camera { get { return gameObject.camera; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Animation animation { get { return gameObject.animation; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		internal bool awoken, onEnableCalled, started;
		public bool enabled
		{
			get { return enabledValue; }
			set { if (enabledValue == value) return; enabledValue = value; Host.RefreshBehaviour(this); }
		}
		public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal class Timer { public string method; public float due; public float repeat; }
		internal readonly List<Timer> timers = new List<Timer>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		public bool useGUILayout = true;

		public void Invoke(string methodName, float time) { timers.Add(new Timer { method = methodName, due = Time.time + time, repeat = -1 }); Host.Track(this); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { timers.Add(new Timer { method = methodName, due = Time.time + time, repeat = repeatRate }); Host.Track(this); }
		public void CancelInvoke() { timers.Clear(); }
		public void CancelInvoke(string methodName) { timers.RemoveAll(t => t.method == methodName); }
		public bool IsInvoking() { return timers.Count > 0; }
		public bool IsInvoking(string methodName) { return timers.Any(t => t.method == methodName); }

		/// <summary>
		/// The coroutine is started and its first step runs even when the object is inactive; Unity
		/// instead logs an error and does not start a coroutine on an inactive GameObject.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine, null);
			coroutines.Add(co);
			Host.Track(this);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var routine = (IEnumerator)Messages.Invoke(this, methodName, value);
			var co = new Coroutine(this, routine, methodName);
			coroutines.Add(co);
			Host.Track(this);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.methodName == methodName)) c.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.root == routine)) c.done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { foreach (var c in coroutines) c.done = true; }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// A running coroutine: a stack of IEnumerators, stepped once a frame after Update, as Unity does.
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly IEnumerator root;
		internal readonly string methodName;
		internal bool done;
		object waitingFor;
		float resumeAt;
		int resumeFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner; root = routine; this.methodName = methodName;
			if (routine == null) done = true; else stack.Push(routine);
		}

		internal bool Ready()
		{
			if (done) return false;
			if (waitingFor is WWW w) return w.isDone;
			if (waitingFor is Coroutine c) return c.done;
			return Time.frameCount >= resumeFrame && Time.time >= resumeAt;
		}

		internal void Step()
		{
			while (!done)
			{
				if (stack.Count == 0) { done = true; return; }
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { done = true; Debug.LogException(e); return; }
				if (!more) { stack.Pop(); continue; }
				if (done) return;
				waitingFor = null; resumeAt = 0; resumeFrame = Time.frameCount + 1;
				var y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				// Anything else yielded, including null, WaitForEndOfFrame and WaitForFixedUpdate,
				// resumes on the next frame after Update in this stub; in Unity, WaitForEndOfFrame
				// resumes at the end of the same frame and WaitForFixedUpdate resumes after the
				// next FixedUpdate.
				if (y is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
				else if (y is Coroutine || y is WWW) waitingFor = y;
				return;
			}
		}
	}
}
