// Stand-in for Unity's physics (Collider, BoxCollider, Ray, RaycastHit, Physics): nothing is ever hit.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		Vector3 dir;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
		public Vector3 GetPoint(float distance) { return origin + dir * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		/// <summary>
		/// Always reports no hit in this stub, with a default hit record, unlike Unity, which tests
		/// the ray against this collider.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
	public class SphereCollider : Collider { public float radius = 0.5f; }
	public class Rigidbody : Component { public bool isKinematic, useGravity = true; public Vector3 velocity; }

	public class Collision
	{
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector3 relativeVelocity { get; internal set; }
	}

	/// <summary>
	/// Every Raycast overload here returns false and a default hit, and RaycastAll returns an empty
	/// array, whatever the ray; Unity tests the ray against the scene's colliders.
	/// </summary>
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return new RaycastHit[0]; }
	}
}
