using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the collision test of every registered UnscaledPhysicsObject once a frame, after they have
/// moved on unscaled time, and sends each object OnUnscaledCollisionEnter, Stay and Exit for the
/// objects it touches.
/// </summary>
public class UnscaledPhysicsController : MonoBehaviour {
	public static UnscaledPhysicsController instance;

	private List<UnscaledPhysicsObject> _physicsObjects = new List<UnscaledPhysicsObject>();

	/// <summary>
	/// For each object, the objects it touched in the last test and the contact found with each.
	/// </summary>
	private Dictionary<UnscaledPhysicsObject, Dictionary<UnscaledPhysicsObject, UnscaledCollision>> _contacts = new Dictionary<UnscaledPhysicsObject, Dictionary<UnscaledPhysicsObject, UnscaledCollision>>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if(instance == this) {
			instance = null;
		}
	}

	public void AddPhysicsObject(UnscaledPhysicsObject physicsObject)
	{
		if(!_physicsObjects.Contains(physicsObject)) {
			_physicsObjects.Add(physicsObject);
		}
	}

	public void RemovePhysicsObject(UnscaledPhysicsObject physicsObject)
	{
		_physicsObjects.Remove(physicsObject);
		_contacts.Remove(physicsObject);
	}

	void LateUpdate()
	{
		// A copy, because collision handlers may register or remove objects.
		List<UnscaledPhysicsObject> objects = _physicsObjects.FindAll(o => o != null);
		foreach(UnscaledPhysicsObject self in objects) {
			if(!self || !_physicsObjects.Contains(self)) {
				continue;
			}
			Dictionary<UnscaledPhysicsObject, UnscaledCollision> last;
			_contacts.TryGetValue(self, out last);
			Dictionary<UnscaledPhysicsObject, UnscaledCollision> now = new Dictionary<UnscaledPhysicsObject, UnscaledCollision>();
			foreach(UnscaledCollision collision in self.CheckCollision(objects)) {
				if(now.ContainsKey(collision.other)) {
					continue;
				}
				now.Add(collision.other, collision);
				if(last != null && last.ContainsKey(collision.other)) {
					self.SendUnscaledCollisionStay(collision);
				} else {
					self.SendUnscaledCollisionEnter(collision);
				}
			}
			if(last != null) {
				foreach(KeyValuePair<UnscaledPhysicsObject, UnscaledCollision> contact in last) {
					if(!now.ContainsKey(contact.Key)) {
						self.SendUnscaledCollisionExit(contact.Value);
					}
				}
			}
			if(_physicsObjects.Contains(self)) {
				_contacts[self] = now;
			}
		}
	}
}
