/*
 * Builds a parking box sized to the player's car and reports when the car sits fully inside it.
 * Four corner colliders are placed at the car's footprint corners, and the zone counts as parked
 * only while all four detect the car. When the zone is sized, any car on the parking layer found
 * straight ahead or behind within 10 units is pushed away so the slot is left free. The four
 * colliders are ordered front-left, front-right, rear-left, rear-right.
 */
using UnityEngine;
using DebugWrapper;

public class ParkZone : MonoBehaviour {

	[SerializeField]
	private LayerMask _leyer;

	[SerializeField]
	private ParkZoneCollider[] _colliders;

	[SerializeField]
	private Transform _zone;

	
	private bool _parked;
	public bool Parked {
		get {
			return _parked;
		}
	}

	/// <summary>
	/// Length of the player car along z. setParkCars uses it to space the neighbouring cars.
	/// </summary>
	private float _carLength;

    private GlowController _glow;

	// Use this for initialization
	void Start () {
		_parked = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Recomputed every frame. An empty collider array would count as parked.
		bool pParked = true;
		foreach(ParkZoneCollider collider in _colliders) {
			if(!collider.Collided) pParked = false;
		}
		_parked = pParked;
	}
	
	public void ResetColliders() {
		foreach(ParkZoneCollider collider in _colliders) {
			collider.Collided = false;
		}
	}
	
	public void ActivateColliders(bool active) {
		gameObject.SetActive(active);

		_colliders[0].gameObject.SetActive(active);
		_colliders[1].gameObject.SetActive(active);
		_colliders[2].gameObject.SetActive(active);
		_colliders[3].gameObject.SetActive(active);
	}
	
	public void SetColliders(BoxCollider pCollider) {
        RaycastHit hit = new RaycastHit();
        float y = 0f;
        // Drops the zone to the ground found within 10 units below a point half a unit above it.
        // If nothing is hit, the height stays unchanged.
        if (Physics.Raycast(new Ray(this.transform.position + Vector3.up * 0.5f, -Vector3.up), out hit, 10f))
        {
            y = hit.point.y;
            transform.position = new Vector3(transform.position.x, y, transform.position.z);
        }

        float maxZ = 0f;
		float maxX = 0f;
		float minZ = 0f;
		float minX = 0f;

		// Uses only the collider size, centred on the zone origin. The collider's own centre
		// offset is not applied.
		_carLength = pCollider.size.z;
		maxZ = pCollider.size.z * 0.5f;
		minZ = -pCollider.size.z * 0.5f;
		
		maxX = pCollider.size.x * 0.5f;
		minX = -pCollider.size.x * 0.5f;
		
		
		_colliders[0].transform.localPosition = new Vector3(minX, 0, maxZ);
		_colliders[1].transform.localPosition = new Vector3(maxX, 0, maxZ);
		_colliders[2].transform.localPosition = new Vector3(minX, 0, minZ);
		_colliders[3].transform.localPosition = new Vector3(maxX, 0, minZ);
		
		// Example: a car 2 wide and 4 long gives corners at (±1, 0, ±2), the zone centred at 0 and
		// scaled to 2 by 4.
		_zone.localPosition = new Vector3((maxX+minX)*0.5f, 0, (maxZ + minZ)*0.5f);
		_zone.localScale = new Vector3(maxX - minX, 1f, maxZ - minZ);

        setParkCars();
		
		ResetColliders();
		// Leaves the zone off and its flags cleared; it is switched on once the mission reaches
		// parking.
		ActivateColliders(false);
	}
	
	public void SetColliders(MeshCollider pCollider) {
        Debug2.Log("SetColliders");
        RaycastHit hit = new RaycastHit();
        float y = 0f;
        if (Physics.Raycast(new Ray(this.transform.position + Vector3.up * 0.5f, -Vector3.up), out hit, 10f))
        {
            y = hit.point.y;
            transform.position = new Vector3(transform.position.x, y, transform.position.z);
        }

        float maxZ = 0f;
		float maxX = 0f;
		float minZ = 0f;
		float minX = 0f;
		
		// Vertices are turned by the collider's rotation only; scale and position are not applied.
		// The bounds start at zero, so the box always contains the mesh's origin, even if every
		// vertex lies on one side of it.
		foreach(Vector3 v3 in pCollider.sharedMesh.vertices) {
			
			Vector3 reorient = pCollider.transform.rotation * v3;
			
			if(reorient.z > maxZ) maxZ = reorient.z;
			if(reorient.z < minZ) minZ = reorient.z;
			if(reorient.x > maxX) maxX = reorient.x;
			if(reorient.x < minX) minX = reorient.x;
			
		}

		_carLength = maxZ - minZ;

		_colliders[0].transform.localPosition = new Vector3(minX, 0, maxZ);
		_colliders[1].transform.localPosition = new Vector3(maxX, 0, maxZ);
		_colliders[2].transform.localPosition = new Vector3(minX, 0, minZ);
		_colliders[3].transform.localPosition = new Vector3(maxX, 0, minZ);
		
		_zone.localPosition = new Vector3((maxX+minX)*0.5f, 0, (maxZ + minZ)*0.5f);
		_zone.localScale = new Vector3(maxX - minX, 1f, maxZ - minZ);

		setParkCars();
	}

	private void setParkCars() {

        RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(new Ray(this.transform.position + Vector3.up * 0.5f, this.transform.forward), out hit, 10f, _leyer)) {
            // Moves the blocking car so the gaps add up: half its collider length, plus half the
            // player car length, plus 2 units. Example: a 4-long parked car and a 5-long player
            // car end up 2 + 2.5 + 2 = 6.5 units from the zone centre. Whatever is hit on _leyer
            // must be a BoxCollider, or the cast throws.
            hit.collider.transform.position = this.transform.position + this.transform.forward * (((BoxCollider)hit.collider).size.z * 0.5f + _carLength * 0.5f + 2f);
        }

        if (Physics.Raycast(new Ray(this.transform.position + Vector3.up * 0.5f, -this.transform.forward), out hit, 10f, _leyer)) {
            hit.collider.transform.position = this.transform.position - this.transform.forward * (((BoxCollider)hit.collider).size.z * 0.5f + _carLength * 0.5f + 2f);
        }
    }
}
