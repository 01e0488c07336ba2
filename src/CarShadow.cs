/*
 * Creates a shadow sprite from PrefabsList under the car and sizes it to the car's collider. Each
 * frame a short downward ray lays the shadow on the ground it finds. The shadow fades as the car
 * rises or the ground tilts, and it is made fully transparent when the ray hits nothing.
 */
using UnityEngine;

public class CarShadow : MonoBehaviour {
    [SerializeField]
    private LayerMask _layer;

    private Transform _shadow;

    private SpriteRenderer _renderer;
    private CarController _car;
    private BoxCollider _collider;
    private Wheel[] _wheels;

    private void Start()
    {
        _shadow = Instantiate(PrefabsList.Instance.CarShadow).transform;
        _renderer = _shadow.GetComponentInChildren<SpriteRenderer>();
        _car = GetComponent<CarController>();
        _wheels = GetComponent<Axles>().allWheels;
        _collider = _car.GetCollider();

        BoxCollider carCollider = _car.GetCollider();

        _shadow.parent = transform;
        _shadow.localRotation = Quaternion.identity;
        _shadow.localPosition = new Vector3(0, 0.05f, 0);
        // Width matches the collider width, and length is 90% of the collider length.
        _shadow.localScale = new Vector3(carCollider.size.x * 1, 1, carCollider.size.z * 0.9f);
    }
    // Update is called once per frame
    void Update () {
        // Resetting to the car's origin first means the horizontal position always follows the
        // car, and only the height is set below.
        _shadow.localPosition = Vector3.zero;

        RaycastHit Hit;
        // Ray starts 0.5 units up and 1 unit back along the car and reaches 1 unit down.
        Ray ray = new Ray(transform.position + transform.up * 0.5f - transform.forward, -transform.up);
        if (Physics.Raycast(ray.origin, ray.direction, out Hit, 1, _layer))
        {
            float wheelY = Hit.point.y;
            foreach (Wheel item in _wheels)
            {
                // A wheel contact that lies between the ground hit and the car's height raises the
                // shadow to that wheel.
                if (item.GroundPosition < transform.position.y && item.GroundPosition > wheelY)
                {
                    wheelY = item.GroundPosition;
                }
            }
            _shadow.position = new Vector3(_shadow.position.x, wheelY+0.025f, _shadow.position.z);
            _shadow.up = Hit.normal;
            // After aligning with the ground normal, the car's yaw is restored so the shadow faces
            // the same way as the car.
            _shadow.eulerAngles = new Vector3(_shadow.eulerAngles.x, transform.eulerAngles.y, _shadow.eulerAngles.z);
            Color colorShadow = _renderer.color;
            // 0.1 above flat ground gives alpha 0.7; each 10° of slope takes away 1, so slopes of
            // 10° or more hide the shadow.
            colorShadow.a = Mathf.Clamp01((1 - (transform.position.y - wheelY) *3) - Vector3.Angle(Vector3.up, Hit.normal) / 10);
            _renderer.color = colorShadow;
        }
        else
        {
            Color colorShadow = _renderer.color;
            colorShadow.a = 0;
            _renderer.color = colorShadow;
        }
    }
}
