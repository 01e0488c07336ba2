// Stand-in for UnityEngine's Coroutine (engine core): a script's IEnumerator resumed by the frame loop per what it yields.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Fixed, Update, EndOfFrame }

		static readonly List<Coroutine> Running = new List<Coroutine>();
		readonly MonoBehaviour _owner;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		object _wait;
		int _frame;
		float _since;
		bool _done;

		Coroutine(MonoBehaviour owner) { _owner = owner; }

		/// <summary>Runs the routine to its first yield at once, as Unity does, and keeps it if it has more to do.</summary>
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner._gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner);
			co._stack.Push(routine);
			co.Advance();
			if (!co._done) Running.Add(co);
			return co;
		}

		internal void Stop() => _done = true;

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in Running) if (co._owner == (object)owner) co._done = true;
		}

		internal static void Reset() => Running.Clear();

		void Advance()
		{
			while (!_done)
			{
				IEnumerator top = _stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e) { Debug.LogException(e); _done = true; return; }
				if (!more)
				{
					_stack.Pop();
					_done = _stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested) { _stack.Push(nested); continue; }
				_wait = top.Current;
				_frame = Time.frameCount;
				_since = Time.time;
				return;
			}
		}

		bool Ready(Phase phase) => _wait switch
		{
			WaitForFixedUpdate _ => phase == Phase.Fixed,
			WaitForEndOfFrame _ => phase == Phase.EndOfFrame,
			_ when phase != Phase.Update || Time.frameCount == _frame => false,
			WaitForSeconds w => Time.time >= _since + w.seconds - 1e-4f,
			Coroutine c => c._done,
			AsyncOperation op => op.isDone,
			_ => true,
		};

		/// <summary>Resumes, in start order, the coroutines whose wait ends at this point of the frame.</summary>
		internal static void Tick(Phase phase)
		{
			foreach (Coroutine co in Running.ToArray())
				if (!co._done && co.Ready(phase)) co.Advance();
			Running.RemoveAll(c => c._done);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>A yield that waits while keepWaiting is true (WWW and the like derive from it).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
}
