/*
 * Holds a car's cosmetic options and applies one chosen by index. The options are paints,
 * spoilers, exhausts and wheel skins. A paint recolours materials, and a spoiler or exhaust is
 * shown by hiding every object in its list and then showing the chosen one. A wheel skin swaps the
 * texture of one wheel material. The same item indices look up the first store price of each
 * option. The car type is copied from the sibling CarController in Awake, so CarType only holds
 * the right value once Awake has run.
 */
using UnityEngine;

public class CarAccesories : MonoBehaviour
{
    [Header("Materials")]
    [SerializeField]
    private Material _paintMaterial;
    [SerializeField]
    private Renderer _renderer;
    [SerializeField]
    private Renderer _renderer2;
    [SerializeField]
    private Material _wheelMaterial;
    [SerializeField]
    private Material _accesoryMaterial;
    [SerializeField]
    private Sprite _steeringWheel;
    [Header("Items")]
    [SerializeField]
    private CarAccesory[] _spoilers;
    [SerializeField]
    private CarAccesory[] _exhausts;
    [SerializeField]
    private CarPaint[] _paints;
    [SerializeField]
    private CarWheelSkin[] _wheels;
    /// <summary>
    /// Not serialized; filled from CarController in Awake.
    /// </summary>
    private eCar _carType;
    [SerializeField]
    private eDashboardClass _dashboardType;

    public Material PaintMaterial { get { return _paintMaterial; } }
    public Sprite SteeringWheel { get { return _steeringWheel; } }
    public CarPaint[] Paints { get { return _paints; } }
    public CarWheelSkin[] Wheels { get { return _wheels; } }
    public CarAccesory[] Exhausts { get { return _exhausts; } }
    public CarAccesory[] Spoilers { get { return _spoilers; } }
    public eCar CarType { get { return _carType; } }
    public eDashboardClass DashboardType { get { return _dashboardType; } }

    void Awake()
    {
        // Requires a CarController on the same GameObject.
        _carType = GetComponent<CarController>().CarType;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Establece la pintura para el coche
    /// </summary>
    public void SetPaint(int pIndex)
    {
        // The one-argument form always recolours the accessory material as well.
        SetPaint(pIndex, true);
    }
    /// <summary>
    /// Order matters: first take the renderer's material instance, then set the colour, then share
    /// that instance with the second renderer.
    /// </summary>
    public void SetPaint(int pIndex,bool accesory)
    {
        if (_renderer != null)
        {
            _paintMaterial = _renderer.material;
        }
        // An index past the end of the paints leaves the body and accessory colours as they were.
        if (pIndex < _paints.Length)
        {
            _paintMaterial.color = _paints[pIndex].Color;
        }
        // SetPaint(2, false) changes only the body colour, and the accessory material keeps its
        // previous colour.
        if (accesory && pIndex < _paints.Length)
        {
            if (_accesoryMaterial != null)
            {
                _accesoryMaterial.color = _paints[pIndex].Color;
            }
        }
        if (_renderer2 != null)
        {
            // After this line both renderers hold one material instance, so later colour changes
            // through PaintMaterial show on both.
            _renderer2.material = _renderer.material;
        }
    }

    /// <summary>
    /// Establece el spoiler para el coche
    /// </summary>
    public void SetSpoiler(int pIndex)
    {
        // Hiding every spoiler first means that switching from spoiler 1 to spoiler 2 leaves only
        // spoiler 2 visible.
        foreach (CarAccesory accesory in _spoilers)
        {
            accesory.Accesory.gameObject.SetActive(false);
        }
        // With an empty list nothing is shown and pIndex is ignored; otherwise pIndex must lie
        // within the array.
        if (_spoilers.Length > 0)
            _spoilers[pIndex].Accesory.gameObject.SetActive(true);
    }

    /// <summary>
    /// Establece el escape para el coche
    /// </summary>
    public void SetExhaust(int pIndex)
    {
        foreach (CarAccesory accesory in _exhausts)
        {
            accesory.Accesory.gameObject.SetActive(false);
        }
        if (_exhausts.Length > 0)
            _exhausts[pIndex].Accesory.gameObject.SetActive(true);
    }

    /// <summary>
    /// Establece la rueda para el coche
    /// </summary>
    public void SetWheel(int pIndex)
    {
        // An empty wheel list leaves the current texture as it is.
        if (_wheels.Length > 0)
            _wheelMaterial.mainTexture = _wheels[pIndex].Skin;
    }

    /// <summary>
    /// Returns the first entry of the selected item's StorePrices. Any accessory kind outside the
    /// four cases, such as upgradeKit, returns null.
    /// </summary>
    public StorePrice getStorePrice(eAccesory pAccesory, int pIndex)
    {
        StorePrice storePrice=null;
        switch (pAccesory)
        {
            case eAccesory.paint:
                {
                    storePrice = _paints[pIndex].StorePrices[0];
                }
                break;
            case eAccesory.spoiler:
                {
                    storePrice = _spoilers[pIndex].StorePrices[0];
                }
                break;
            case eAccesory.exhaust:
                {
                    storePrice = _exhausts[pIndex].StorePrices[0];
                }
                break;
            case eAccesory.wheel:
                {
                    storePrice = _wheels[pIndex].StorePrices[0];
                }
                break;
            default:
                break;
        }
        return storePrice;
    }
}

/// <summary>
/// Clase para administrar la Pintura
/// </summary>
[System.Serializable]
public class CarPaint
{
    [SerializeField]
    private int _level;
    [SerializeField]
    private Color _color;

    /// <summary>
    /// getStorePrice reads element 0 of this array, so it needs at least one entry.
    /// </summary>
    [Header("Store")]
    [SerializeField]
    private StorePrice[] _storePrices;
    #region Properties

    public int Level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
        }
    }
    public Color Color
    {
        get
        {
            return _color;
        }
        set
        {
            _color = value;
        }
    }
    public StorePrice[] StorePrices
    {
        get
        {
            return _storePrices;
        }

        set
        {
            _storePrices = value;
        }
    }
    #endregion
}

/// <summary>
/// Clase para administrar los skins de las ruedas
/// </summary>
[System.Serializable]
public class CarWheelSkin
{
    /// <summary>
    /// Assigned to the wheel material's mainTexture by SetWheel.
    /// </summary>
    [SerializeField]
    private Texture _skin;

    [Header("Store")]
    [SerializeField]
    private StorePrice[] _storePrices;
    #region Properties

    public Texture Skin
    {
        get
        {
            return _skin;
        }

        set
        {
            _skin = value;
        }
    }

    public StorePrice[] StorePrices
    {
        get
        {
            return _storePrices;
        }

        set
        {
            _storePrices = value;
        }
    }
    #endregion
}

/// <summary>
/// Clase que administra accesorios
/// </summary>
[System.Serializable]
public class CarAccesory
{
    /// <summary>
    /// Switched on and off by SetSpoiler and SetExhaust, whose loops touch every entry, so each
    /// entry needs an object.
    /// </summary>
    [SerializeField]
    private GameObject _accesory;
    [Header("Store")]
    [SerializeField]
    private StorePrice[] _storePrices;

    /// <summary>
    /// There is no setter, so the object can only be assigned through the serialized field.
    /// </summary>
    public GameObject Accesory
    {
        get
        {
            return _accesory;
        }
    }

    public StorePrice[] StorePrices
    {
        get
        {
            return _storePrices;
        }

        set
        {
            _storePrices = value;
        }
    }
}
