// Stand-in for the UnityCar asset's Wheel: one wheel's grip factors, radius and visual model, and where the ground under it is (found by a ray cast down each physics step).
using UnityEngine;

public class Wheel : MonoBehaviour
{
	public float forwardGripFactor = 1f;
	public float sidewaysGripFactor = 1f;
	public float radius = 0.34f;
	public GameObject model;
	/// <summary>True while the ground lies within reach of the wheel.</summary>
	public bool onGround;

	private float _groundPosition;
	/// <summary>World height of the ground under the wheel, or of the wheel's bottom when none is in reach.</summary>
	public float GroundPosition { get { return _groundPosition; } }

	void FixedUpdate()
	{
		Rigidbody car = GetComponentInParent<Rigidbody>();
		_groundPosition = transform.position.y - radius;
		onGround = false;
		float best = float.MaxValue;
		foreach (RaycastHit hit in Physics.RaycastAll(transform.position + Vector3.up * radius, -Vector3.up, radius * 2f + 0.3f))
		{
			if (hit.collider.isTrigger || (car != null && hit.collider.attachedRigidbody == car) || hit.distance >= best) continue;
			best = hit.distance;
			_groundPosition = hit.point.y;
			onGround = true;
		}
	}
}
