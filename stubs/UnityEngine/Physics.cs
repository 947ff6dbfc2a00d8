// Stand-in for UnityEngine's Physics (engine not available here): rays against the boxes of enabled BoxColliders.
using System;

namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float best = maxDistance;
			// Only enabled BoxColliders count, as axis-aligned boxes; Unity tests all colliders
			// with their rotation.
			foreach (Object o in Engine.SceneObjects(typeof(BoxCollider)))
			{
				var box = (BoxCollider)o;
				if (!box.enabled) continue;
				Vector3 size = Vector3.Scale(box.size, box.transform.lossyScale);
				Vector3 centre = box.transform.position + Vector3.Scale(box.center, box.transform.lossyScale);
				if (Hit(ray, centre, size, out float d) && d <= best) { best = d; hitInfo = new RaycastHit { collider = box, distance = d }; }
			}
			return hitInfo.collider != null;
		}

		// Slab test of a ray against an axis-aligned box.
		static bool Hit(Ray ray, Vector3 centre, Vector3 size, out float distance)
		{
			float near = 0f, far = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, dir = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] c = { centre.x, centre.y, centre.z }, h = { Math.Abs(size.x) / 2f, Math.Abs(size.y) / 2f, Math.Abs(size.z) / 2f };
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float lo = c[i] - h[i], hi = c[i] + h[i];
				if (Math.Abs(dir[i]) < 1e-9f) { if (o[i] < lo || o[i] > hi) return false; continue; }
				float t1 = (lo - o[i]) / dir[i], t2 = (hi - o[i]) / dir[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			// An origin inside a box hits at 0 here; Unity skips colliders that contain the
			// origin.
			distance = near;
			return true;
		}
	}
}
