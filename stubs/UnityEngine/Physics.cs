// Stand-in for UnityEngine: gravity and scene queries (rays, spheres) against the enabled colliders' world boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static void ResetStandIn() { gravity = new Vector3(0f, -9.81f, 0f); }

		// The colliders a query may see: enabled, on active objects, in layerMask; triggers too, as in Unity 4.
		static List<Collider> Candidates(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				list.Add(c);
			}
			return list;
		}

		// A ray that starts inside a collider does not hit it, as in Unity.
		internal static bool HitCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			// Every collider is tested as its world axis-aligned box here, so spheres, capsules
			// and meshes are hit on that box and the normal is one of the box's faces, unlike
			// Unity, which tests the collider's real shape.
			Bounds b = c.bounds;
			float dist;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out dist) || dist > maxDistance)
				return false;
			Vector3 point = ray.GetPoint(dist);
			Vector3 rel = point - b.center;
			int axis = 0;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float f = b.extents[i] > 0f ? Math.Abs(rel[i]) / b.extents[i] : float.MaxValue;
				if (f > best) { best = f; axis = i; }
			}
			Vector3 normal = Vector3.zero;
			normal[axis] = rel[axis] >= 0f ? 1f : -1f;
			hit.point = point;
			hit.normal = normal;
			hit.distance = dist;
			hit.collider = c;
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Candidates(layerMask))
			{
				RaycastHit hit;
				if (HitCollider(c, ray, distance, out hit)) hits.Add(hit);
			}
			// Hits come back nearest first here, while Unity's RaycastAll returns them in no set
			// order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(new Ray(origin, direction), distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = ray.direction.sqrMagnitude < 1e-12f ? new RaycastHit[0] : RaycastAll(ray, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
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
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Candidates(layerMask))
				if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
			return found.ToArray();
		}
	}
}
