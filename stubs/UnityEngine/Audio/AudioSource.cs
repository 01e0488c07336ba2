// Stand-in for UnityEngine's AudioSource: nothing is heard; it holds its clip, volume, pitch and loop, and plays (isPlaying) until its clip's length has passed in real time, or forever when looping.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		float _startedAt = float.NegativeInfinity;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		public bool isPlaying => clip != null && (loop ? _startedAt > float.NegativeInfinity : Time.realtimeSinceStartup - _startedAt < clip.length);

		public void Play() => _startedAt = Time.realtimeSinceStartup;
	}
}
