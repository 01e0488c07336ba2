using UnityEngine;

/// <summary>
/// A contact found by UnscaledPhysicsObject's collision test: where it touched, the surface
/// normal there, the object touched (other) and the object that ran the test (self).
/// </summary>
public class UnscaledCollision {
	private Vector3 _point;
	private Vector3 _normal;
	private UnscaledPhysicsObject _other;
	private UnscaledPhysicsObject _self;

	public UnscaledCollision(Vector3 point, Vector3 normal, UnscaledPhysicsObject other, UnscaledPhysicsObject self)
	{
		_point = point;
		_normal = normal;
		_other = other;
		_self = self;
	}

	public Vector3 point {
		get { return _point; }
	}

	public Vector3 normal {
		get { return _normal; }
	}

	public UnscaledPhysicsObject other {
		get { return _other; }
	}

	public UnscaledPhysicsObject self {
		get { return _self; }
	}
}
