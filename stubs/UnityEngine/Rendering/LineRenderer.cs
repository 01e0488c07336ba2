// Stand-in for UnityEngine's LineRenderer: holds its widths and points.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		Vector3[] _points = new Vector3[0];

		/// <summary>
		/// Read-only here, unlike Unity, where startWidth and endWidth can be set directly.
		/// </summary>
		public float startWidth { get; private set; } = 1f;
		public float endWidth { get; private set; } = 1f;
		public int positionCount => _points.Length;
		public Vector3 GetPosition(int index) => _points[index];

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetVertexCount(int count)
		{
			Vector3[] resized = new Vector3[count];
			System.Array.Copy(_points, resized, System.Math.Min(count, _points.Length));
			_points = resized;
		}

		public void SetPositions(Vector3[] positions)
		{
			_points = (Vector3[])_points.Clone();
			System.Array.Copy(positions, _points, System.Math.Min(positions.Length, _points.Length));
		}
	}
}
