// Plain stand-in for the Unity engine's physics: Rigidbody integrated at the fixed step, colliders
// with bounds set by the host, trigger enter/exit and Raycast against bounds. Written for this
// project; solid-body collisions are not simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public enum RigidbodyInterpolation { Interpolate = 1 }

	public class Rigidbody : Component {
		public float mass = 1, drag, angularDrag = 0.05f;
		internal bool useGravity = true, isKinematic;
		public Vector3 velocity, angularVelocity;
		public RigidbodyInterpolation interpolation;
		internal Vector3 force, torque;
		internal bool comSet;
		Vector3 com;
		public Vector3 centerOfMass { get { return com; } set { com = value; comSet = true; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		Vector3 WorldCenter { get { return transform.position + transform.rotation * com; } }

		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }
		public void AddForceAtPosition(Vector3 f, Vector3 p) {
			force += f;
			torque += Vector3.Cross(p - WorldCenter, f);
		}

		internal void Integrate(float dt) {
			if (isKinematic) { force = torque = Vector3.zero; return; }
			Vector3 acc = force / mass;
			if (useGravity) acc += Physics.gravity;
			velocity = (velocity + acc * dt) * Mathf.Clamp01(1 - drag * dt);
			// Inertia of a box the size of the collider, in the body's own axes.
			Collider c = GetComponent<Collider>();
			Vector3 s = c != null ? Vector3.Scale(c.size, transform.localScale) : Vector3.one;
			Vector3 inertia = mass / 12f * new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y);
			Vector3 lt = Quaternion.Inverse(transform.rotation) * torque;
			Vector3 la = new Vector3(lt.x / Mathf.Max(inertia.x, 1e-4f), lt.y / Mathf.Max(inertia.y, 1e-4f), lt.z / Mathf.Max(inertia.z, 1e-4f));
			angularVelocity = (angularVelocity + transform.rotation * la * dt) * Mathf.Clamp01(1 - angularDrag * dt);
			if (angularVelocity.magnitude > 7) angularVelocity = angularVelocity.normalized * 7;
			Vector3 center = WorldCenter;
			float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			Quaternion turn = angle > 0 ? Quaternion.AngleAxis(angle, angularVelocity.normalized) : Quaternion.identity;
			transform.rotation = turn * transform.rotation;
			transform.position = center + velocity * dt - transform.rotation * com;
			force = torque = Vector3.zero;
		}
	}

	public class Collider : Component {
		internal bool isTrigger;
		internal bool enabled = true;
		internal Vector3 center, size = Vector3.one;
		public Bounds bounds {
			get {
				// This box stays on the world axes, sized by the product of the local scales and
				// not turned by the object's rotation, while Unity's bounds enclose the rotated
				// collider.
				Vector3 s = transform.localScale;
				for (Transform p = transform.parent; p != null; p = p.parent) s = Vector3.Scale(s, p.localScale);
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
			}
		}
	}
	internal class BoxCollider : Collider { }
	public class MeshCollider : Collider {
		public Mesh sharedMesh;
	}

	public struct ContactPoint {
		public Vector3 normal;
	}
	public class Collision {
		public GameObject gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		internal Collision() { }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static IEnumerable<Collider> Colliders() {
			foreach (GameObject g in Engine.Objects) foreach (Component c in g.components) if (c is Collider col && col.enabled && !col.destroyed) yield return col;
		}

		internal static void Step(float dt) {
			List<Collider> all = Colliders().ToList();
			List<Collider> triggers = all.Where(c => c.isTrigger).ToList();
			foreach (GameObject g in Engine.Objects.ToList()) {
				Rigidbody rb = g.GetComponent<Rigidbody>();
				if (rb == null) continue;
				rb.Integrate(dt);
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider body in all) {
				// Only a collider whose GameObject has a Rigidbody is tested, and only against
				// triggers. So a trigger that carries the Rigidbody and meets a collider without
				// one raises nothing here, though it would in Unity.
				if (body.go.GetComponent<Rigidbody>() == null) continue;
				Bounds b = body.bounds;
				foreach (Collider t in triggers) if (t != body && t.go != body.go && b.Intersects(t.bounds)) now.Add((body, t));
			}
			foreach ((Collider body, Collider t) in now) if (!touching.Contains((body, t))) Pair(body, t, "OnTriggerEnter");
			foreach ((Collider body, Collider t) in touching.ToList()) if (!now.Contains((body, t)) && body && t) Pair(body, t, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Pair(Collider body, Collider t, string message) {
			foreach (Component c in t.go.components.ToArray()) if (c is MonoBehaviour m && m.enabled) Engine.Send(m, message, body);
			foreach (Component c in body.go.components.ToArray()) if (c is MonoBehaviour m && m.enabled) Engine.Send(m, message, t);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) {
			Vector3 d = direction.normalized;
			foreach (Collider c in Colliders()) {
				// This stub skips triggers, while Unity's default queries also hit trigger
				// colliders.
				if (c.isTrigger) continue;
				Bounds b = c.bounds;
				if (b.Contains(origin)) continue;
				float tmin = 0, tmax = distance;
				bool hit = true;
				for (int i = 0; i < 3 && hit; i++) {
					if (Mathf.Abs(d[i]) < 1e-6f) { if (origin[i] < b.min[i] || origin[i] > b.max[i]) hit = false; continue; }
					float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
					tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
					tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
					if (tmin > tmax) hit = false;
				}
				if (hit) return true;
			}
			return false;
		}
	}
}
