/*
 * Moves a GameObject every frame by its own velocity, acceleration and drag using unscaled time,
 * so it keeps moving while Time.timeScale is zero. It registers with the UnscaledPhysicsController
 * singleton when one exists and unregisters on destroy or when collision is disabled.
 * CheckCollision tests this object's sphere or circle collider against a list of other objects and
 * returns contacts built from raycasts. The Send methods forward a contact to the scripts on this
 * GameObject by message.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnscaledPhysicsObject : MonoBehaviour {

	public bool Is3D {
		get { return is3D; }
		set { is3D = value; }
	}

	[SerializeField]
	private Vector3 _velocity;

	[SerializeField]
	private Vector3 _acceleration;

	[SerializeField]
	private float _drag;

	[SerializeField]
	private Vector3 _localVelocity;

	[SerializeField]
	private bool is3D = true;

	[SerializeField]
	public float physicsStep = 0.02f;

	private bool isKinematic;

	public Vector3 velocity {
		get {
			return _velocity;
		}
		set {
			_velocity = value;
		}
	}

	public Vector3 acceleration {
		get {
			return _acceleration;
		}
		set {
			_acceleration = value;
		}
	}

	public float drag {
		get {
			return _drag;
		}
		set {
			_drag = value;
		}
	}

	public Vector3 localVelocity {
		get {
			return _localVelocity;
		}
		set {
			_localVelocity = value;
		}
	}

	private Collider2D _collider2D;

	/// <summary>
	/// Looked up lazily and cached. It stays null when the GameObject has no 2D collider, and the
	/// 2D check then returns no contacts.
	/// </summary>
	public Collider2D collider2D
	{
		get
		{
			if(_collider2D == null) {
				_collider2D = GetComponent<Collider2D>();
			}

			return _collider2D;
		}
	}

	private Collider _collider;

	public Collider collider
	{
		get
		{
			if(_collider == null) {
				_collider = GetComponent<Collider>();
			}
			
			return _collider;
		} 
	}

	void Awake ()
	{
		isKinematic = false;
		_velocity = Vector3.zero;
		_drag = 0;
		_acceleration = Vector3.zero;
	}

	// Use this for initialization
	void Start () {
		_velocity = Vector3.zero;
		if (UnscaledPhysicsController.instance) {
			UnscaledPhysicsController.instance.AddPhysicsObject(this);
		}
	}
	
	// Update is called once per frame
	void Update () {
		UpdateUnscaledPhysics();
	}

	/// <summary>
	/// Takes an explicit Euler step with linear drag. For example, with velocity zero, acceleration
	/// (0,-10,0), drag 0.5 and a 0.1 s frame, velocity becomes (0,-1,0). Drag then adds (0,0.05,0),
	/// giving (0,-0.95,0), and the position moves by (0,-0.095,0).
	/// </summary>
	void UpdateUnscaledPhysics()
	{
		_velocity += acceleration * Time.unscaledDeltaTime;
		_velocity += -_velocity * _drag * Time.unscaledDeltaTime;
		transform.position += _velocity * Time.unscaledDeltaTime;
	}

	void OnDrawGizmos()
	{
		if(collider) {
			if(collider is SphereCollider) {
				SphereCollider sphereC = collider as SphereCollider;
				float radius = sphereC.radius * transform.lossyScale.x;
				Gizmos.DrawWireSphere(sphereC.transform.TransformPoint(sphereC.center), radius);
			}
		}
	}

	/// <summary>
	/// Passing true removes the object from the controller and makes both collision checks return
	/// nothing. Passing false adds it back, unless the object has already been destroyed, in which
	/// case it is removed instead.
	/// </summary>
	public void SetCollisionDisabled(bool value)
	{
		if(!value && this) {
			UnscaledPhysicsController.instance.AddPhysicsObject(this);
		} else {
			UnscaledPhysicsController.instance.RemovePhysicsObject(this);
		}
		isKinematic = value;
	}

	void OnDestroy()
	{
		if(UnscaledPhysicsController.instance) {
			UnscaledPhysicsController.instance.RemovePhysicsObject(this);
		}
	}

	public List<UnscaledCollision> CheckCollision3D(List<UnscaledPhysicsObject> allPhysicsObjects)
	{
		List<UnscaledCollision> collisions = new List<UnscaledCollision>();

		// Only a non-kinematic sphere detects contacts. The loop skips its own collider and any
		// object whose axis-aligned bounds don't overlap the sphere's bounds.
		if(collider is SphereCollider && !isKinematic) {
			SphereCollider sphereC = collider as SphereCollider;
			Vector3 worldCenter = sphereC.transform.TransformPoint(sphereC.center);
			// The radius scales with lossyScale.x alone.
			float radius = sphereC.radius * transform.lossyScale.x;
			foreach(UnscaledPhysicsObject physicsObject in allPhysicsObjects) {
				Collider c = physicsObject.collider;

				if(c != collider) {
					if(sphereC.bounds.Intersects(c.bounds)) {
						UnscaledPhysicsObject other = c.GetComponent<UnscaledPhysicsObject>();
						if(other) {
							if(c is SphereCollider) {
								RaycastHit hitInfo;
								Vector3 direction = c.transform.position - transform.position;
								direction = direction.normalized;
								// The ray starts on the far side of this sphere and spans its
								// diameter toward the other object, so it reaches the other
								// object's surface when the two overlap. The hit gives the contact
								// point and normal. The direction comes from the transforms'
								// positions, so coinciding positions give a zero direction and no
								// contact.
								Ray r = new Ray(worldCenter - direction*radius, direction);
								if(r.direction != Vector3.zero && c.Raycast(r, out hitInfo, radius*2)) {
									collisions.Add(new UnscaledCollision(hitInfo.point, hitInfo.normal, other, this));
								}
							} else if(c is BoxCollider) {
								// When this sphere's center lies inside the box's bounds, the
								// closest point is the center itself and the direction is zero.
								// The contact then falls back to that point, with a normal from
								// the box's position to it.
								Vector3 closestPoint = c.ClosestPointOnBounds(worldCenter);
								Vector3 direction = (closestPoint - worldCenter).normalized;
								Ray r = new Ray(worldCenter - direction*radius, direction);
								if(r.direction != Vector3.zero) {
									RaycastHit hitInfo;
									if(c.Raycast(r, out hitInfo, radius*2)) {
										collisions.Add(new UnscaledCollision(hitInfo.point, hitInfo.normal, other, this));
									}
								} else {
									collisions.Add(new UnscaledCollision(closestPoint, closestPoint - c.transform.position, other, this));
								}
							}
						}
					}
				}
			}
		}

		return collisions;
	}

	public List<UnscaledCollision> CheckCollision2D(List<UnscaledPhysicsObject> allPhysicsObjects)
	{
		List<UnscaledCollision> collisions = new List<UnscaledCollision>();
		
		if(collider2D is CircleCollider2D && !isKinematic) {
			CircleCollider2D circleC = collider2D as CircleCollider2D;
			Vector3 worldCenter = circleC.transform.TransformPoint(circleC.offset);
			float radius = circleC.radius * transform.lossyScale.x;
			foreach(UnscaledPhysicsObject physicsObject in allPhysicsObjects) {
				Collider2D c = physicsObject.collider2D;
				
				if(c != collider2D) {
					// Besides overlapping bounds, a target also counts when its bounds contain
					// this object's position.
					if(!circleC.bounds.Intersects(c.bounds)) {
						if(!c.bounds.Contains(circleC.transform.position)) {
							continue;
						}
					}
					UnscaledPhysicsObject other = c.GetComponent<UnscaledPhysicsObject>();
					if(other) {
						if(c is CircleCollider2D) {
							Vector3 direction = c.transform.position - transform.position;
							direction = direction.normalized;
							Ray r = new Ray(worldCenter - direction*radius, direction);
							if(r.direction != Vector3.zero) {
								// The cast is limited to the target's layer, and only a hit on the
								// target collider itself is kept.
								RaycastHit2D[] hits = Physics2D.RaycastAll(r.origin, r.direction, radius*2, 1 << c.gameObject.layer);
								foreach(RaycastHit2D hitInfo in hits) {
									if(hitInfo.collider == c) {
										collisions.Add(new UnscaledCollision(hitInfo.point, hitInfo.normal, other, this));
										break;
									}
								}
							} else {
								collisions.Add(new UnscaledCollision(transform.position, c.transform.forward, other, this));
							}
						} else if(c is BoxCollider2D) {
							Vector3 direction = Vector3.right;
							Ray r = new Ray(worldCenter - direction*radius, direction);
							bool collided = false;
							if(r.direction != Vector3.zero) {
								// Against boxes, rays across the circle's diameter are tried
								// right, down, left and up in turn, stopping at the first one that
								// hits the box. If none hits, a contact at this object's position
								// with the box's forward axis is still recorded.
								for(int i = 0; i < 4 && !collided; i++) {
									RaycastHit2D[] hits = Physics2D.RaycastAll(r.origin, r.direction, radius*2, 1 << c.gameObject.layer);
									foreach(RaycastHit2D hitInfo in hits) {
										if(hitInfo.collider == c) {
											collisions.Add(new UnscaledCollision(hitInfo.point, hitInfo.normal, other, this));
											collided = true;
											break;
										}
									}
									if(i == 0)
										r.direction = Vector3.down;
									else if(i == 1)
										r.direction = Vector3.left;
									else if(i == 2)
										r.direction = Vector3.up;
									r.origin = worldCenter - r.direction*radius;
								}
								if(!collided) {
									collisions.Add(new UnscaledCollision(transform.position, c.transform.forward, other, this));
								}
							} else {
								collisions.Add(new UnscaledCollision(transform.position, c.transform.forward, other, this));
							}
						} else {
							// Any other 2D collider type that gets here is reported as a contact
							// at this object's position.
							collisions.Add(new UnscaledCollision(transform.position, c.transform.forward, other, this));
						}
					}
				}
			}
		}
		
		return collisions;
	}

	public List<UnscaledCollision> CheckCollision(List<UnscaledPhysicsObject> allPhysicsObjects)
	{
		if(is3D) {
			return CheckCollision3D(allPhysicsObjects);
		} else {
			return CheckCollision2D(allPhysicsObjects);
		}
	}

	/// <summary>
	/// DontRequireReceiver lets the message reach every script on this GameObject that has a
	/// matching method, without an error when none has one.
	/// </summary>
	public void SendUnscaledCollisionEnter(UnscaledCollision collision)
	{
		gameObject.SendMessage("OnUnscaledCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
	}

	public void SendUnscaledCollisionStay(UnscaledCollision collision)
	{
		gameObject.SendMessage("OnUnscaledCollisionStay", collision, SendMessageOptions.DontRequireReceiver);
	}

	public void SendUnscaledCollisionExit(UnscaledCollision collision)
	{
		gameObject.SendMessage("OnUnscaledCollisionExit", collision, SendMessageOptions.DontRequireReceiver);
	}
}
