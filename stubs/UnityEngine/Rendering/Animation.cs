// Stand-in for UnityEngine's legacy Animation: there are no clips, so queuing one to play changes nothing.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public void PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
		{
		}
	}

	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
}
