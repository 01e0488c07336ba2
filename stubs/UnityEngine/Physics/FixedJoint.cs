// Stand-in for UnityEngine's Joint and FixedJoint: hold the body they are connected to; nothing is simulated.
namespace UnityEngine
{
	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public class FixedJoint : Joint
	{
	}
}
