// Stand-in for UnityEngine's AsyncOperation (engine core): a scene load a coroutine can wait on.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
