// Stand-in for UnityEngine's Behaviour (engine core): a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (!(this is MonoBehaviour b) || b._awoken) Lifecycle.Refresh(this);
			}
		}

		public bool isActiveAndEnabled => _enabled && _gameObject.IsLive;
	}
}
