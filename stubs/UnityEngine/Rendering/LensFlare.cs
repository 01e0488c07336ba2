// Stand-in for UnityEngine's LensFlare: holds its brightness.
namespace UnityEngine
{
	public class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
	}
}
