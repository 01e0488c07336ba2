// Stand-in for UnityEngine's Joint and FixedJoint: hold the body they are connected to; a FixedJoint keeps that body, each physics step, where it stood against the joint's own object when connected.
namespace UnityEngine
{
	public class Joint : Component
	{
		Rigidbody _connectedBody;
		/// <summary>The connected body's place and turn against this object, when it was connected.</summary>
		protected Vector3 _at;
		protected Quaternion _turn;

		public Rigidbody connectedBody
		{
			get => _connectedBody;
			set
			{
				_connectedBody = value;
				if (value == null) return;
				_at = transform.InverseTransformPoint(value.transform.position);
				_turn = Quaternion.Inverse(transform.rotation) * value.transform.rotation;
			}
		}
	}

	public class FixedJoint : Joint
	{
		internal void Hold()
		{
			if (connectedBody == null) return;
			connectedBody.transform.position = transform.TransformPoint(_at);
			connectedBody.transform.rotation = transform.rotation * _turn;
		}
	}
}
