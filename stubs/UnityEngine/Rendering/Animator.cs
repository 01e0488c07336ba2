// Stand-in for UnityEngine's Animator: no clips run; it holds the state last played, which stays the current state.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		string _state = "";

		public void Play(string stateName) => _state = stateName;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_state);
	}

	public struct AnimatorStateInfo
	{
		readonly string _name;

		internal AnimatorStateInfo(string name) => _name = name;

		public bool IsName(string name) => _name == name;
	}
}
