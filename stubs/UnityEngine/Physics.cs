// Stand-in for the Unity engine: plain physics. No gravity and no collision response: bodies move by
// their velocity, and touching colliders only send their messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public abstract class Collider : Component {
		public bool isTrigger;
		internal abstract float distance(Vector3 point);
		internal abstract bool raycast(Ray ray, out float t);
	}

	public class SphereCollider : Collider {
		/// <summary>
		/// The radius is used as it is; Unity scales a sphere collider's radius by the largest axis
		/// of the transform's scale, which this stub ignores.
		/// </summary>
		public float radius = 0.5f;
		internal override float distance(Vector3 point) => Math.Max(0, Vector3.Distance(point, transform.position) - radius);
		internal override bool raycast(Ray ray, out float t) {
			Vector3 oc = ray.origin - transform.position;
			float b = Vector3.Dot(oc, ray.direction), disc = b * b - Vector3.Dot(oc, oc) + radius * radius;
			t = -b - (float)Math.Sqrt(disc);
			if (t < 0) {
				t = -b + (float)Math.Sqrt(disc);
			}
			return disc >= 0 && t >= 0;
		}
	}

	/// <summary>
	/// Axis-aligned and centred on the transform.
	/// </summary>
	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
		internal Vector3 min => transform.position - size / 2;
		internal Vector3 max => transform.position + size / 2;
		internal override float distance(Vector3 p) => Vector3.Distance(p, new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z)));
		internal override bool raycast(Ray ray, out float t) {
			float near = 0, far = float.MaxValue;
			for (int a = 0; a < 3; a++) {
				float t1 = (min[a] - ray.origin[a]) / ray.direction[a], t2 = (max[a] - ray.origin[a]) / ray.direction[a];
				if (ray.direction[a] == 0) {
					t1 = ray.origin[a] < min[a] || ray.origin[a] > max[a] ? float.PositiveInfinity : float.NegativeInfinity;
					t2 = -t1;
				}
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			t = near;
			return near <= far;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float drag, mass = 1;
		/// <summary>
		/// Velocity changes at once, by the amount ForceMode.Force gives over one fixed step; Unity
		/// instead applies the force during the next physics step.
		/// </summary>
		public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime / mass;
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public Collider collider;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public static class Physics {
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
			colliders().Where(c => inMask(c, layerMask) && c.distance(position) <= radius).ToArray();

		/// <summary>
		/// The nearest hit within maxDistance on the mask's layers.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			// A ray that starts inside a collider hits it here, a box at distance zero and a
			// sphere where the ray leaves it; Unity skips colliders that contain the ray's origin.
			foreach (Collider c in colliders()) {
				if (inMask(c, layerMask) && c.raycast(ray, out float t) && t <= maxDistance) {
					maxDistance = t;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, collider = c };
				}
			}
			return hitInfo.collider != null;
		}
		static bool inMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;
		static List<Collider> colliders() => Engine.components().OfType<Collider>().Where(c => c.live).ToList();

		/// <summary>
		/// Moves the bodies, then sends the enter message to both sides of each pair that starts
		/// touching, where one of the two has a Rigidbody.
		/// </summary>
		internal static void step() {
			foreach (Rigidbody rb in Engine.components().OfType<Rigidbody>().Where(r => r.live)) {
				rb.velocity *= 1 - rb.drag * Time.fixedDeltaTime;
				rb.transform.position += rb.velocity * Time.fixedDeltaTime;
			}
			var touching = new HashSet<(Collider, Collider)>();
			List<Collider> all = colliders();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					if (a.gameObject != b.gameObject && (a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null) && touch(a, b)) {
						touching.Add((a, b));
						if (!contacts.Contains((a, b))) {
							enter(a, b);
						}
					}
				}
			}
			contacts = touching;
		}
		static bool touch(Collider a, Collider b) {
			if (a is SphereCollider s) {
				return b.distance(s.transform.position) <= s.radius;
			}
			if (b is SphereCollider) {
				return touch(b, a);
			}
			BoxCollider p = (BoxCollider)a, q = (BoxCollider)b;
			return Enumerable.Range(0, 3).All(k => p.min[k] <= q.max[k] && q.min[k] <= p.max[k]);
		}
		static void enter(Collider a, Collider b) {
			if (a.isTrigger || b.isTrigger) {
				a.gameObject.message("OnTriggerEnter", b);
				b.gameObject.message("OnTriggerEnter", a);
			}
			else {
				a.gameObject.message("OnCollisionEnter", new Collision { gameObject = b.gameObject });
				b.gameObject.message("OnCollisionEnter", new Collision { gameObject = a.gameObject });
			}
		}
	}
}
