// Stand-in for UnityEngine's CapsuleCollider: tested as a unit box, like any collider that is not a box or sphere.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
	}
}
