// Stand-in for UnityEngine's physics: box colliders in world space and OnTriggerEnter/OnTriggerExit when two boxes
// start/stop overlapping, one of them a trigger and one side with a Rigidbody, as in Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool enabledValue = true;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public bool isTrigger;
		/// <summary>
		/// Base colliders report a zero-size box at the transform position, unlike Unity, which
		/// gives each collider its real world bounds.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(s, center), new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), System.Math.Abs(size.z * s.z)));
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		/// <summary>
		/// Defaults to false here, whereas Unity's Rigidbody starts with gravity on.
		/// </summary>
		public bool useGravity;
		public Vector3 velocity;
	}

	public static class Physics
	{
		internal static void Step(HashSet<(Collider, Collider)> touching)
		{
			var live = Host.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!(a.isTrigger || b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
					if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
					if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
				}
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Notify(pair, "OnTriggerEnter");
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Notify(pair, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now.Where(p => p.Item1 && p.Item2));
		}

		static void Notify((Collider a, Collider b) pair, string message)
		{
			Tell(pair.a, pair.b, message);
			Tell(pair.b, pair.a, message);
		}
		static void Tell(Collider self, Collider other, string message)
		{
			if (!self || !other || !self.gameObject.activeInHierarchy) return;
			self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			var body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject && body.gameObject.activeInHierarchy)
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
