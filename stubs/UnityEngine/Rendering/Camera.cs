// Stand-in for UnityEngine's Camera: nothing is drawn; each camera maps screen points to world points as an orthographic camera looking along its forward axis (screen centre = camera position, half height = orthographicSize).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float? _aspect;

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float aspect { get => _aspect ?? (float)Screen.width / Screen.height; set => _aspect = value; }

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.isActiveAndEnabled)
						cameras.Add(c);
				return cameras.ToArray();
			}
		}

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		/// <summary>
		/// Always orthographic here, even when orthographic is false, unlike Unity, which then
		/// projects by fieldOfView and casts rays that fan out instead of running along forward.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x = (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect;
			float y = (position.y / Screen.height * 2f - 1f) * orthographicSize;
			return transform.position + transform.right * x + transform.up * y + transform.forward * position.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3((Vector3.Dot(d, transform.right) / (orthographicSize * aspect) + 1f) * Screen.width / 2f,
				(Vector3.Dot(d, transform.up) / orthographicSize + 1f) * Screen.height / 2f,
				Vector3.Dot(d, transform.forward));
		}

		public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
	}
}
