// Stand-in for UnityEngine's physics step: moves the rigidbodies (fixed joints holding theirs), then sends trigger and collision messages for colliders whose world boxes start, keep or stop overlapping (one side needing a Rigidbody).
// Its only contact response: on a new solid contact, a light free body hit by a much heavier moving one (a ball by a car) takes that one's velocity; with no friction it rolls on. Bodies of like mass keep theirs.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Physics
	{
		/// <summary>Treats (a, b) and (b, a) as the same pair.</summary>
		sealed class PairComparer : IEqualityComparer<(Collider a, Collider b)>
		{
			public bool Equals((Collider a, Collider b) x, (Collider a, Collider b) y)
				=> (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
			public int GetHashCode((Collider a, Collider b) p) => RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
		}

		/// <summary>Pairs overlapping after the last step, with whether they were a trigger pair.</summary>
		static Dictionary<(Collider a, Collider b), bool> _touching = new Dictionary<(Collider a, Collider b), bool>(new PairComparer());

		/// <summary>For Engine.Reset: forgets which colliders touched.</summary>
		internal static void Reset() => _touching.Clear();

		/// <summary>Called by the frame loop once per frame, after FixedUpdate.</summary>
		public static void Simulate(float step)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
				if (!body.isKinematic)
					body.Step(step);
			foreach (FixedJoint joint in Object.FindObjectsOfType<FixedJoint>())
				joint.Hold();

			var live = new List<(Collider c, Bounds box, Rigidbody body)>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.IsLive)
					live.Add((c, c.bounds, c.attachedRigidbody));

			var now = new Dictionary<(Collider a, Collider b), bool>(new PairComparer());
			var messages = new List<Action>();
			// Each pair once, and only pairs with a rigidbody on the first side (at least one side needs one).
			for (int i = 0; i < live.Count; i++)
			{
				var (a, boxA, bodyA) = live[i];
				if (bodyA is null)
					continue;
				for (int j = 0; j < live.Count; j++)
				{
					var (b, boxB, bodyB) = live[j];
					if (j == i || (!(bodyB is null) && j < i) || ReferenceEquals(bodyA, bodyB) || !Overlap(boxA, boxB))
						continue;
					bool trigger = a.isTrigger || b.isTrigger, was = _touching.ContainsKey((a, b));
					now[(a, b)] = trigger;
					if (trigger)
					{
						string name = was ? "OnTriggerStay" : "OnTriggerEnter";
						messages.Add(() => { Send(a, name, b); Send(b, name, a); });
					}
					else if (!was)
					{
						Collision hitA = Hit(a, b, boxA, boxB), hitB = Hit(b, a, boxB, boxA);
						Push(bodyA, bodyB);
						Push(bodyB, bodyA);
						messages.Add(() => { Send(a, "OnCollisionEnter", hitA); Send(b, "OnCollisionEnter", hitB); });
					}
				}
			}
			foreach (var pair in _touching)
				if (pair.Value && !now.ContainsKey(pair.Key) && pair.Key.a.IsLive && pair.Key.b.IsLive)
				{
					var (a, b) = pair.Key;
					messages.Add(() => { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); });
				}
			_touching = now;
			foreach (Action message in messages)
				message();
		}

		/// <summary>A free body at least ten times lighter than a moving one that hits it takes that one's velocity.</summary>
		static void Push(Rigidbody light, Rigidbody heavy)
		{
			if (light && heavy && !light.isKinematic && light.mass * 10 <= heavy.mass && heavy.velocity != Vector3.zero)
				light.velocity = heavy.velocity;
		}

		/// <summary>Boxes that only touch (as placeholders one unit apart do) don't overlap.</summary>
		static bool Overlap(Bounds a, Bounds b) =>
			a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

		/// <summary>To the collider's object, and to its rigidbody's object when that is another one.</summary>
		static void Send(Collider self, string message, object other)
		{
			if (!self)
				return;
			GameObject target = self.gameObject;
			Rigidbody body = self.attachedRigidbody;
			target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			if (body && body.gameObject != target)
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		static Collision Hit(Collider self, Collider other, Bounds selfBox, Bounds otherBox)
		{
			Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
			Vector3 mid = (Max(selfBox.min, otherBox.min) + Min(selfBox.max, otherBox.max)) * 0.5f;
			return new Collision
			{
				collider = other,
				relativeVelocity = (theirs ? theirs.velocity : Vector3.zero) - (mine ? mine.velocity : Vector3.zero),
				contacts = new[] { new ContactPoint { point = mid, normal = (selfBox.center - otherBox.center).normalized } },
			};
		}
	}
}
