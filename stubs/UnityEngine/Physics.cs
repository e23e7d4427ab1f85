// Stand-in for Unity's engine (UnityEngine): colliders and raycasts against them (no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int triangleIndex { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in Cast(ray, distance, layerMask))
			{
				if (!found || hit.distance < hitInfo.distance)
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(ray, distance, layerMask);
			// This stub sorts the hits nearest first, while Unity's RaycastAll returns its hits in
			// no set order, so code tested here can come to rely on an order that Unity does not
			// give.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		private static List<RaycastHit> Cast(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				RaycastHit hit;
				if (c.Raycast(ray, out hit, distance))
				{
					hits.Add(hit);
				}
			}
			return hits;
		}
	}

	public class Collider : Component
	{
		[SerializeField] internal bool m_enabled = true;
		[SerializeField] internal bool m_isTrigger;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }

		// Like Unity, a ray starting inside a collider does not hit it.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float t;
			Vector3 normal;
			int triangle = -1;
			if (!Intersect(ray, out t, out normal, ref triangle) || t < 0f || t > distance)
			{
				return false;
			}
			hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = normal, distance = t, triangleIndex = triangle, collider = this };
			return true;
		}

		internal virtual bool Intersect(Ray ray, out float t, out Vector3 normal, ref int triangle)
		{
			t = 0f;
			normal = Vector3.zero;
			return false;
		}

		internal Mesh FilterMesh()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			return f != null && f.sharedMesh != null && f.sharedMesh.vertexCount > 0 ? f.sharedMesh : null;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] internal Vector3 m_center;
		[SerializeField] internal Vector3 m_size = Vector3.one;
		[SerializeField] internal bool m_sized;

		// Unless set, the box fits the object's mesh when first used, as Unity does when the collider is added.
		private void Fit()
		{
			if (m_sized)
			{
				return;
			}
			m_sized = true;
			Mesh m = FilterMesh();
			if (m != null)
			{
				m_center = m.bounds.center;
				m_size = m.bounds.size;
			}
		}

		public Vector3 center
		{
			get { Fit(); return m_center; }
			set { Fit(); m_center = value; }
		}

		public Vector3 size
		{
			get { Fit(); return m_size; }
			set { Fit(); m_size = value; }
		}

		internal override bool Intersect(Ray ray, out float t, out Vector3 normal, ref int triangle)
		{
			Fit();
			t = 0f;
			normal = Vector3.zero;
			Matrix4x4 toLocal = transform.localToWorldMatrix.inverse;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin) - m_center;
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float half = MathF.Abs(m_size[i]) * 0.5f;
				if (MathF.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < -half || o[i] > half)
					{
						return false;
					}
					continue;
				}
				float t1 = (-half - o[i]) / d[i];
				float t2 = (half - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
					s = 1f;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					axis = i;
					sign = s;
				}
				tMax = MathF.Min(tMax, t2);
				if (tMin > tMax)
				{
					return false;
				}
			}
			if (axis < 0 || tMin < 0f)
			{
				return false;
			}
			t = tMin;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			normal = toLocal.transpose.MultiplyVector(n).normalized;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] internal Vector3 m_center;
		[SerializeField] internal float m_radius = 0.5f;
		[SerializeField] internal bool m_sized;

		private void Fit()
		{
			if (m_sized)
			{
				return;
			}
			m_sized = true;
			Mesh m = FilterMesh();
			if (m != null)
			{
				Vector3 e = m.bounds.extents;
				m_center = m.bounds.center;
				m_radius = MathF.Max(e.x, MathF.Max(e.y, e.z));
			}
		}

		public Vector3 center
		{
			get { Fit(); return m_center; }
			set { Fit(); m_center = value; }
		}

		public float radius
		{
			get { Fit(); return m_radius; }
			set { Fit(); m_radius = value; }
		}

		internal override bool Intersect(Ray ray, out float t, out Vector3 normal, ref int triangle)
		{
			Fit();
			t = 0f;
			normal = Vector3.zero;
			Vector3 s = transform.lossyScale;
			float r = m_radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
			Vector3 c = transform.TransformPoint(m_center);
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float q = oc.sqrMagnitude - r * r;
			if (q < 0f)
			{
				return false;
			}
			float disc = b * b - q;
			if (disc < 0f)
			{
				return false;
			}
			t = -b - MathF.Sqrt(disc);
			if (t < 0f)
			{
				return false;
			}
			normal = (ray.GetPoint(t) - c).normalized;
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		[SerializeField] internal Mesh m_sharedMesh;
		[SerializeField] internal bool m_meshSet;

		// Unless set, the collider uses the object's MeshFilter mesh, as Unity does when the collider is added.
		public Mesh sharedMesh
		{
			get
			{
				if (!m_meshSet)
				{
					m_meshSet = true;
					m_sharedMesh = FilterMesh();
				}
				return m_sharedMesh;
			}
			set
			{
				m_meshSet = true;
				m_sharedMesh = value;
			}
		}

		// One-sided triangles (Unity's front face is clockwise seen from the ray's origin).
		internal override bool Intersect(Ray ray, out float t, out Vector3 normal, ref int triangle)
		{
			t = float.PositiveInfinity;
			normal = Vector3.zero;
			Mesh mesh = sharedMesh;
			if (mesh == null)
			{
				return false;
			}
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3[] v = mesh.VerticesNoCopy;
			int[] tri = mesh.TrianglesNoCopy;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = m.MultiplyPoint3x4(v[tri[i]]);
				Vector3 b = m.MultiplyPoint3x4(v[tri[i + 1]]);
				Vector3 c = m.MultiplyPoint3x4(v[tri[i + 2]]);
				Vector3 e1 = b - a;
				Vector3 e2 = c - a;
				Vector3 n = Vector3.Cross(e1, e2);
				if (Vector3.Dot(n, ray.direction) >= 0f)
				{
					continue;
				}
				Vector3 p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				if (MathF.Abs(det) < 1e-12f)
				{
					continue;
				}
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(ray.direction, q) / det;
				float d = Vector3.Dot(e2, q) / det;
				if (u < 0f || w < 0f || u + w > 1f || d < 0f || d >= t)
				{
					continue;
				}
				t = d;
				normal = n.normalized;
				triangle = i / 3;
			}
			return triangle >= 0;
		}
	}
}
