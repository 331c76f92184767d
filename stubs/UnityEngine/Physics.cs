// Stand-in for the game engine (namespace UnityEngine): camera rays, colliders and ray casts.
using System;

namespace UnityEngine
{
	/// <summary>An orthographic camera of one world unit a pixel, centred on the screen, looking down +z.</summary>
	public class Camera : Component
	{
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 offset = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0);
			return new Ray(transform.position + offset, new Vector3(0, 0, 1));
		}
	}

	/// <summary>A box collider: size and centre in world units around the object's position.</summary>
	public class Collider : Component
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds bounds
		{
			get { return new Bounds(transform.position + center, size); }
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest active collider whose bounds the ray passes through.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (Collider collider in PlayerLoop.Live<Collider>())
			{
				if (!collider.gameObject.activeInHierarchy)
					continue;
				float distance = Enter(ray, collider.bounds);
				if (distance <= maxDistance && distance < hit.distance)
					hit = new RaycastHit { point = ray.origin + ray.direction * distance, distance = distance, collider = collider };
			}
			return hit.collider != null;
		}

		static float Enter(Ray ray, Bounds bounds)
		{
			float near = 0, far = float.PositiveInfinity;
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] min = { bounds.min.x, bounds.min.y, bounds.min.z };
			float[] max = { bounds.max.x, bounds.max.y, bounds.max.z };
			for (int axis = 0; axis < 3; axis++)
			{
				if (direction[axis] == 0)
				{
					if (origin[axis] < min[axis] || origin[axis] > max[axis])
						return float.PositiveInfinity;
					continue;
				}
				float t1 = (min[axis] - origin[axis]) / direction[axis];
				float t2 = (max[axis] - origin[axis]) / direction[axis];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : float.PositiveInfinity;
		}
	}
}
