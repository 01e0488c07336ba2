// Stand-in for UnityEngine's Animator: no clips run; it holds the state last played, which stays the current state. The
// animation events of a state's clip (which the Player's prefab builders give, as a prefab's clips would hold them) are
// sent to the object's scripts that long after the state is played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		string _state = "";
		Dictionary<string, (float time, string function)> _events = new Dictionary<string, (float, string)>();

		/// <summary>Host hook: the clip of this state calls the function at that time (seconds).</summary>
		public Animator HostEvent(string state, float time, string function)
		{
			_events[state] = (time, function);
			return this;
		}

		public void Play(string stateName)
		{
			_state = stateName;
			if (!_events.TryGetValue(stateName, out var e)) return;
			MonoBehaviour receiver = gameObject._components.OfType<MonoBehaviour>().FirstOrDefault(b => !b._destroyed && Messages.Has(b, e.function));
			if (receiver == null) Debug.LogError("AnimationEvent '" + e.function + "' has no receiver!");
			else receiver.Invoke(e.function, e.time);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_state);
	}

	public struct AnimatorStateInfo
	{
		readonly string _name;

		internal AnimatorStateInfo(string name) => _name = name;

		public bool IsName(string name) => _name == name;
	}
}
