// Stand-in for Unity's physics queries: colliders are boxes, spheres, capsules and character
// controllers; Raycast(All), OverlapSphere and CapsuleCast(All) test their world bounds with
// layer masks; a trigger gets OnTriggerEnter/Exit when a collider comes into or leaves it.
// No dynamics: a Rigidbody only holds its values. Layers are numbered by name on first use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static implicit operator int (LayerMask m) { return m.value; }
		public static implicit operator LayerMask (int v) { LayerMask m; m.value = v; return m; }
		public static int NameToLayer (string name)
		{
			int i = names.IndexOf(name);
			// A name that is not yet a layer is given the next index, up to 32 names, so with the
			// eight listed names the first new name gets 8; Unity gives -1 for any name not set up
			// as a layer.
			if (i < 0 && names.Count < 32) { names.Add(name); i = names.Count - 1; }
			return i;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public enum CollisionFlags { None = 0, CollidedBelow = 4 }
	public enum ForceMode { Force, Impulse }

	public class Collider : Component
	{
		public bool isTrigger;
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Vector3 center = Vector3.zero;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) if (t.rigidbody) return t.rigidbody;
				return null;
			}
		}
		protected virtual Vector3 LocalSize { get { return Vector3.zero; } }
		public Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				Vector3 e = LocalSize * 0.5f;
				for (int i = 0; i < 8; i++) {
					Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					b.Encapsulate(new Bounds(transform.TransformPoint(center + corner), Vector3.zero));
				}
				return b;
			}
		}
		/// <summary>
		/// The ray is tested against the collider's world axis-aligned bounds, not its shape, so a
		/// sphere or a rotated box is hit on its bounding box, while Unity tests the true shape.
		/// </summary>
		public bool Raycast (Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float d;
			if (!bounds.IntersectRay(ray, out d) || d > distance) return false;
			hit.distance = d;
			hit.point = ray.GetPoint(d);
			hit.collider = this;
			hit.normal = Physics.Normal(bounds, hit.point);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		protected override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		protected override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		protected override Vector3 LocalSize
		{
			get
			{
				Vector3 s = Vector3.one * radius * 2f;
				s[direction] = Mathf.Max(height, radius * 2f);
				return s;
			}
		}
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2f;
		public bool isGrounded;
		protected override Vector3 LocalSize { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }
		// Moves by the motion and stands on the top of the solid collider below, if it reaches it; another
		// controller that it stands in is beside it, not below it.
		public CollisionFlags Move (Vector3 motion)
		{
			// The whole motion is applied with no test for what lies in its way, so walls do not
			// stop it, while Unity's CharacterController stops and slides along colliders it runs
			// into.
			transform.position += motion;
			isGrounded = false;
			Bounds b = bounds;
			Vector3 from = new Vector3(b.center.x, b.center.y, b.center.z);
			foreach (RaycastHit hit in Physics.RaycastAll(from, Vector3.down, b.extents.y + 1e-3f, Physics.DefaultRaycastLayers)) {
				if (hit.collider == this || hit.collider.isTrigger || hit.collider.transform.IsChildOf(transform) || (hit.distance == 0 && hit.collider is CharacterController)) continue;
				transform.position += Vector3.up * (hit.point.y - b.min.y);
				isGrounded = true;
			}
			return isGrounded ? CollisionFlags.CollidedBelow : CollisionFlags.None;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true;
		public void AddForce (Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// The mode, isKinematic and the time step are ignored, so a force of (0, 10, 0) on mass 2
		/// adds (0, 5, 0) at once, as ForceMode.Impulse does in Unity. In Unity, Force mode acts
		/// over the fixed step, and a kinematic body does not react.
		/// </summary>
		public void AddForce (Vector3 force, ForceMode mode) { velocity += force / mass; }
		/// <summary>
		/// The position is ignored, so no torque is added, unlike Unity.
		/// </summary>
		public void AddForceAtPosition (Vector3 force, Vector3 position) { AddForce(force); }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}
	public class FixedJoint : Joint {}
	public class CharacterJoint : Joint {}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static Dictionary<Collider, HashSet<Collider>> inside = new Dictionary<Collider, HashSet<Collider>>();

		static List<Collider> Colliders (int mask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider))) {
				Collider c = (Collider)o;
				if (c.enabled && (mask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			}
			return list;
		}

		internal static Vector3 Normal (Bounds b, Vector3 p)
		{
			Vector3 d = p - b.center, best = Vector3.up;
			float most = -1f;
			for (int i = 0; i < 3; i++) {
				float f = b.extents[i] > 1e-6f ? Mathf.Abs(d[i]) / b.extents[i] : 1f;
				if (f > most) { most = f; best = Vector3.zero; best[i] = Mathf.Sign(d[i]); }
			}
			return best;
		}

		// A sweep of a sphere of that radius along the ray: the ray against the bounds grown by it.
		static List<RaycastHit> Cast (Vector3 origin, Vector3 direction, float radius, float distance, int mask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Ray ray = new Ray(origin, direction);
			foreach (Collider c in Colliders(mask)) {
				Bounds b = c.bounds;
				b.extents += Vector3.one * radius;
				float d;
				if (!b.IntersectRay(ray, out d) || d > distance) continue;
				RaycastHit hit = new RaycastHit();
				hit.distance = d;
				hit.point = ray.GetPoint(d);
				hit.normal = Normal(b, hit.point);
				hit.collider = c;
				hits.Add(hit);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			List<RaycastHit> hits = Cast(origin, direction, 0f, distance, layerMask);
			hit = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}
		public static bool Raycast (Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}
		public static bool Raycast (Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
		}
		public static RaycastHit[] RaycastAll (Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return Cast(origin, direction, 0f, distance, layerMask).ToArray();
		}
		public static bool CapsuleCast (Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			// The capsule is taken as a sphere of that radius at the midpoint of its two end
			// points, so its length plays no part, while Unity sweeps the whole capsule.
			List<RaycastHit> hits = Cast((point1 + point2) * 0.5f, direction, radius, distance, layerMask);
			hit = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}
		public static RaycastHit[] CapsuleCastAll (Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance, int layerMask)
		{
			return Cast((point1 + point2) * 0.5f, direction, radius, distance, layerMask).ToArray();
		}
		public static Collider[] OverlapSphere (Vector3 position, float radius) { return OverlapSphere(position, radius, DefaultRaycastLayers); }
		public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).FindAll(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}

		// Each frame: a trigger and a collider that moves (with a Rigidbody or a CharacterController)
		// get OnTriggerEnter when their bounds start to meet and OnTriggerExit when they part.
		internal static void UpdateTriggers ()
		{
			List<Collider> all = Colliders(~0);
			foreach (Collider trigger in all) {
				if (!trigger.isTrigger) continue;
				HashSet<Collider> before;
				if (!inside.TryGetValue(trigger, out before)) inside[trigger] = before = new HashSet<Collider>();
				HashSet<Collider> now = new HashSet<Collider>();
				foreach (Collider other in all) {
					if (other == trigger || other.gameObject == trigger.gameObject || !(Moves(other) || Moves(trigger))) continue;
					if (trigger.bounds.Intersects(other.bounds)) now.Add(other);
				}
				foreach (Collider other in now) if (!before.Contains(other)) Touch(trigger, other, "OnTriggerEnter");
				foreach (Collider other in before) if (!now.Contains(other) && other) Touch(trigger, other, "OnTriggerExit");
				inside[trigger] = now;
			}
			foreach (Collider c in new List<Collider>(inside.Keys)) if (!c || !all.Contains(c)) inside.Remove(c);
		}
		internal static void Reset () { inside.Clear(); }
		static bool Moves (Collider c) { return c is CharacterController || c.GetComponent(typeof(Rigidbody)) != null; }
		static void Touch (Collider trigger, Collider other, string message)
		{
			if (trigger) trigger.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			if (other && trigger) other.gameObject.SendMessage(message, trigger, SendMessageOptions.DontRequireReceiver);
		}
	}
}
