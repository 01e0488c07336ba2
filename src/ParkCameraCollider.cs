/*
 * Switches the car and camera into parking mode while the car is within range of this object, and
 * back to the configured car camera once it leaves. The range is measured in two parts: a flat
 * distance over the ground plane, plus a separate height limit of 2 units, so a car on a bridge
 * above or a road below does not count.
 */
using UnityEngine;

public class ParkCameraCollider : MonoBehaviour {

	[SerializeField]
	private float height = 3f;

	[SerializeField]
	private float pitchAngle = 15f;

	[SerializeField]
	private float yawAngle = 45f;

	[SerializeField]
	private float distance = 10f;

    /// <summary>
    /// Flat radius that triggers parking mode. A value of 0 in the inspector means it uses the
    /// camera distance instead.
    /// </summary>
    [SerializeField]
    private float distanceDetection;

    private CarCamerasController _carCameraController;

	private CarController _carController;
	private Transform _carTransform;

	/// <summary>
	/// Records whether parking mode is on, so each switch happens only once on entry and once on
	/// exit rather than every frame.
	/// </summary>
	private bool parking = false;

	// Use this for initialization
	void Start () {
		if(distanceDetection == 0) distanceDetection = distance;

		_carController = Game.Instance.CarController;
		_carTransform = _carController.transform;
		_carCameraController = Game.Instance.CarCamerasController;
	}
	
	// Update is called once per frame
	void Update () {
        float distanceXY = Vector2.Distance(new Vector2(_carTransform.position.x, _carTransform.position.z), new Vector2(transform.position.x, transform.position.z));
        float distanceY = Mathf.Abs(_carTransform.position.y - transform.position.y);
        if (!parking)
        {
            if (distanceXY < distanceDetection && distanceY < 2f)
            {
                parking = true;
                _carController.setParking(true);
                // The parking camera orbits this object's parent, not this object.
                _carCameraController.SetParkCamera(this.transform.parent, height, distance, yawAngle, pitchAngle);
                FindObjectOfType<GuiGameInfo>().SetParking(true);
            }
        }
        else
        {
            // The exit test is the opposite of the entry test. Example, with a radius of 10: a car
            // 9 units away and 1.5 units lower enters parking; moving to 10 units away or climbing
            // to more than 2 units of height difference leaves it.
            if (distanceXY >= distanceDetection || distanceY > 2f)
            {
                parking = false;
                _carController.setParking(false);
                _carCameraController.SetNotParking();
                // The normal camera is restored from the saved car configuration.
                _carCameraController.SetCamera(Configuration.Instance.Car.getCamera(), _carTransform, true);
                FindObjectOfType<GuiGameInfo>().SetParking(false);
            }
        }
	}
}
