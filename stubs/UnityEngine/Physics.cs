// Stand-in for the Unity engine (UnityEngine): colliders as spheres / axis-aligned boxes, Physics queries, trigger messages, Camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore }

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
	}

	public class Collider : Component
	{
		[field: SerializeField] public bool enabled { get; set; } = true;
		[field: SerializeField] public bool isTrigger { get; set; }
		[field: SerializeField] public Vector3 center { get; set; }
		internal virtual float Radius => 0.5f;
		internal virtual Vector3 Half => Vector3.zero;
		internal Vector3 C => transform.TransformPoint(center);
		internal float R
		{
			get
			{
				var s = transform.lossyScale;
				return Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
		internal Vector3 H
		{
			get
			{
				var s = transform.lossyScale;
				return new Vector3(Math.Abs(Half.x * s.x), Math.Abs(Half.y * s.y), Math.Abs(Half.z * s.z));
			}
		}
		internal float Distance(Vector3 p)
		{
			Vector3 c = C, h = H;
			var q = new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
			return (p - q).magnitude - R;
		}
		internal bool Cast(Ray ray, float inflate, out float t, out Vector3 normal)
		{
			Vector3 c = C, h = H, o = ray.origin, d = ray.direction;
			float r = R + inflate;
			t = 0;
			normal = Vector3.zero;
			if (h == Vector3.zero)
			{
				var m = o - c;
				float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r, disc = b * b - cc;
				if (cc <= 0 || b > 0 || disc < 0)
					return false;
				t = -b - (float)Math.Sqrt(disc);
				normal = (ray.GetPoint(t) - c).normalized;
				return true;
			}
			h += new Vector3(r, r, r);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x - c.x : i == 1 ? o.y - c.y : o.z - c.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
				if (Math.Abs(di) < 1e-8f)
				{
					if (Math.Abs(oi) > hi)
						return false;
					continue;
				}
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2)
					(t1, t2) = (t2, t1);
				if (t1 > near)
				{
					near = t1;
					axis = i;
				}
				far = Math.Min(far, t2);
			}
			if (near > far || near <= 0)
				return false;
			t = near;
			var sign = -Math.Sign(axis == 0 ? d.x : axis == 1 ? d.y : d.z);
			normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
			return true;
		}
	}

	public class SphereCollider : Collider { }

	public class BoxCollider : Collider
	{
		[field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
		internal override float Radius => 0;
		internal override Vector3 Half => size / 2;
	}

	// A sphere as high as the capsule (radius 0.5).
	public class CapsuleCollider : Collider
	{
		[field: SerializeField] public float height { get; set; } = 2;
		internal override float Radius => Math.Max(0.5f, height / 2);
	}

	public class CharacterController : CapsuleCollider
	{
		/// <summary>
		/// The transform moves by the whole motion with no collision test and nothing is returned,
		/// while Unity's CharacterController.Move stops at colliders and returns CollisionFlags.
		/// </summary>
		public void Move(Vector3 motion) => transform.position += motion;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4, AllLayers = -1;
		internal static readonly HashSet<(Collider, Collider)> _pairs = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> All(int mask, QueryTriggerInteraction q) => Player._objects
			.Where(g => !g.IsAsset && g.activeInHierarchy && (mask & 1 << g.layer) != 0)
			.SelectMany(g => g._components.OfType<Collider>())
			.Where(c => c.enabled && !(c.isTrigger && q == QueryTriggerInteraction.Ignore));

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Cast(new Ray(origin, direction), 0, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Cast(ray, 0, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
			=> Cast(ray, radius, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

		static bool Cast(Ray ray, float radius, out RaycastHit hit, float max, int mask, QueryTriggerInteraction q)
		{
			hit = default;
			var nearest = float.PositiveInfinity;
			foreach (var c in All(mask, q))
				if (c.Cast(ray, radius, out var t, out var n) && t <= max && t < nearest)
				{
					nearest = t;
					hit = new RaycastHit { collider = c, point = ray.GetPoint(t) - n * radius };
				}
			return hit.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
			=> All(layerMask, QueryTriggerInteraction.UseGlobal).Where(c => c.Distance(position) <= radius).ToArray();
		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
			=> All(layerMask, QueryTriggerInteraction.UseGlobal).Any(c => c.Distance(position) <= radius);

		/// <summary>
		/// Pairs touch and get OnTriggerEnter and OnTriggerExit with no Rigidbody on either object,
		/// while Unity sends trigger messages only when one of the two has a Rigidbody.
		/// </summary>
		internal static void Triggers()
		{
			var all = All(AllLayers, QueryTriggerInteraction.UseGlobal).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var a in all.Where(c => c.isTrigger))
				foreach (var b in all)
					if (a.gameObject != b.gameObject && !(b.isTrigger && b._id < a._id) && Touch(a, b))
						now.Add((a, b));
			foreach (var p in _pairs.Where(p => !now.Contains(p)).ToArray())
			{
				_pairs.Remove(p);
				if (p.Item1 && p.Item2)
					Tell(p, "OnTriggerExit");
			}
			foreach (var p in now.Where(_pairs.Add).ToArray())
				Tell(p, "OnTriggerEnter");
		}

		static bool Touch(Collider a, Collider b)
		{
			Vector3 d = a.C - b.C, h = a.H + b.H;
			return new Vector3(Math.Max(0, Math.Abs(d.x) - h.x), Math.Max(0, Math.Abs(d.y) - h.y), Math.Max(0, Math.Abs(d.z) - h.z)).magnitude <= a.R + b.R;
		}

		static void Tell((Collider, Collider) p, string message)
		{
			foreach (var (self, other) in new[] { (p.Item1, p.Item2), (p.Item2, p.Item1) })
				foreach (var mb in self.gameObject._components.OfType<MonoBehaviour>().ToArray())
					if (mb._awoken && !mb._destroyed)
						Player.Send(mb, message, other);
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The vertical field of view is fixed at 60 degrees here, Unity's default, while a Unity
		/// camera uses its own fieldOfView setting.
		/// </summary>
		const float FieldOfView = 60;
		public int pixelHeight => Screen.height;
		public static Camera main => Player._objects.Where(g => !g.IsAsset && g.activeInHierarchy && g.tag == "MainCamera")
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		float Tan => (float)Math.Tan(FieldOfView * Mathf.Deg2Rad / 2);
		public Ray ScreenPointToRay(Vector3 pos)
		{
			var d = new Vector3((2 * pos.x / Screen.width - 1) * Tan * Screen.width / Screen.height, (2 * pos.y / Screen.height - 1) * Tan, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			var z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
			return new Vector3((l.x / (z * Tan * Screen.width / Screen.height) + 1) / 2 * Screen.width, (l.y / (z * Tan) + 1) / 2 * Screen.height, l.z);
		}
	}
}
