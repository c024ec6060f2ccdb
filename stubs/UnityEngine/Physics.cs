// Stands in for Unity 4's physics (PhysX): Collider, BoxCollider, SphereCollider, CapsuleCollider,
// CharacterController, TerrainCollider, Rigidbody, Physics, RaycastHit, Collision, CollisionFlags, ForceMode.
// A small geometric model instead of a physics engine: colliders are oriented boxes, spheres and capsules in
// world space (CharacterController and TerrainCollider are axis-aligned boxes); queries test them honestly;
// each fixed step moves rigidbodies by velocity and gravity, pushes them out of what they overlap and sends
// the trigger/collision messages of overlapping pairs. No friction, no bounce, no automatic sleeping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1 }

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct RaycastHit
	{
		Vector3 m_Point, m_Normal;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_Collider = collider; m_Point = point; m_Normal = normal; m_Distance = distance;
		}

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		internal float distance { get { return m_Distance; } }
		public Collider collider { get { return m_Collider; } }
		// As in Unity: the transform of the rigidbody the collider belongs to, else the collider's own.
		public Transform transform
		{
			get
			{
				if (m_Collider == null) return null;
				Rigidbody body = m_Collider.attachedRigidbody;
				return body != null ? body.transform : m_Collider.transform;
			}
		}
	}

	public class Collision
	{
		readonly Collider m_Collider;
		readonly Vector3 m_RelativeVelocity;

		internal Collision(Collider other, Vector3 relativeVelocity) { m_Collider = other; m_RelativeVelocity = relativeVelocity; }

		public Collider collider { get { return m_Collider; } }
		// As in Unity: the object of the other side's rigidbody, else of its collider.
		public GameObject gameObject
		{
			get { Rigidbody body = m_Collider.attachedRigidbody; return body != null ? body.gameObject : m_Collider.gameObject; }
		}
		public Transform transform { get { return gameObject.transform; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
	}

	// World-space shape: an oriented box (c, q, half extents h) or a capsule (segment a-b grown by r; a sphere when
	// a == b), with its axis-aligned bounds lo-hi.
	internal struct Shape
	{
		internal bool box;
		internal Vector3 c, h, a, b, lo, hi;
		internal Quaternion q;
		internal float r;

		internal static Shape Box(Vector3 c, Quaternion q, Vector3 h)
		{
			Vector3 x = q * Vector3.right, y = q * Vector3.up, z = q * Vector3.forward;
			Vector3 e = new Vector3(
				Mathf.Abs(x.x) * h.x + Mathf.Abs(y.x) * h.y + Mathf.Abs(z.x) * h.z,
				Mathf.Abs(x.y) * h.x + Mathf.Abs(y.y) * h.y + Mathf.Abs(z.y) * h.z,
				Mathf.Abs(x.z) * h.x + Mathf.Abs(y.z) * h.y + Mathf.Abs(z.z) * h.z);
			return new Shape { box = true, c = c, q = q, h = h, lo = c - e, hi = c + e };
		}

		internal static Shape Capsule(Vector3 a, Vector3 b, float r)
		{
			Vector3 g = new Vector3(r, r, r);
			return new Shape { a = a, b = b, r = r, c = (a + b) * 0.5f, q = Quaternion.identity, lo = Vector3.Min(a, b) - g, hi = Vector3.Max(a, b) + g };
		}
	}

	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }

		// The Rigidbody on this object or the nearest parent that has one.
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		internal bool LiveInternal { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }

		internal Vector3 AbsScaleInternal
		{
			get { Vector3 s = transform.lossyScaleInternal; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
		}

		internal virtual Shape ShapeInternal() { return Shape.Box(transform.position, transform.rotation, AbsScaleInternal * 0.5f); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Shape ShapeInternal()
		{
			Vector3 h = Vector3.Scale(size, AbsScaleInternal) * 0.5f;
			return Shape.Box(transform.TransformPoint(center), transform.rotation, new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z)));
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Shape ShapeInternal()
		{
			Vector3 s = AbsScaleInternal, c = transform.TransformPoint(center);
			return Shape.Capsule(c, c, Mathf.Abs(radius) * Mathf.Max(s.x, Mathf.Max(s.y, s.z)));
		}
	}

	// Along the local Y axis (Unity's default direction).
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		internal override Shape ShapeInternal()
		{
			Vector3 s = AbsScaleInternal, c = transform.TransformPoint(center), axis = transform.rotation * Vector3.up;
			float r = Mathf.Abs(radius) * Mathf.Max(s.x, s.z), half = Mathf.Max(0f, Mathf.Abs(height) * s.y * 0.5f - r);
			return Shape.Capsule(c - axis * half, c + axis * half, r);
		}
	}

	// A flat terrain: its corner at the transform's position, size x/z along +x/+z, its top at the position's height
	// and size y deep; the size is the transform's scale (1 by default).
	public class TerrainCollider : Collider
	{
		internal override Shape ShapeInternal()
		{
			Vector3 s = AbsScaleInternal, p = transform.position;
			return Shape.Box(p + new Vector3(s.x, -s.y, s.z) * 0.5f, Quaternion.identity, s * 0.5f);
		}
	}

	// An axis-aligned box 2*radius x height x 2*radius around center; Move slides it axis by axis (y, x, z).
	public class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }

		internal override Shape ShapeInternal()
		{
			Vector3 s = AbsScaleInternal;
			float r = Mathf.Abs(radius) * Mathf.Max(s.x, s.z);
			return Shape.Box(transform.TransformPoint(center), Quaternion.identity, new Vector3(r, Mathf.Max(r, Mathf.Abs(height) * s.y * 0.5f), r));
		}

		public CollisionFlags Move(Vector3 motion)
		{
			if (!LiveInternal) return CollisionFlags.None;
			const float eps = 1e-3f;
			List<Vector3> los = new List<Vector3>(), his = new List<Vector3>();
			foreach (Collider c in Physics.LiveCollidersInternal())
			{
				if (c.isTrigger || IsOwn(c)) continue;
				Shape s = c.ShapeInternal();
				los.Add(s.lo); his.Add(s.hi);
			}
			Shape me = ShapeInternal();
			Vector3 lo = me.lo, hi = me.hi, moved = Vector3.zero;
			CollisionFlags flags = CollisionFlags.None;
			foreach (int ax in new[] { 1, 0, 2 })
			{
				float want = Physics.At(motion, ax), got = want;
				if (want == 0f) continue;
				for (int i = 0; i < los.Count; i++)
				{
					bool across = true;
					for (int k = 0; k < 3; k++)
						if (k != ax && !(Physics.At(los[i], k) < Physics.At(hi, k) - eps && Physics.At(his[i], k) > Physics.At(lo, k) + eps)) across = false;
					if (!across) continue;
					// Only what lies ahead blocks; something already overlapped lets the box out.
					if (want > 0f && Physics.At(los[i], ax) >= Physics.At(hi, ax) - eps)
						got = Mathf.Min(got, Mathf.Max(0f, Physics.At(los[i], ax) - Physics.At(hi, ax)));
					else if (want < 0f && Physics.At(his[i], ax) <= Physics.At(lo, ax) + eps)
						got = Mathf.Max(got, Mathf.Min(0f, Physics.At(his[i], ax) - Physics.At(lo, ax)));
				}
				if (got != want) flags |= ax != 1 ? CollisionFlags.Sides : want < 0f ? CollisionFlags.Below : CollisionFlags.Above;
				Vector3 step = Physics.Unit(ax) * got;
				moved += step; lo += step; hi += step;
			}
			transform.position += moved;
			return flags;
		}

		bool IsOwn(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent) if (t == transform) return true;
			return false;
		}
	}

	public class Rigidbody : Component
	{
		const float MaxAngularVelocity = 7f, AngularDrag = 0.05f;
		Vector3 m_Velocity, m_AngularVelocity;
		internal bool sleepingInternal;
		internal Vector3 stepVelocityInternal;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; sleepingInternal = false; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; sleepingInternal = false; } }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;

		internal bool MovingInternal { get { return !isKinematic && !sleepingInternal; } }

		float Scale(ForceMode mode) { return (mode == ForceMode.Force ? Time.fixedDeltaTime : 1f) / Mathf.Max(mass, 1e-7f); }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			velocity = m_Velocity + force * Scale(mode);
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

		// The inertia is taken as the mass.
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			angularVelocity = m_AngularVelocity + torque * Scale(mode);
		}

		// Pushes away from the explosion (moved down by upwardsModifier), falling off linearly to zero at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 p = transform.position;
			float dist = Vector3.Distance(p, explosionPosition);
			if (explosionRadius > 0f && dist > explosionRadius) return;
			Vector3 dir = (p - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			if (dir == Vector3.zero) dir = Vector3.up;
			AddForce(dir * (explosionRadius > 0f ? explosionForce * (1f - dist / explosionRadius) : explosionForce), mode);
		}

		public void Sleep() { m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; sleepingInternal = true; }
		public void WakeUp() { sleepingInternal = false; }

		internal void IntegrateInternal(float dt)
		{
			if (useGravity) m_Velocity.y += Physics.GravityY * dt;
			m_AngularVelocity *= Mathf.Max(0f, 1f - AngularDrag * dt);
			if (m_AngularVelocity.magnitude > MaxAngularVelocity) m_AngularVelocity = m_AngularVelocity.normalized * MaxAngularVelocity;
			stepVelocityInternal = m_Velocity;
			transform.position += m_Velocity * dt;
			float w = m_AngularVelocity.magnitude;
			if (w > 1e-6f) transform.rotation = Quaternion.Mul(Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity / w), transform.rotation);
		}

		// Removes the part of the velocity that goes against n (the contact normal pointing out of the obstacle).
		internal void StopAgainstInternal(Vector3 n)
		{
			float vn = Vector3.Dot(m_Velocity, n);
			if (vn < 0f) m_Velocity -= n * vn;
		}
	}

	public static class Physics
	{
		internal const float GravityY = -9.81f;
		const float ContactSkin = 0.01f;

		public static float bounceThreshold { get; set; } = 2f;
		public static float sleepVelocity { get; set; } = 0.15f;
		public static float sleepAngularVelocity { get; set; } = 0.14f;
		public static int solverIterationCount { get; set; } = 6;

		sealed class Pair
		{
			internal Collider a, b;
			internal Rigidbody ra, rb;
			internal bool trigger;
		}

		static Dictionary<(int, int, bool), Pair> s_Pairs = new Dictionary<(int, int, bool), Pair>();

		internal static void ResetInternal()
		{
			s_Pairs.Clear();
			bounceThreshold = 2f; sleepVelocity = 0.15f; sleepAngularVelocity = 0.14f; solverIterationCount = 6;
		}

		// ---- queries ----

		internal static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = -5)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = -5)
		{
			List<RaycastHit> hits = Cast(origin, direction, 0f, distance, layerMask, false);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = -5)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layermask = -5)
		{
			return Cast(origin, direction, 0f, distance, layermask, true).ToArray();
		}

		// The sweep is the ray against the shapes grown by the radius (box corners stay square).
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = -5)
		{
			return Cast(origin, direction, radius, distance, layerMask, true).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = -5)
		{
			return Raycast(start, end - start, (end - start).magnitude, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			List<Collider> found = new List<Collider>();
			Shape sphere = Shape.Capsule(position, position, radius);
			foreach (Collider c in LiveCollidersInternal())
				if (InMask(c, layerMask) && Overlaps(sphere, c.ShapeInternal(), 0f)) found.Add(c);
			return found.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = -5)
		{
			return OverlapSphere(position, radius, layerMask).Length > 0;
		}

		internal static List<Collider> LiveCollidersInternal()
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Engine.AllComponentsInternal<Collider>()) if (c.LiveInternal) live.Add(c);
			return live;
		}

		static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float grow, float distance, int mask, bool all)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude < 0.5f) return hits;
			foreach (Collider c in LiveCollidersInternal())
			{
				float t; Vector3 n;
				if (!InMask(c, mask) || !RayShape(c.ShapeInternal(), origin, d, grow, out t, out n) || t > distance) continue;
				RaycastHit hit = new RaycastHit(c, origin + d * t - n * grow, n, t);
				if (all || hits.Count == 0) hits.Add(hit);
				else if (t < hits[0].distance) hits[0] = hit;
			}
			return hits;
		}

		// ---- the fixed step ----

		internal static void StepInternal(float dt)
		{
			List<Collider> live = LiveCollidersInternal();
			Rigidbody[] att = new Rigidbody[live.Count];
			for (int i = 0; i < live.Count; i++) att[i] = live[i].attachedRigidbody;
			List<Rigidbody> bodies = new List<Rigidbody>(Engine.AllComponentsInternal<Rigidbody>());
			foreach (Rigidbody body in bodies)
			{
				body.stepVelocityInternal = Vector3.zero;
				if (body.MovingInternal) body.IntegrateInternal(dt);
			}
			// Push each moving body out of the solid colliders of others along the axis of least overlap, sharing
			// the push with another moving body; one pass per solver iteration.
			Shape[] shapes = new Shape[live.Count];
			for (int i = 0; i < live.Count; i++) shapes[i] = live[i].ShapeInternal();
			for (int pass = Mathf.Clamp(solverIterationCount, 1, 8); pass > 0; pass--)
				for (int i = 0; i < live.Count; i++)
				{
					Rigidbody body = att[i];
					if (!Awake(body) || live[i].isTrigger) continue;
					for (int j = 0; j < live.Count; j++)
					{
						Vector3 n; float depth;
						if (!Touch(shapes[i], shapes[j], 0f, out n, out depth) || depth <= 0f || ReferenceEquals(att[j], body)
							|| live[j].isTrigger || ReferenceEquals(live[j].gameObject, live[i].gameObject)) continue;
						Rigidbody other = att[j];
						float mine = Awake(other) ? depth * 0.5f : depth;
						body.transform.position += n * mine;
						body.StopAgainstInternal(n);
						Refresh(body, live, att, shapes);
						if (mine == depth) continue;
						other.transform.position -= n * mine;
						other.StopAgainstInternal(-n);
						Refresh(other, live, att, shapes);
					}
				}
			// Overlapping pairs: one side must be a rigidbody's collider or a CharacterController.
			Dictionary<(int, int, bool), Pair> now = new Dictionary<(int, int, bool), Pair>();
			for (int i = 0; i < live.Count; i++)
			{
				Collider a = live[i];
				if (att[i] == null && !(a is CharacterController)) continue;
				for (int j = 0; j < live.Count; j++)
				{
					Collider b = live[j];
					if (j == i || a.gameObject == b.gameObject || (att[i] != null && att[i] == att[j])) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !Dynamic(att[i]) && !Dynamic(att[j])) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					var key = ia < ib ? (ia, ib, trigger) : (ib, ia, trigger);
					if (now.ContainsKey(key) || !Overlaps(shapes[i], shapes[j], trigger ? 0f : ContactSkin)) continue;
					now[key] = ia < ib ? new Pair { a = a, b = b, ra = att[i], rb = att[j], trigger = trigger }
						: new Pair { a = b, b = a, ra = att[j], rb = att[i], trigger = trigger };
				}
			}
			// Pairs that ended send Exit unless a side was disabled, deactivated or destroyed (Unity 4 drops those).
			List<KeyValuePair<Pair, string>> sends = new List<KeyValuePair<Pair, string>>();
			foreach (var kv in s_Pairs)
				if (!now.ContainsKey(kv.Key) && kv.Value.a.LiveInternal && kv.Value.b.LiveInternal) sends.Add(new KeyValuePair<Pair, string>(kv.Value, "Exit"));
			foreach (var kv in now)
			{
				bool stay = s_Pairs.ContainsKey(kv.Key);
				Pair p = kv.Value;
				// Collision Stay is not sent while the bodies sleep.
				if (stay && !p.trigger && !Awake(p.ra) && !Awake(p.rb)) continue;
				sends.Add(new KeyValuePair<Pair, string>(p, stay ? "Stay" : "Enter"));
			}
			s_Pairs = now;
			foreach (var s in sends)
			{
				Deliver(s.Key.a, s.Key.ra, s.Key.b, s.Key.rb, s.Key.trigger, s.Value);
				Deliver(s.Key.b, s.Key.rb, s.Key.a, s.Key.ra, s.Key.trigger, s.Value);
			}
		}

		static void Refresh(Rigidbody body, List<Collider> live, Rigidbody[] att, Shape[] shapes)
		{
			for (int k = 0; k < live.Count; k++) if (att[k] == body) shapes[k] = live[k].ShapeInternal();
		}

		static bool Dynamic(Rigidbody body) { return body != null && !body.isKinematic; }
		static bool Awake(Rigidbody body) { return body != null && body.MovingInternal; }
		static Vector3 StepVelocity(Rigidbody body) { return body != null ? body.stepVelocityInternal : Vector3.zero; }

		// To the collider's object and, if another, to its rigidbody's object.
		static void Deliver(Collider self, Rigidbody body, Collider other, Rigidbody otherBody, bool trigger, string kind)
		{
			if (self == null) return;
			object arg = trigger ? (object)other : new Collision(other, StepVelocity(otherBody) - StepVelocity(body));
			string message = (trigger ? "OnTrigger" : "OnCollision") + kind;
			Engine.SendMessageInternal(self.gameObject, message, arg);
			if (body != null && body.gameObject != self.gameObject) Engine.SendMessageInternal(body.gameObject, message, arg);
		}

		// ---- geometry ----

		internal static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		internal static Vector3 Unit(int i) { return i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward; }

		static bool Overlaps(in Shape a, in Shape b, float skin)
		{
			Vector3 n; float depth;
			return Touch(a, b, skin, out n, out depth);
		}

		static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float l2 = ab.sqrMagnitude;
			return l2 > 1e-12f ? a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2) : a;
		}

		// The point of the shape's core (the box, or the capsule's segment) nearest to p.
		static Vector3 Closest(in Shape s, Vector3 p)
		{
			if (!s.box) return OnSegment(s.a, s.b, p);
			Vector3 l = Quaternion.Inverse(s.q) * (p - s.c);
			return s.c + s.q * new Vector3(Mathf.Clamp(l.x, -s.h.x, s.h.x), Mathf.Clamp(l.y, -s.h.y, s.h.y), Mathf.Clamp(l.z, -s.h.z, s.h.z));
		}

		// Whether two shapes are within skin of each other; n is the direction that takes a out of b and depth
		// how far (negative while only within the skin).
		static bool Touch(in Shape a, in Shape b, float skin, out Vector3 n, out float depth)
		{
			n = Vector3.up; depth = 0f;
			if (a.lo.x > b.hi.x + skin || a.lo.y > b.hi.y + skin || a.lo.z > b.hi.z + skin
				|| b.lo.x > a.hi.x + skin || b.lo.y > a.hi.y + skin || b.lo.z > a.hi.z + skin) return false;
			if (a.box && b.box) return BoxBox(a, b, skin, out n, out depth);
			if (a.box) { bool hit = Touch(b, a, skin, out n, out depth); n = -n; return hit; }
			// a is a segment: the distance from its points to b's core is convex along it, so search for the least.
			float lo = 0f, hi = 1f;
			Vector3 ab = a.b - a.a;
			if (ab.sqrMagnitude > 1e-12f)
				for (int i = 0; i < 40; i++)
				{
					float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
					Vector3 p1 = a.a + ab * m1, p2 = a.a + ab * m2;
					if ((p1 - Closest(b, p1)).sqrMagnitude <= (p2 - Closest(b, p2)).sqrMagnitude) hi = m2; else lo = m1;
				}
			Vector3 p = a.a + ab * ((lo + hi) * 0.5f), q = Closest(b, p);
			float d = (p - q).magnitude, reach = a.r + b.r;
			if (d > reach + skin) return false;
			if (d > 1e-5f) { n = (p - q) / d; depth = reach - d; return true; }
			if (b.box)
			{
				// a's core point lies inside the box: out through the nearest face.
				Vector3 l = Quaternion.Inverse(b.q) * (p - b.c);
				int best = 0;
				for (int k = 1; k < 3; k++) if (At(b.h, k) - Mathf.Abs(At(l, k)) < At(b.h, best) - Mathf.Abs(At(l, best))) best = k;
				n = b.q * Unit(best) * (At(l, best) < 0f ? -1f : 1f);
				depth = At(b.h, best) - Mathf.Abs(At(l, best)) + reach;
			}
			else depth = reach;
			return true;
		}

		// Separating-axis test of two oriented boxes; the least overlap gives n and depth.
		static bool BoxBox(in Shape a, in Shape b, float skin, out Vector3 n, out float depth)
		{
			Vector3[] ax = { a.q * Vector3.right, a.q * Vector3.up, a.q * Vector3.forward };
			Vector3[] bx = { b.q * Vector3.right, b.q * Vector3.up, b.q * Vector3.forward };
			Vector3 t = a.c - b.c;
			n = Vector3.up; depth = float.MaxValue;
			float best = float.MaxValue;
			for (int i = 0; i < 15; i++)
			{
				Vector3 axis = i < 3 ? ax[i] : i < 6 ? bx[i - 3] : Vector3.Cross(ax[(i - 6) / 3], bx[(i - 6) % 3]);
				float m = axis.magnitude;
				if (m < 1e-4f) continue;
				axis /= m;
				float along = Vector3.Dot(t, axis);
				float o = Extent(a, ax, axis) + Extent(b, bx, axis) - Mathf.Abs(along);
				if (o < -skin) return false;
				float rank = i < 6 ? o : o * 1.05f + 1e-3f; // prefer face axes over edge axes
				if (rank < best) { best = rank; depth = o; n = along < 0f ? -axis : axis; }
			}
			return true;
		}

		static float Extent(in Shape s, Vector3[] axes, Vector3 l)
		{
			return Mathf.Abs(Vector3.Dot(axes[0], l)) * s.h.x + Mathf.Abs(Vector3.Dot(axes[1], l)) * s.h.y + Mathf.Abs(Vector3.Dot(axes[2], l)) * s.h.z;
		}

		// The ray (unit d) against the shape grown by grow; a ray that starts inside does not hit it (as PhysX).
		static bool RayShape(in Shape s, Vector3 o, Vector3 d, float grow, out float t, out Vector3 n)
		{
			t = 0f; n = Vector3.zero;
			if (s.box)
			{
				Quaternion inv = Quaternion.Inverse(s.q);
				Vector3 lo = inv * (o - s.c), ld = inv * d;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0f;
				int face = -1;
				for (int i = 0; i < 3; i++)
				{
					float oi = At(lo, i), di = At(ld, i), hi = At(s.h, i) + grow;
					if (Mathf.Abs(di) < 1e-9f) { if (oi < -hi || oi > hi) return false; continue; }
					float t1 = (-hi - oi) / di, t2 = (hi - oi) / di, sg = -1f;
					if (t1 > t2) { float x = t1; t1 = t2; t2 = x; sg = 1f; }
					if (t1 > tmin) { tmin = t1; face = i; sign = sg; }
					if (t2 < tmax) tmax = t2;
					if (tmin > tmax) return false;
				}
				if (face < 0 || tmin < 0f) return false;
				t = tmin; n = s.q * Unit(face) * sign;
				return true;
			}
			float r = s.r + grow;
			if ((o - OnSegment(s.a, s.b, o)).sqrMagnitude < r * r) return false;
			t = float.PositiveInfinity;
			RaySphere(o, d, s.a, r, ref t, ref n);
			RaySphere(o, d, s.b, r, ref t, ref n);
			Vector3 ab = s.b - s.a, ao = o - s.a;
			float l2 = ab.sqrMagnitude;
			if (l2 > 1e-12f)
			{
				Vector3 dp = d - ab * (Vector3.Dot(d, ab) / l2), op = ao - ab * (Vector3.Dot(ao, ab) / l2);
				float qa = Vector3.Dot(dp, dp), qb = Vector3.Dot(dp, op), disc = qb * qb - qa * (Vector3.Dot(op, op) - r * r);
				if (qa > 1e-12f && disc >= 0f)
				{
					float tc = (-qb - Mathf.Sqrt(disc)) / qa;
					Vector3 p = o + d * tc;
					float u = Vector3.Dot(p - s.a, ab) / l2;
					if (tc >= 0f && u >= 0f && u <= 1f && tc < t) { t = tc; n = (p - (s.a + ab * u)).normalized; }
				}
			}
			return t < float.PositiveInfinity;
		}

		static void RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, ref float t, ref Vector3 n)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
			if (disc < 0f) return;
			float th = -b - Mathf.Sqrt(disc);
			if (th >= 0f && th < t) { t = th; n = (o + d * th - c).normalized; }
		}
	}
}
