// Stand-in for UnityEngine's Animator: no clips run. A state played is the current state until its clip's length has run, then it
// ends, as a state with an exit transition does; a state with no length given stays. The Player's prefab builders give the lengths and
// the animation events of a state's clip, as a prefab's clips would hold them, and the update mode: the lengths run on game time, or on
// unscaled time in the UnscaledTime mode. The events are sent to the object's scripts that long (game time) after the state is played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		string _state = "";
		float _playedAt;
		public AnimatorUpdateMode updateMode;
		Dictionary<string, float> _lengths = new Dictionary<string, float>();
		Dictionary<string, (float time, string function)> _events = new Dictionary<string, (float, string)>();

		float Now => updateMode == AnimatorUpdateMode.UnscaledTime ? Time.realtimeSinceStartup : Time.time;

		/// <summary>Host hook: the clip of this state calls the function at that time (seconds).</summary>
		public Animator HostEvent(string state, float time, string function)
		{
			_events[state] = (time, function);
			return this;
		}

		/// <summary>Host hook: the clip of this state lasts that long (seconds), then the state ends.</summary>
		public Animator HostLength(string state, float length)
		{
			_lengths[state] = length;
			return this;
		}

		public void Play(string stateName)
		{
			_state = stateName;
			_playedAt = Now;
			if (!_events.TryGetValue(stateName, out var e)) return;
			MonoBehaviour receiver = gameObject._components.OfType<MonoBehaviour>().FirstOrDefault(b => !b._destroyed && Messages.Has(b, e.function));
			if (receiver == null) Debug.LogError("AnimationEvent '" + e.function + "' has no receiver!");
			else receiver.Invoke(e.function, e.time);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (_lengths.TryGetValue(_state, out float length) && Now - _playedAt >= length) _state = "";
			return new AnimatorStateInfo(_state);
		}
	}

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public struct AnimatorStateInfo
	{
		readonly string _name;

		internal AnimatorStateInfo(string name) => _name = name;

		public bool IsName(string name) => _name == name;
	}
}
