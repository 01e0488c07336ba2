/*
 * Applies purchased performance upgrades to a car. Stock drivetrain, grip, strength, wheel
 * positions and centre-of-mass height are captured once. CalcUpgrades rebuilds upgraded values
 * from them for every upgrade whose bit is set in an eUpgradeIndex mask. SetUpgrades writes those
 * values to the Drivetrain, CarController and wheels, then moves and widens the wheels a frame
 * later. With rubber banding on, Update scales power, torque, final drive ratio and forward grip
 * by a factor each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarUpgrades : MonoBehaviour
{

    [SerializeField]
    private CarUpgrade[] _upgrades;

    /// <summary>
    /// Stock values are captured once, and upgrades are always computed from them, so calling
    /// SetUpgrades repeatedly never compounds.
    /// </summary>
    private float _originalTorque;
    private float _originalPower;
    private float _originalFinalGearRatio;
    private float _originalStrength;
    private float _originalGrip;
    private float _originalWheelsXpos;
    private float _originalWheelsYpos;
    private float _originalCOGYpos;
    private float _originalWheelWidth;

    private float _upgradedTorque;
    private float _upgradedPower;
    private float _upgradedFinalGearRatio;
    private float _upgradedStrength;
    private float _upgradedGrip;
    private float _upgradedWheelsXpos;
    private float _upgradedWheelsYpos;
    private float _upgradedCOGYpos;
    private float _upgradedWheelWidth;

    [SerializeField]
    private bool _rubberBanding;
    [SerializeField]
    private float _rubberBandingFactor = 1;
    /// <summary>
    /// Makes SetBaseValues capture the stock values only once, however often it is called.
    /// </summary>
    private bool _initiated;

    private Drivetrain _drivetrain;

    private float _lastGrip;

    public CarUpgrade[] Upgrades { get { return _upgrades; } }

    private void Awake()
    {
        SetBaseValues();
    }

    private float _time = 1;
    private void Update()
    {
        if (_rubberBanding)
        {
            UpdateSpects();
        }
    }
    public void SetRubberBanding()
    {
        _rubberBanding = true;
    }
    public void SetRubberBandingValue(float value)
    {
        _rubberBandingFactor = value;
    }

    private void UpdateSpects()
    {
        // A factor of 1.2 multiplies power, torque and forward grip by 1.2 and divides the final
        // drive ratio by 1.2. This relies on SetUpgrades having filled the upgraded values.
        _drivetrain.finalDriveRatio = _upgradedFinalGearRatio / _rubberBandingFactor;
        _drivetrain.maxPower = _upgradedPower * _rubberBandingFactor;
        _drivetrain.maxTorque = _upgradedTorque * _rubberBandingFactor;
        foreach (Wheel item in GetComponent<Axles>().allWheels)
        {
            // Only forward grip is scaled; sideways grip keeps the value set by SetUpgrades.
            item.forwardGripFactor = _upgradedGrip * _rubberBandingFactor;
        }
    }

    private void SetBaseValues()
    {
        if (!_initiated)
        {
            _initiated = true;
            if (_originalFinalGearRatio == 0)
            {
                _drivetrain = GetComponent<Drivetrain>();
                _originalFinalGearRatio = _drivetrain.finalDriveRatio;
                _originalPower = _drivetrain.maxPower;
                _originalTorque = _drivetrain.maxTorque;
                _originalGrip = GetComponent<Axles>().Grip;
                _originalStrength = GetComponent<CarController>().Strength;
                _originalWheelsXpos = GetComponent<Axles>().frontAxle.rightWheel.transform.localPosition.x;
                // Stores the height of the wheels' parent, not of the wheel itself, since
                // SetVisualUpgrades moves that parent.
                _originalWheelsYpos = GetComponent<Axles>().frontAxle.rightWheel.transform.parent.localPosition.y;
                _originalCOGYpos = GetComponent<CarDynamics>().centerOfMass.localPosition.y;
                // Width is a scale multiplier, and 1 is the model's own width.
                _originalWheelWidth = 1;
            }
        }
    }

    public void CalcUpgrades(eUpgradeIndex pIndexs)
    {
        SetBaseValues();

        _upgradedFinalGearRatio = _originalFinalGearRatio;
        _upgradedPower = _originalPower;
        _upgradedTorque = _originalTorque;
        _upgradedStrength = _originalStrength;
        _upgradedGrip = _originalGrip;
        _upgradedCOGYpos = _originalCOGYpos;
        _upgradedWheelsXpos = _originalWheelsXpos;
        _upgradedWheelsYpos = _originalWheelsYpos;
        _upgradedWheelWidth = _originalWheelWidth;

        // Effects add up as percentages of stock values. Acceleration 10 plus 5 gives 1.15× power
        // and torque. MaxSpeed 20 lowers the final drive ratio by 10%. Each Grip point adds 1%
        // grip, lowers the centre of mass by 0.0005, moves the wheels 0.0003 out and up, and
        // widens them by 0.2%.
        foreach (var item in _upgrades)
        {
            if (getUpgradeEquiped(item.UpgradeIndex, pIndexs))
            {
                _upgradedFinalGearRatio -= _originalFinalGearRatio * (item.MaxSpeed * 0.005f);
                _upgradedPower += _originalPower * (item.Acceleration * 0.01f);
                _upgradedTorque += _originalTorque * (item.Acceleration * 0.01f);
                _upgradedStrength += _originalStrength * (item.Strength * 0.01f);
                _upgradedGrip += _originalGrip * (item.Grip * 0.01f);
                _upgradedCOGYpos -= (item.Grip * 0.0005f);

                _upgradedWheelsXpos += item.Grip * 0.0003f;
                _upgradedWheelsYpos += item.Grip * 0.0003f;
                _upgradedWheelWidth += item.Grip * 0.002f;
            }
        }
    }

    public void SetUpgrades(eUpgradeIndex pUpgrades)
    {
        CalcUpgrades(pUpgrades);

        _drivetrain = GetComponent<Drivetrain>();

        _drivetrain.finalDriveRatio = _upgradedFinalGearRatio;
        _drivetrain.maxPower = _upgradedPower;
        _drivetrain.maxTorque = _upgradedTorque;
        GetComponent<CarController>().Strength = _upgradedStrength;
        // The first wheel's parent is the object that SetVisualUpgrades moves vertically.
        Transform wheels = GetComponent<Axles>().allWheels[0].transform.parent;

        _time = 1;
        foreach (Wheel item in GetComponent<Axles>().allWheels)
        {
            item.forwardGripFactor = _upgradedGrip;
            item.sidewaysGripFactor = _upgradedGrip;
        }
        StartCoroutine(SetVisualUpgrades(wheels));
        _lastGrip = _upgradedGrip;
    }

    IEnumerator SetVisualUpgrades(Transform wheels)
    {

        bool istruck = GetComponent<CarController>().IsTruck;

        // Waits one frame before moving the wheels.
        yield return null;
        // The sign is kept so the wheel holder stays on the same side of its parent's origin.
        float wheelsY = Mathf.Sign(wheels.localPosition.y) * _upgradedWheelsYpos;
        wheels.localPosition = new Vector3(wheels.localPosition.x, wheelsY, wheels.localPosition.z);
        foreach (Wheel item in GetComponent<Axles>().allWheels)
        {
            // The sign keeps left wheels at negative X and right wheels at positive X while the
            // track widens.
            float wheelsX = Mathf.Sign(item.transform.localPosition.x) * _upgradedWheelsXpos;
            float wheelsWidth = _upgradedWheelWidth;
            item.transform.localPosition = new Vector3(wheelsX, item.transform.localPosition.y, item.transform.localPosition.z);
            // Truck wheel models keep their scale; only their position changes.
            if (!istruck)
                item.model.transform.localScale = new Vector3(wheelsWidth, item.model.transform.localScale.y, item.model.transform.localScale.z);

        }
    }

    public float GetSpeed()
    {
        SetBaseValues();
        Drivetrain drivetrain = GetComponent<Drivetrain>();
        Axles axles = GetComponent<Axles>();
        // Wheel circumference times maximum RPM, divided by the absolute top gear ratio times the
        // upgraded final drive ratio, gives distance per minute at top gear. That result is then
        // scaled by a fixed factor.
        float dist = (axles.frontAxle.leftWheel.radius * 2 * 3.1416f) * drivetrain.maxRPM / (Mathf.Abs(drivetrain.gearRatios[drivetrain.gearRatios.Length - 1]) * _upgradedFinalGearRatio);
        dist = dist * 0.086363636f;
        return dist;
    }

    public float GetAcceleration()
    {
        SetBaseValues();

        Drivetrain drivetrain = GetComponent<Drivetrain>();
        // The controller's Acceleration is scaled by the torque gain: 20% more torque gives 1.2×.
        float torque = GetComponent<CarController>().Acceleration * _upgradedTorque / _originalTorque;
        return torque;
    }

    public float GetGrip()
    {
        SetBaseValues();
        return _upgradedGrip;
    }
    public float GetStrength()
    {
        SetBaseValues();
        return _upgradedStrength;
    }
    /// <summary>
    /// Inicia el valor de actualizacion
    /// </summary>
    public eUpgradeIndex Init(eUpgradeIndex pUpgrade)
    {
        // The argument is ignored; the result is always NoUpgrades.
        pUpgrade = eUpgradeIndex.NoUpgrades;
        return pUpgrade;
    }

    /// <summary>
    /// Establece una mejora al bitmask
    /// </summary>
    public eUpgradeIndex SetUpgradeEquiped(eUpgradeIndex pUpgrade, eUpgradeIndex pBase)
    {
        // OR sets the upgrade's bit, and a bit that is already set stays set.
        pBase |= pUpgrade;
        return pBase;
    }

    /// <summary>
    /// Desactiva una mejora del bitmask
    /// </summary>
    public eUpgradeIndex SetUpgradeUnequiped(eUpgradeIndex pUpgrade, eUpgradeIndex pBase)
    {
        pBase = pBase & ~pUpgrade;
        return pBase;
    }

    /// <summary>
    /// Obtiene el valor del bit de una actualizacion
    /// </summary>
    public bool getUpgradeEquiped(eUpgradeIndex pUpgrade, eUpgradeIndex pBase)
    {
        // True when any bit of pUpgrade is set in pBase, so for a combined mask a single match is
        // enough.
        if ((pBase & pUpgrade) != 0)
            return true;
        else
            return false;
    }

    public StorePrice getStorePrice(eUpgradeIndex pIndex)
    {
        StorePrice storePrice=null;
        // The loop does not stop at a match, so the last matching upgrade's first price wins; with
        // no match the result is null.
        foreach (var item in _upgrades)
        {
            if (item.UpgradeIndex==pIndex)
            {
                storePrice = item.StorePrices[0];
            }
        }
        return storePrice;
    }
}
