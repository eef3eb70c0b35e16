// Stand-in for the Unity engine (UnityEngine): the physics, plain. Spheres on rigidbodies move under
// gravity, forces and drag and meet spheres and oriented boxes; triggers, collision messages, sleep,
// ray and sphere casts. No rotation, friction or solver: a contact only pushes the sphere out.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// Spheres that belong to rigidbodies are stepped under gravity, force and drag, pushed out of
	/// the colliders they touch, and sent trigger and collision messages. Box colliders only ever
	/// act as obstacles. Unlike Unity, a body with only box colliders passes through everything.
	/// ForceMode has only Force and Impulse, not Acceleration and VelocityChange.
	/// </summary>
	public enum ForceMode { Force, Impulse }

	public enum RigidbodyInterpolation { None, Interpolate }

	public enum CollisionDetectionMode { Discrete, ContinuousDynamic }

	/// <summary>
	/// Unlike Unity's class, this holds only a name, with no friction or bounciness, and nothing
	/// reads it. Contacts here always keep half the speed above the bounce threshold. Unity's
	/// default material has no bounce at all.
	/// </summary>
	public class PhysicMaterial : Object {
		public PhysicMaterial (string name) { this.name = name; }
	}

	public struct ContactPoint {
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
	}

	// What one side of a contact is told about the other side.
	public class Collision {
		public GameObject gameObject { get { return collider.gameObject; } }
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 impactForceSum { get; internal set; }
	}

	public class Rigidbody : Component {
		public float mass = 1f;
		/// <summary>
		/// Unlike Unity, angularVelocity, angularDrag, interpolation, collisionDetectionMode and
		/// freezeRotation have no effect on motion here.
		/// </summary>
		public Vector3 angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		public bool freezeRotation;

		internal Vector3 vel;
		internal Vector3 force;		// ForceMode.Force, applied at the next step
		internal bool asleep;
		internal int still;			// steps in a row slow and touching

		public Vector3 velocity {
			get { return vel; }
			set { vel = value; WakeUp(); }
		}

		/// <summary>
		/// This property is write-only, unlike Unity's, which can also be read. Setting it just
		/// moves the transform.
		/// </summary>
		public Vector3 position {
			set { transform.position = value; }
		}

		public void Sleep () {
			asleep = true;
			vel = Vector3.zero;
			angularVelocity = Vector3.zero;
			force = Vector3.zero;
		}

		public void WakeUp () {
			asleep = false;
			still = 0;
		}

		public void AddForce (Vector3 f) { AddForce(f, ForceMode.Force); }

		public void AddForce (Vector3 f, ForceMode mode) {
			if (isKinematic) return;
			switch (mode) {
			case ForceMode.Force: force += f; break;
			case ForceMode.Impulse: vel += f * (1f / mass); break;
			}
			WakeUp();
		}

		// No spin is modelled, so the point does not matter.
		public void AddForceAtPosition (Vector3 f, Vector3 position, ForceMode mode) { AddForce(f, mode); }
	}

	public class Collider : Component {
		private bool actiu = true;
		private PhysicMaterial mat;

		public bool enabled { get { return actiu; } set { actiu = value; } }
		public bool isTrigger;

		public PhysicMaterial material {
			get { if (mat == null) mat = new PhysicMaterial("Default"); return mat; }
			set { mat = value; }
		}

		// The Rigidbody on this object or the nearest one up the parents.
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public bool Raycast (Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = new RaycastHit();
			if (!enabled) return false;
			return Cast(ray.origin, ray.direction.normalized, distance, 0f, out hitInfo);
		}

		// Sphere (c, r) against this collider: normal from here toward the sphere, depth > 0 when they overlap.
		internal virtual bool Contact (Vector3 c, float r, float skin, out Vector3 normal, out Vector3 point, out float depth) {
			normal = point = Vector3.zero;
			depth = 0f;
			return false;
		}

		// Ray (unit dir) against this collider grown by inflate; a ray starting inside misses.
		internal virtual bool Cast (Vector3 o, Vector3 dir, float maxDist, float inflate, out RaycastHit hit) {
			hit = new RaycastHit();
			return false;
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float WorldRadius {
			get {
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		internal override bool Contact (Vector3 c, float r, float skin, out Vector3 normal, out Vector3 point, out float depth) {
			Vector3 oc = WorldCenter;
			float orad = WorldRadius;
			Vector3 d = c - oc;
			float dist = d.magnitude;
			depth = r + orad - dist;
			normal = dist > 1e-6f ? d * (1f / dist) : Vector3.up;
			point = oc + normal * orad;
			return depth > -skin;
		}

		internal override bool Cast (Vector3 o, Vector3 dir, float maxDist, float inflate, out RaycastHit hit) {
			hit = new RaycastHit();
			Vector3 oc = WorldCenter;
			float rr = WorldRadius + inflate;
			Vector3 m = o - oc;
			float b = Vector3.Dot(m, dir);
			float cc = Vector3.Dot(m, m) - rr * rr;
			if (cc <= 0f || b > 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t > maxDist) return false;
			Vector3 n = (o + dir * t - oc) * (1f / rr);
			hit = new RaycastHit { collider = this, distance = t, normal = n, point = o + dir * t - n * inflate };
			return true;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// The box in the world: centre, unit axes and half sizes.
		private void World (out Vector3 c, Vector3[] ax, float[] h) {
			Transform t = transform;
			Vector3 s = t.lossyScale;
			c = t.TransformPoint(center);
			ax[0] = t.rotation * Vector3.right;
			ax[1] = t.rotation * Vector3.up;
			ax[2] = t.rotation * Vector3.forward;
			h[0] = Mathf.Abs(size.x * s.x) * 0.5f;
			h[1] = Mathf.Abs(size.y * s.y) * 0.5f;
			h[2] = Mathf.Abs(size.z * s.z) * 0.5f;
		}

		internal override bool Contact (Vector3 c, float r, float skin, out Vector3 normal, out Vector3 point, out float depth) {
			Vector3 bc;
			Vector3[] ax = new Vector3[3];
			float[] h = new float[3];
			World(out bc, ax, h);
			Vector3 d = c - bc;
			float[] l = new float[3];
			bool inside = true;
			for (int i = 0; i < 3; i++) {
				l[i] = Vector3.Dot(d, ax[i]);
				if (Mathf.Abs(l[i]) > h[i]) inside = false;
			}
			if (inside) {
				// Centre inside: out through the nearest face.
				int k = 0;
				for (int i = 1; i < 3; i++) if (h[i] - Mathf.Abs(l[i]) < h[k] - Mathf.Abs(l[k])) k = i;
				float gap = h[k] - Mathf.Abs(l[k]);
				normal = l[k] < 0f ? -ax[k] : ax[k];
				point = c + normal * gap;
				depth = r + gap;
				return true;
			}
			Vector3 q = bc;
			for (int i = 0; i < 3; i++) q += ax[i] * Mathf.Clamp(l[i], -h[i], h[i]);
			Vector3 v = c - q;
			float dist = v.magnitude;
			normal = v * (1f / dist);
			point = q;
			depth = r - dist;
			return depth > -skin;
		}

		internal override bool Cast (Vector3 o, Vector3 dir, float maxDist, float inflate, out RaycastHit hit) {
			hit = new RaycastHit();
			Vector3 bc;
			Vector3[] ax = new Vector3[3];
			float[] h = new float[3];
			World(out bc, ax, h);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int k = -1;
			float sign = 1f;
			bool inside = true;
			for (int i = 0; i < 3; i++) {
				float hh = h[i] + inflate;
				float lo = Vector3.Dot(o - bc, ax[i]);
				float ld = Vector3.Dot(dir, ax[i]);
				if (Mathf.Abs(lo) >= hh) inside = false;
				if (Mathf.Abs(ld) < 1e-9f) {
					if (Mathf.Abs(lo) > hh) return false;
					continue;
				}
				float t1 = (-hh - lo) / ld, t2 = (hh - lo) / ld;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tmin) { tmin = t1; k = i; sign = ld > 0f ? -1f : 1f; }
				if (t2 < tmax) tmax = t2;
			}
			if (inside || k < 0 || tmin > tmax || tmin < 0f || tmin > maxDist) return false;
			Vector3 n = ax[k] * sign;
			hit = new RaycastHit { collider = this, distance = tmin, normal = n, point = o + dir * tmin - n * inflate };
			return true;
		}
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static float bounceThreshold = 2f;
		public static float sleepVelocity = 0.15f;
		public static float sleepAngularVelocity = 0.14f;
		public static float maxAngularVelocity = 7f;
		public static float minPenetrationForPenalty = 0.01f;
		/// <summary>
		/// Unlike Unity, sleepAngularVelocity, maxAngularVelocity, minPenetrationForPenalty and
		/// solverIterationCount are kept and reset but never read.
		/// </summary>
		public static int solverIterationCount = 6;

		private const int defaultLayers = ~(1 << 2);	// all but "Ignore Raycast"
		private const float skin = 0.01f;				// a resting sphere stays touching within this
		private const float restitution = 0.5f;		// kept of the speed into a surface over bounceThreshold
		private const int stepsToSleep = 5;

		// A touching pair: a is the moving sphere, normal points from b toward a.
		private class Toc {
			public Collider a, b;
			public bool trigger;
			public Vector3 point, normal, impulse;
		}

		private static Dictionary<long, Toc> contacts = new Dictionary<long, Toc>();

		internal static void Reset () {
			contacts.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
			bounceThreshold = 2f;
			sleepVelocity = 0.15f;
			sleepAngularVelocity = 0.14f;
			maxAngularVelocity = 7f;
			minPenetrationForPenalty = 0.01f;
			solverIterationCount = 6;
		}

		private static long Key (Collider a, Collider b) {
			return ((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID();
		}

		// Can this collider be touched this step.
		private static bool Usable (Collider c) {
			if (c == null || c.gameObject == null || !c.enabled) return false;
			Rigidbody rb = c.attachedRigidbody;
			return rb == null || rb.detectCollisions;
		}

		private static bool InTree (Transform t, Transform root) {
			for (; t != null; t = t.parent) if (t == root) return true;
			return false;
		}

		// One fixed step: move the bodies, find the contacts, then send the messages.
		internal static void Simulate (float dt) {
			Rigidbody[] bodies = (Rigidbody[])Object.FindObjectsOfType(typeof(Rigidbody));
			Collider[] cols = (Collider[])Object.FindObjectsOfType(typeof(Collider));
			Dictionary<long, Toc> ara = new Dictionary<long, Toc>();
			HashSet<Collider> tested = new HashSet<Collider>();
			List<Collider> usable = new List<Collider>();
			foreach (Collider c in cols) if (Usable(c)) usable.Add(c);

			foreach (Rigidbody rb in bodies) {
				if (rb == null || rb.isKinematic) continue;

				if (!rb.asleep) {
					if (rb.useGravity) rb.vel += gravity * dt;
					rb.vel += rb.force * (dt / rb.mass);
					rb.vel *= Mathf.Max(0f, 1f - rb.drag * dt);
				}
				rb.force = Vector3.zero;

				// The body's own spheres.
				List<SphereCollider> spheres = new List<SphereCollider>();
				float rmin = float.PositiveInfinity;
				if (rb.detectCollisions) {
					foreach (Collider c in cols) {
						SphereCollider s = c as SphereCollider;
						if (s == null || !s.enabled || s.attachedRigidbody != rb) continue;
						spheres.Add(s);
						rmin = Mathf.Min(rmin, s.WorldRadius);
					}
				}

				List<Collider> others = new List<Collider>();
				if (spheres.Count > 0) {
					foreach (Collider o in usable) if (!InTree(o.transform, rb.transform)) others.Add(o);
				}

				// Short sub-steps so a fast sphere does not pass through thin walls.
				int n = 1;
				if (spheres.Count > 0 && !rb.asleep && rmin > 0f) {
					n = (int)Math.Ceiling(rb.vel.magnitude * dt / (0.5f * rmin));
					n = Math.Max(1, Math.Min(n, 64));
				}
				bool solid = false;
				for (int i = 0; i < n; i++) {
					if (!rb.asleep) rb.transform.position += rb.vel * (dt / n);
					foreach (SphereCollider s in spheres) {
						foreach (Collider o in others) {
							if (tested.Contains(o)) continue;
							Vector3 normal, point;
							float depth;
							if (!o.Contact(s.WorldCenter, s.WorldRadius, skin, out normal, out point, out depth)) continue;
							bool trigger = s.isTrigger || o.isTrigger;
							if (trigger && depth <= 0f) continue;
							long k = Key(s, o);
							Toc t;
							if (!ara.TryGetValue(k, out t)) {
								t = new Toc { a = s, b = o, trigger = trigger };
								ara[k] = t;
							}
							t.point = point;
							t.normal = normal;
							if (trigger) continue;
							solid = true;
							if (depth > 0f) rb.transform.position += normal * depth;
							float vn = Vector3.Dot(rb.vel, normal);
							if (vn < 0f) {
								float e = -vn > bounceThreshold ? restitution : 0f;
								Vector3 dv = normal * (-vn * (1f + e));
								rb.vel += dv;
								t.impulse += dv * rb.mass;
							}
						}
					}
				}
				foreach (SphereCollider s in spheres) tested.Add(s);

				// Slow and touching for a few steps: asleep. Asleep with nothing under it: awake.
				if (!rb.asleep) {
					if (solid && rb.vel.magnitude < sleepVelocity) {
						if (++rb.still >= stepsToSleep) rb.Sleep();
					} else {
						rb.still = 0;
					}
				} else if (spheres.Count > 0 && !solid) {
					rb.WakeUp();
				}
			}

			// Old pairs: gone (dropped), apart (Exit) or not looked at this step (kept).
			List<Toc> exits = new List<Toc>();
			Dictionary<long, Toc> seguent = new Dictionary<long, Toc>();
			foreach (KeyValuePair<long, Toc> kv in contacts) {
				Toc t = kv.Value;
				if (ara.ContainsKey(kv.Key)) continue;
				if (t.a == null || t.b == null || t.a.gameObject == null || t.b.gameObject == null) continue;
				if (tested.Contains(t.a) && Usable(t.b)) exits.Add(t);
				else seguent[kv.Key] = t;
			}
			List<Toc> enters = new List<Toc>();
			List<Toc> stays = new List<Toc>();
			foreach (KeyValuePair<long, Toc> kv in ara) {
				if (contacts.ContainsKey(kv.Key)) stays.Add(kv.Value);
				else enters.Add(kv.Value);
				seguent[kv.Key] = kv.Value;
			}
			contacts = seguent;

			foreach (Toc t in exits) Send(t, "Exit");
			foreach (Toc t in enters) Send(t, "Enter");
			foreach (Toc t in stays) Send(t, "Stay");
		}

		private static void Send (Toc t, string fase) {
			if (t.a == null || t.b == null) return;
			SendMessageOptions opt = SendMessageOptions.DontRequireReceiver;
			if (t.trigger) {
				t.a.gameObject.SendMessage("OnTrigger" + fase, t.b, opt);
				if (t.b != null) t.b.gameObject.SendMessage("OnTrigger" + fase, t.a, opt);
				return;
			}
			bool exit = fase == "Exit";
			Collision ca = new Collision { collider = t.b, impactForceSum = exit ? Vector3.zero : t.impulse,
				contacts = exit ? new ContactPoint[0] : new ContactPoint[] { new ContactPoint { point = t.point, normal = t.normal } } };
			Collision cb = new Collision { collider = t.a, impactForceSum = exit ? Vector3.zero : -t.impulse,
				contacts = exit ? new ContactPoint[0] : new ContactPoint[] { new ContactPoint { point = t.point, normal = -t.normal } } };
			t.a.gameObject.SendMessage("OnCollision" + fase, ca, opt);
			if (t.b != null) t.b.gameObject.SendMessage("OnCollision" + fase, cb, opt);
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance) {
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, defaultLayers);
		}

		// The nearest solid collider on the layers of layerMask.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			bool found = false;
			Vector3 dir = direction.normalized;
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider))) {
				// Trigger colliders are always skipped here, while Unity's raycasts hit triggers
				// by default.
				if (!c.enabled || c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (c.Cast(origin, dir, distance, 0f, out h) && (!found || h.distance < hitInfo.distance)) {
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}

		// Every solid collider the swept sphere meets (boxes as boxes grown by the radius).
		public static RaycastHit[] SphereCastAll (Vector3 origin, float radius, Vector3 direction, float distance) {
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (distance < 0f) return hits.ToArray();
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider))) {
				if (!c.enabled || c.isTrigger || (defaultLayers & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (c.Cast(origin, dir, distance, radius, out h)) hits.Add(h);
			}
			return hits.ToArray();
		}
	}
}
