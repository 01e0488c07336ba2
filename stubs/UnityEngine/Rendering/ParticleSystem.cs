// Stand-in for UnityEngine's ParticleSystem: holds whether it emits; no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}
}
