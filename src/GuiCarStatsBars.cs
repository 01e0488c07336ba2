/*
 * Shows speed, acceleration and grip bars for one car, each scaled against the highest value any
 * car prefab reaches with all upgrades. The maxima are computed once in Start, and SetCar stores
 * the car and fills the bars.
 */
using UnityEngine;

public class GuiCarStatsBars : MonoBehaviour
{
    //VARIAVEIS
    [SerializeField]
    Material _speedMat;
    [SerializeField]
    Material _accelerationMat;
    [SerializeField]
    Material _gripMat;
    [SerializeField]
    StatBar _speedBar;
    [SerializeField]
    StatBar _accelerationBar;
    [SerializeField]
    StatBar _gripBar;

    private float _AllCarsMaxSpeed;
    private float _AllCarsMaxAcceleration;
    private float _AllCarsMaxGrip;

    private CarUpgrades _car;


    void Start()
    {
        SetMaxValues();
    }

    void Update()
    {
    }

    /// <summary>
    /// The maxima start at 0 and take the largest value of each stat across all car prefabs,
    /// computed at AllUpgrades.
    /// </summary>
    void SetMaxValues()
    {
        foreach (GameObject car in PrefabsList.Instance.getAllCars())
        {
            CarUpgrades car2 = car.GetComponent<CarUpgrades>();
            car2.CalcUpgrades(eUpgradeIndex.AllUpgrades);

            if (_AllCarsMaxSpeed < car2.GetSpeed())
                _AllCarsMaxSpeed = car2.GetSpeed();

            if (_AllCarsMaxAcceleration < car2.GetAcceleration())
                _AllCarsMaxAcceleration = car2.GetAcceleration();

            if (_AllCarsMaxGrip < car2.GetGrip())
                _AllCarsMaxGrip = car2.GetGrip();

        }
    }

    /// <summary>
    /// Computes each stat at three levels (current, next, all upgrades) by calling CalcUpgrades
    /// three times. This leaves the car calculated at AllUpgrades, which ShowCarInfo then resets
    /// with SetUpgrades.
    /// </summary>
    void setLevels(eUpgradeIndex pCurrent, eUpgradeIndex pNext)
    {

        _car.CalcUpgrades(pCurrent);

        float speed = _car.GetSpeed();
        float acceleration = _car.GetAcceleration();
        float grip = _car.GetGrip();

        _car.CalcUpgrades(pNext);

        float speedNext = _car.GetSpeed();
        float accelerationNext = _car.GetAcceleration();
        float gripNext = _car.GetGrip();

        _car.CalcUpgrades(eUpgradeIndex.AllUpgrades);

        float speedTotal = _car.GetSpeed();
        float accelerationTotal = _car.GetAcceleration();
        float gripTotal = _car.GetGrip();

        _speedBar.SetValues(speed, speedNext, speedTotal, _AllCarsMaxSpeed);
        _accelerationBar.SetValues(acceleration, accelerationNext, accelerationTotal, _AllCarsMaxAcceleration);
        _gripBar.SetValues(grip, gripNext, gripTotal, _AllCarsMaxGrip);

    }

    public void SetCar(CarUpgrades pCar, eUpgradeIndex pCurrent, eUpgradeIndex pNext)
    {
        _car = pCar;
        setLevels(pCurrent, pNext);
    }
}
