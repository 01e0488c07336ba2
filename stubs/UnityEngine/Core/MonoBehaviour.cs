// Stand-in for UnityEngine's MonoBehaviour (engine core): a game script with life-cycle state, Invoke and coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _onEnabled, _started;

		public void Invoke(string methodName, float time) => Lifecycle.Invokes.Add((this, methodName, Time.time + time));
		public void CancelInvoke(string methodName) => Lifecycle.Invokes.RemoveAll(i => i.target == this && i.method == methodName);

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
		public void StopCoroutine(Coroutine routine) => routine?.Stop();
		public void StopAllCoroutines() => Coroutine.StopAll(this);
	}
}
