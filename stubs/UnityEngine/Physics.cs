// Stands in for the Unity engine: colliders and ray casts (2D point queries on box colliders; 3D casts hit nothing).
namespace UnityEngine
{
	public class Collider : Behaviour
	{
		public bool isTrigger;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Collider2D : Behaviour
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale, p = transform.position;
				return new Bounds(new Vector3(p.x + offset.x * scale.x, p.y + offset.y * scale.y, p.z), new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), 0f));
			}
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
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
			return false;
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity); }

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
						return new RaycastHit2D { point = origin, collider = box };
				}
			}
			return new RaycastHit2D();
		}
	}
}
