/*
 * Shows the brake-light object while the sibling CarController reports a brake value above zero
 * and hides it otherwise. _active tracks the last state passed to SetActive, so the object is only
 * toggled when braking starts or stops.
 */
using UnityEngine;

public class CarLight : MonoBehaviour
{
    [SerializeField]
    private GameObject _Backlights;

    private CarController _car;
    private bool _active;

    private void Start()
    {
        _car = GetComponent<CarController>();
        // Starting at true makes the first frame without braking switch the lights off.
        _active = true;
    }

    private void Update()
    {
        if (_car.brake > 0)
        {
            if (!_active)
            {
                _active = true;
                _Backlights.SetActive(_active);
            }
        }
        else
        {
            if (_active)
            {
                _active = false;
                _Backlights.SetActive(_active);
            }
        }
    }
}
