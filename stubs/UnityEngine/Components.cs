// Stand-in for the Unity engine: camera, input, 2D physics raycasts, canvas and animator components.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
	}

	public class Collider2D : Behaviour
	{
		internal virtual bool Contains(Vector2 point)
		{
			return false;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override bool Contains(Vector2 point)
		{
			Vector3 center = transform.position, scale = transform.lossyScale;
			return System.Math.Abs(point.x - center.x) <= System.Math.Abs(size.x * scale.x) / 2 && System.Math.Abs(point.y - center.y) <= System.Math.Abs(size.y * scale.y) / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		/// <summary>
		/// The direction is ignored and only enabled colliders that contain the origin point are
		/// hit, unlike Unity, which casts a ray along the direction.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			return new RaycastHit2D { collider = Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.enabled && c.Contains(origin)) };
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public class CanvasGroup : Component
	{
		public bool blocksRaycasts { get; set; } = true;
	}

	public class Animator : Behaviour
	{
		public void SetTrigger(string name)
		{
		}
	}
}
