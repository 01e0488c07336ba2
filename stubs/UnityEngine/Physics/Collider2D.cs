// Stand-in for UnityEngine's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D): flat boxes in the x-y plane that Physics2D raycasts.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		internal virtual Vector2 LocalSize => new Vector2(1, 1);

		public Bounds bounds
		{
			get
			{
				Vector3[] corners = new Vector3[4];
				for (int i = 0; i < 4; i++)
					corners[i] = transform.TransformPoint(new Vector3(offset.x + ((i & 1) == 0 ? -0.5f : 0.5f) * LocalSize.x, offset.y + ((i & 2) == 0 ? -0.5f : 0.5f) * LocalSize.y, 0));
				Bounds box = Physics.Around(corners);
				return new Bounds(new Vector3(box.center.x, box.center.y, transform.position.z), new Vector3(box.size.x, box.size.y, 0));
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		internal override Vector2 LocalSize => size;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// Unequal x and y scale stretches this circle; Unity scales a circle's radius by the
		/// larger one.
		/// </summary>
		internal override Vector2 LocalSize => new Vector2(2 * radius, 2 * radius);
	}
}
