// Stands in for the Unity engine: colliders and ray casts (2D point queries on box colliders; 3D casts hit nothing).
namespace UnityEngine
{
	public class Collider : Behaviour { }

	public sealed class BoxCollider : Collider { }

	public class Collider2D : Behaviour { }

	public sealed class BoxCollider2D : Collider2D
	{
		// A unit box around the object, scaled with it.
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), 0f));
			}
		}
	}

	public struct Ray
	{
		/// <summary>
		/// Origin and direction are discarded here, unlike Unity's Ray, which keeps both.
		/// </summary>
		public Ray(Vector3 origin, Vector3 direction) { }
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, -1); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			// Reports no hit for any ray, distance or mask, unlike Unity, which tests the scene's
			// colliders.
			return false;
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity); }

		/// <summary>
		/// Ignores direction and distance and only tests whether the origin lies inside an enabled
		/// box, unlike Unity, which casts along the direction.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			foreach (GameObject go in EngineHost.objects)
			{
				if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					var box = c as BoxCollider2D;
					if (box == null || box.destroyed || !box.enabled) continue;
					Bounds b = box.bounds;
					Vector3 lo = b.min, hi = b.max;
					if (origin.x >= lo.x && origin.x <= hi.x && origin.y >= lo.y && origin.y <= hi.y)
						return new RaycastHit2D { collider = box };
				}
			}
			return new RaycastHit2D();
		}
	}
}
