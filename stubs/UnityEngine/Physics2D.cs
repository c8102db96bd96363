// Stand-in for the Unity engine (UnityEngine.Physics2DModule): bodies, colliders and joints that keep their state
// with no simulation; contacts are delivered by the host through Physics2D.SimulateContact; queries answer from
// the geometry of the colliders that exist.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }
	public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }
	[Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }
	public enum ContactPhase { Enter, Stay, Exit }

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public float gravityScale { get; set; } = 1;
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public CollisionDetectionMode2D collisionDetectionMode { get; set; }
		public RigidbodyConstraints2D constraints { get; set; }
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0, 0, value); }

		/// <summary>
		/// Only the impulse mode changes anything here, by adding force divided by mass to the
		/// velocity; ForceMode2D.Force is ignored, while Unity applies it to the body during the
		/// next physics step.
		/// </summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			if (mode == ForceMode2D.Impulse) velocity += force / mass;
		}
		/// <summary>
		/// Does nothing here; Unity adds the torque to the body's angular velocity during the
		/// physics step.
		/// </summary>
		public void AddTorque(float torque) { }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		internal Vector2 Center => transform.TransformPoint(offset);
		internal virtual bool OverlapsCircle(Vector2 c, float r) => false;
		internal virtual bool OverlapsBox(Vector2 min, Vector2 max) => false;
		internal virtual float Cast(Vector2 o, Vector2 d) => float.PositiveInfinity;
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		internal override bool OverlapsCircle(Vector2 c, float r) => (c - Center).magnitude <= r + WorldRadius;
		internal override bool OverlapsBox(Vector2 min, Vector2 max)
		{
			Vector2 c = Center;
			return (new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y)) - c).magnitude <= WorldRadius;
		}
		internal override float Cast(Vector2 o, Vector2 d)
		{
			Vector2 m = o - Center;
			float R = WorldRadius, b = Vector2.Dot(m, d), c = Vector2.Dot(m, m) - R * R;
			if (c <= 0) return 0;
			float disc = b * b - c;
			if (b > 0 || disc < 0) return float.PositiveInfinity;
			return -b - (float)Math.Sqrt(disc);
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];
		Vector2[] World => points.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();

		static bool Inside(Vector2[] w, Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
				if ((w[i].y > p.y) != (w[j].y > p.y) && p.x < (w[j].x - w[i].x) * (p.y - w[i].y) / (w[j].y - w[i].y) + w[i].x) inside = !inside;
			return inside;
		}
		static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float t = ab.sqrMagnitude == 0 ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
			return (a + ab * t - p).magnitude;
		}
		internal override bool OverlapsCircle(Vector2 c, float r)
		{
			Vector2[] w = World;
			if (w.Length < 3) return false;
			if (Inside(w, c)) return true;
			for (int i = 0; i < w.Length; i++) if (SegmentDistance(c, w[i], w[(i + 1) % w.Length]) <= r) return true;
			return false;
		}
		internal override bool OverlapsBox(Vector2 min, Vector2 max)
		{
			Vector2[] w = World;
			if (w.Length < 3) return false;
			return w.Any(p => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y)
				|| new[] { min, max, new Vector2(min.x, max.y), new Vector2(max.x, min.y) }.Any(p => Inside(w, p));
		}
		internal override float Cast(Vector2 o, Vector2 d)
		{
			Vector2[] w = World;
			if (w.Length < 3) return float.PositiveInfinity;
			if (Inside(w, o)) return 0;
			float best = float.PositiveInfinity;
			for (int i = 0; i < w.Length; i++)
			{
				Vector2 a = w[i], e = w[(i + 1) % w.Length] - a;
				float den = d.x * e.y - d.y * e.x;
				if (den == 0) continue;
				Vector2 ao = a - o;
				float t = (ao.x * e.y - ao.y * e.x) / den, u = (ao.x * d.y - ao.y * d.x) / den;
				if (t >= 0 && u >= 0 && u <= 1) best = Math.Min(best, t);
			}
			return best;
		}
	}

	public struct JointAngleLimits2D
	{
		public float min { get; set; }
		public float max { get; set; }
	}

	public struct JointSuspension2D
	{
		public float dampingRatio { get; set; }
		public float frequency { get; set; }
		public float angle { get; set; }
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody { get; set; }
		public bool enableCollision { get; set; }
		internal float? reference;
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor { get; set; }
		public Vector2 connectedAnchor { get; set; }
		internal Vector2 WorldAnchor => transform.TransformPoint(anchor);
		internal Vector2 WorldConnectedAnchor => connectedBody != null ? connectedBody.transform.TransformPoint(connectedAnchor) : connectedAnchor;
	}

	public sealed class HingeJoint2D : AnchoredJoint2D
	{
		public JointAngleLimits2D limits { get; set; }
		public float jointAngle
		{
			get
			{
				float a = (connectedBody != null ? connectedBody.transform.eulerAngles.z : 0) - transform.eulerAngles.z;
				// The zero of the angle is taken at the first read of jointAngle and kept in
				// reference; Unity measures from the reference angle set when the joint is
				// created.
				reference ??= a;
				return Mathf.DeltaAngle(reference.Value, a);
			}
		}
	}

	public sealed class WheelJoint2D : AnchoredJoint2D
	{
		public JointSuspension2D suspension { get; set; } = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2, angle = 90 };
		public float jointTranslation
		{
			get
			{
				Vector2 axis = Quaternion.Euler(0, 0, transform.eulerAngles.z + suspension.angle) * Vector3.right;
				float t = Vector2.Dot(WorldConnectedAnchor - WorldAnchor, axis);
				reference ??= t;
				return t - reference.Value;
			}
		}
	}

	/// <summary>
	/// An empty body here: none of Unity's spring settings, such as distance, frequency or damping
	/// ratio, exist.
	/// </summary>
	public sealed class SpringJoint2D : AnchoredJoint2D { }

	/// <summary>
	/// An empty body here: Unity's angle, limits and motor settings are absent.
	/// </summary>
	public sealed class SliderJoint2D : AnchoredJoint2D { }

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
	}

	public class Collision2D
	{
		internal Collider2D collider;
		public GameObject gameObject => collider.attachedRigidbody != null ? collider.attachedRigidbody.gameObject : collider.gameObject;
		public Transform transform => gameObject.transform;
		public ContactPoint2D[] contacts { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
		static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
		internal static void Reset() { ignored.Clear(); gravity = new Vector2(0, -9.81f); }

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
			else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
		}

		static IEnumerable<Collider2D> Colliders(int layerMask) =>
			Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0);

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
			Colliders(layerMask).Where(c => c.OverlapsCircle(point, radius)).ToArray();

		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) =>
			Colliders(layerMask).Where(c => c.OverlapsBox(Vector2.Min(pointA, pointB), Vector2.Max(pointA, pointB))).ToArray();

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			Vector2 d = direction.normalized;
			RaycastHit2D hit = new RaycastHit2D { distance = float.PositiveInfinity };
			foreach (Collider2D c in Colliders(layerMask))
			{
				float t = c.Cast(origin, d);
				if (t <= distance && t < hit.distance) hit = new RaycastHit2D { collider = c, point = origin + d * t, distance = t };
			}
			return hit.collider != null ? hit : default;
		}

		// Stand-in only: the host's physics contact between two colliders, sent to both sides as Unity does
		// (to each collider's object and its rigidbody's object). Returns false where Unity would report none.
		public static bool SimulateContact(Collider2D a, Collider2D b, ContactPhase phase = ContactPhase.Enter, Vector2? point = null)
		{
			if (a == null || b == null || !a.isActiveAndEnabled || !b.isActiveAndEnabled || ignored.Contains((a, b))) return false;
			Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			if (ra == null && rb == null || ra != null && ra == rb) return false;
			bool trigger = a.isTrigger || b.isTrigger;
			if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) return false;
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
			Vector2 p = point ?? (a.Center + b.Center) / 2;
			Deliver(a, b, ra, rb, trigger, message, p);
			Deliver(b, a, rb, ra, trigger, message, p);
			return true;
		}

		static void Deliver(Collider2D self, Collider2D other, Rigidbody2D body, Rigidbody2D otherBody, bool trigger, string message, Vector2 p)
		{
			object arg = trigger ? other : new Collision2D
			{
				collider = other,
				contacts = new[] { new ContactPoint2D { point = p } },
				relativeVelocity = (otherBody != null ? otherBody.velocity : Vector2.zero) - (body != null ? body.velocity : Vector2.zero)
			};
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != self.gameObject && body.gameObject.activeInHierarchy)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
