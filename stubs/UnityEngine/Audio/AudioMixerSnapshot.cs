// Stand-in for UnityEngine.Audio's AudioMixerSnapshot: nothing is heard; the snapshot last transitioned to is held for the host to read.
namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		/// <summary>The snapshot the mixer is (moving) in, for the host.</summary>
		public static AudioMixerSnapshot HostCurrent { get; private set; }

		public void TransitionTo(float timeToReach) => HostCurrent = this;
	}
}
