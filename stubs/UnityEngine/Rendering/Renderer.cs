// Stand-in for UnityEngine's Renderer and MeshRenderer: hold enabled and the material; reading material gives this renderer its own copy, as Unity does,
// while sharedMaterial is the material as set, shared with whatever else uses it.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;

		public bool enabled { get; set; } = true;

		public Material material
		{
			get
			{
				if (_material == null || _material.owner != this)
					_material = _material == null ? new Material { owner = this } : new Material(_material) { owner = this };
				return _material;
			}
			set => _material = value;
		}

		public Material sharedMaterial { get => _material; set => _material = value; }
	}

	public class MeshRenderer : Renderer
	{
	}
}
