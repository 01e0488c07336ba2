// Stand-in for UnityEngine's AudioClip: a clip with no samples, so its length is 0 seconds.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length => 0f;
	}
}
