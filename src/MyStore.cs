/*
 * Builds and saves the game's store catalogue. It defines a price pair, car and accessory product
 * types, and a scene singleton derived from Store. On Start the store registers the products
 * listed in the inspector. It then makes one car product and one product for each paint, spoiler,
 * wheel, exhaust and upgrade slot of every car prefab, and adds two coin currencies. After that it
 * loads saved stock from PlayerPrefs storage, gives the free items and connects in-app purchases.
 * The purchase and give methods change stock, either through transactions or directly, and then
 * write everything back with SaveStorage. getByteSave and setByte move owned stock to and from a
 * byte array.
 */
using BxLib.OpenIAB;
using BxLib.Store;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a currency with a whole-number amount. BuyAccesory charges that amount in that currency.
/// </summary>
[Serializable]
public class StorePrice
{
    [SerializeField]private eCurrency _currency;
    [SerializeField]private int _price;

    public StorePrice(eCurrency currency, int price)
    {
        this._currency = currency;
        this._price = price;
    }

    public eCurrency Currency
    {
        get { return _currency; }
        set { _currency = value; }
    }

    public int Price
    {
        get { return _price; }
        set { _price = value; }
    }
}
/// <summary>
/// Store product for one whole car, looked up by its eCar type through MyStore.FindCar.
/// </summary>
[Serializable]
public class ProductCar : Product
{
    [SerializeField]
    private eCar _carType;

    public ProductCar(string id, IAPIdProvider iaps, string name, string description, float quantity, eCar pType) : base(id, iaps, name, description, quantity)
    {
        this._carType = pType;
    }

    public eCar CarType { get { return _carType; }}
}
/// <summary>
/// Store product for one accessory slot of one car. Index is the array position for paints,
/// spoilers, wheels and exhausts, but the UpgradeIndex value for upgrade kits.
/// </summary>
[Serializable]
public class ProductAccesory : Product
{
    [SerializeField]
    private eCar _carType;
    [SerializeField]
    private int _index;

    public ProductAccesory(string id, IAPIdProvider iaps, string name, string description, float quantity, eCar pType, int pIndex) : base(id, iaps, name, description, quantity)
    {
        this._carType = pType;
        this._index = pIndex;
    }

    public int Index { get { return _index; } }
    public eCar CarType { get { return _carType; } }
}

public class MyStore : Store
{
    private static MyStore _instance;
    /// <summary>
    /// Finds the scene's MyStore on first use and caches it. The result is null if the scene has
    /// none, and OnDestroy clears the cache.
    /// </summary>
    public static MyStore Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MyStore>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Extra products set in the inspector, registered before the car and accessory products that
    /// are built from the prefabs.
    /// </summary>
    [SerializeField]
    private BxLib.Store.Product[] _products;
    [SerializeField]
    private List<ProductCar> _cars;
    [SerializeField]
    private List<ProductAccesory> _paints;
    [SerializeField]
    private List<ProductAccesory> _spoilers;
    [SerializeField]
    private List<ProductAccesory> _wheels;
    [SerializeField]
    private List<ProductAccesory> _exhausts;
    [SerializeField]
    private List<ProductAccesory> _upgradeKits;
    /// <summary>
    /// Start adds coin1 and coin2 here with zero stock, named after the enum so that
    /// FindCurrency(eCurrency) can find them by name.
    /// </summary>
    [SerializeField]
    private List<Currency> _currencies;

    private StoragePlayerPrefs _storagePlayerPrefs;
    private StoreOpenIAB _storeOpenIAB;
    public StoreOpenIAB iap
    {
        get
        {
            return _storeOpenIAB;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Products and currencies must be registered before Load, which only restores entries
        // already in the catalogue. CheckInitialStoreStock runs after Load so that free items end
        // up owned whatever the save held.
        AddProducts();
        _currencies.Add(new Currency(eCurrency.coin1.ToString(), 0, string.Empty));
        _currencies.Add(new Currency(eCurrency.coin2.ToString(), 0, string.Empty));
        AddCurrency(_currencies);
        // Storage must be found before Load and before any SaveStorage call, because both read and
        // write through it.
        _storagePlayerPrefs = GetComponentInChildren<StoragePlayerPrefs>(); 
        Load();

        CheckInitialStoreStock();

        InitializeStoreOpenIAB();
    }

    /// <summary>
    /// Passes this store to the child StoreOpenIAB if one exists. Without one, iap stays null.
    /// </summary>
    private void InitializeStoreOpenIAB()
    {
        _storeOpenIAB = GetComponentInChildren<StoreOpenIAB>();
        if (_storeOpenIAB != null)
        {
            _storeOpenIAB.Initialize(this);
        }
    }

    /// <summary>
    /// Sets stock to 1 for every car, paint, wheel, exhaust, spoiler and upgrade kit whose first
    /// StorePrices entry costs 0, then saves. It reads the same prefabs AddProducts used, so each
    /// slot has a matching product. A free item already owned is set back to 1, not kept at its
    /// count.
    /// </summary>
    public void CheckInitialStoreStock()
    {
        CarController carController;
        CarAccesories carAccesory;
        foreach (GameObject go in PrefabsList.Instance.getAllCars())
        {
            carController = go.GetComponent<CarController>();
            carAccesory = go.GetComponent<CarAccesories>();

            // Only the first listed price decides whether an item is free.
            if (carController.StorePrices[0].Price == 0)
            {
                Instance.FindCar(carController.CarType).stock = 1;
            }
            for (int i = 0; i < carAccesory.Paints.Length; i++)
            {
                if (carAccesory.Paints[i].StorePrices[0].Price == 0)
                {
                    Instance.FindAccesory(carController.CarType, eAccesory.paint, i).stock = 1;
                }
            }

            for (int i = 0; i < carAccesory.Wheels.Length; i++)
            {
                if (carAccesory.Wheels[i].StorePrices[0].Price == 0)
                {
                    Instance.FindAccesory(carController.CarType, eAccesory.wheel, i).stock = 1;
                }
            }

            for (int i = 0; i < carAccesory.Exhausts.Length; i++)
            {
                if (carAccesory.Exhausts[i].StorePrices[0].Price == 0)
                {
                    Instance.FindAccesory(carController.CarType, eAccesory.exhaust, i).stock = 1;
                }
            }

            for (int i = 0; i < carAccesory.Spoilers.Length; i++)
            {
                if (carAccesory.Spoilers[i].StorePrices[0].Price == 0)
                {
                    Instance.FindAccesory(carController.CarType, eAccesory.spoiler, i).stock = 1;
                }
            }

            CarUpgrades carUpgrades = carAccesory.GetComponent<CarUpgrades>();
            for (int i = 0; i < carUpgrades.Upgrades.Length; i++)
            {
                if (carUpgrades.Upgrades[i].StorePrices[0].Price == 0)
                {
                    // Upgrade kits are looked up by UpgradeIndex, which matches the Index
                    // AddProducts gave them, not by loop position.
                    Instance.FindAccesory(carController.CarType, eAccesory.upgradeKit, (int)carUpgrades.Upgrades[i].UpgradeIndex).stock = 1;
                }
            }
        }
        Instance.SaveStorage();
    }

	// Update is called once per frame
	void Update ()
    {
        
    }

    /// <summary>
    /// Saves stock before the object is destroyed. It clears the static cache only if the cache
    /// points at this store, so Instance searches again next time.
    /// </summary>
    void OnDestroy()
    {
        SaveStorage();
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Sets stock to zero on every catalogue product and on each currency in _currencies, then
    /// saves, so the zero state overwrites the stored one.
    /// </summary>
    public void Reset()
    {
        foreach (BxLib.Store.Product p in products)
        {
            p.stock = 0;
        }
        foreach (Currency c in _currencies)
        {
            c.stock = 0;
        }
        SaveStorage();
    }

    /// <summary>
    /// Each id is the car type name plus a two-letter kind code and the slot number. For a car type
    /// named T with two paints, the paint ids are TPA0 and TPA1, and the car product id is T. Each
    /// product starts with quantity 0 and an empty description. All are registered with the base
    /// store only after every prefab has been processed.
    /// </summary>
    private void AddProducts()
    {
        foreach (BxLib.Store.Product p in _products)
        {
            AddProduct(p);
        }

        foreach (GameObject go in PrefabsList.Instance.getAllCars())
        {
            eCar type = go.GetComponent<CarController>().CarType;
            ProductCar p = new ProductCar(type.ToString(), new IAPIdProvider(), type.ToString(), String.Empty, 0, type);
            _cars.Add(p);
            CarAccesories accesories = go.GetComponent<CarAccesories>();
            for (int i = 0; i < accesories.Paints.Length; i++)
            {
                string paintId = type.ToString() + "PA" + i.ToString();
                ProductAccesory product = new ProductAccesory(paintId, new IAPIdProvider(), paintId, String.Empty, 0, type, i);
                _paints.Add(product);
            }
            for (int i = 0; i < accesories.Spoilers.Length; i++)
            {
                string spoilerId = type.ToString() + "SP" + i.ToString();
                ProductAccesory product = new ProductAccesory(spoilerId, new IAPIdProvider(), spoilerId, String.Empty, 0, type, i);
                _spoilers.Add(product);
            }
            for (int i = 0; i < accesories.Wheels.Length; i++)
            {
                string wheelId = type.ToString() + "WH" + i.ToString();
                ProductAccesory product = new ProductAccesory(wheelId, new IAPIdProvider(), wheelId, String.Empty, 0, type, i);
                _wheels.Add(product);
            }
            for (int i = 0; i < accesories.Exhausts.Length; i++)
            {
                string exhaustId = type.ToString() + "EX" + i.ToString();
                ProductAccesory product = new ProductAccesory(exhaustId, new IAPIdProvider(), exhaustId, String.Empty, 0, type, i);
                _exhausts.Add(product);
            }
            CarUpgrades upgrades = accesories.GetComponent<CarUpgrades>();
            for (int i = 0; i < upgrades.Upgrades.Length; i++)
            {
                string upgradeId = type.ToString() + "UP" + i.ToString();
                // The id uses the loop position but Index holds UpgradeIndex, so for upgrade kits
                // the two numbers can differ.
                ProductAccesory product = new ProductAccesory(upgradeId, new IAPIdProvider(), upgradeId, String.Empty, 0, type, (int)upgrades.Upgrades[i].UpgradeIndex );
                _upgradeKits.Add(product);
            }
        }

        foreach (ProductCar p in _cars)
        {
            AddProduct(p);
            
        }
        foreach (ProductAccesory a in _paints)
        {
            AddProduct(a);
        }
        foreach (ProductAccesory a in _spoilers)
        {
            AddProduct(a);
        }
        foreach (ProductAccesory a in _wheels)
        {
            AddProduct(a);
        }
        foreach (ProductAccesory a in _exhausts)
        {
            AddProduct(a);
        }
        foreach (ProductAccesory a in _upgradeKits)
        {
            AddProduct(a);
        }
    }

    /// <summary>
    /// Writes every product under its id, but only the coin1 and coin2 currencies, then flushes
    /// storage once at the end.
    /// </summary>
    public void SaveStorage()
    {
        foreach (BxLib.Store.Product p in products)
        {
            _storagePlayerPrefs.SetProduct(p.id, p.Serialize());
        }
        
        Currency currency = FindCurrency(eCurrency.coin1);
        _storagePlayerPrefs.SetCurrency(currency.id, currency.Serialize());
        currency = FindCurrency(eCurrency.coin2);
        _storagePlayerPrefs.SetCurrency(currency.id, currency.Serialize());
        _storagePlayerPrefs.Save();
    }

    /// <summary>
    /// Each entry is read with its current serialization as the default, so an id with nothing
    /// saved keeps its current state.
    /// </summary>
    private void Load()
    {
        foreach (BxLib.Store.Product p in products)
        {
            p.Deserialize(_storagePlayerPrefs.GetProduct(p.id, p.Serialize()));
        }

        Currency currency = FindCurrency(eCurrency.coin1);
        currency.Deserialize(_storagePlayerPrefs.GetCurrency(currency.id, currency.Serialize()));
        currency = FindCurrency(eCurrency.coin2);
        currency.Deserialize(_storagePlayerPrefs.GetCurrency(currency.id, currency.Serialize()));
    }

    /// <summary>
    /// Charges pPrice of the given coin for one unit of the product with id pId. The transaction
    /// reports through pCallback, and storage is saved whatever the outcome.
    /// </summary>
    public void BuyProduct(string pId, float pPrice,eCurrency pCoin, TransactionVirtual.ExcecuteDelegate pCallback)
    {
        Product p = base.FindProduct(pId);
        TransactionVirtual t = new TransactionVirtual(pPrice, 1, p, base.FindCurrency(pCoin),true);//pPrice is float because of polimorphs
        t.Excecute(this, pCallback);
        SaveStorage();
    }

    /// <summary>
    /// Works like BuyProduct but finds the product by car type.
    /// </summary>
    public void BuyCar(eCar pCar, int pPrice, eCurrency pCoin, TransactionVirtual.ExcecuteDelegate pCallback)
    {
        Product p = FindCar(pCar);
        TransactionVirtual t = new TransactionVirtual(pPrice, 1, p, base.FindCurrency(pCoin),true);
        t.Excecute(this, pCallback);
        SaveStorage();
    }
    public bool BuyIAPProduct(string pProduct, Action<bool> callback)
    {
        return BuyIAPProduct(pProduct, callback, false);
    }
    /// <summary>
    /// Starts a real-money purchase of one unit. The return value is true only if the transaction
    /// has already called back with success by the time Excecute returns. Otherwise it is false and
    /// the result arrives later through callback. With removeads set, a successful purchase also
    /// notifies the ads service.
    /// </summary>
    public bool BuyIAPProduct(string pProduct, Action<bool> callback, bool removeads)
    {
        Product p = base.FindProduct(pProduct);
        TransactionOpenIAB t = new TransactionOpenIAB(p, 1, false);
        bool successful = false;
        t.Excecute(this, (TransactionOpenIAB tran, bool success) => 
        {
            successful = success;
            if (callback != null)
            {
                callback(success);
            }
            if (success && removeads)
            {
                BxLib.BxAds.BxAds.GetInstance().OnPurchaseCompleted();
            }
        });
        SaveStorage();
        return successful;
    }
    /// <summary>
    /// Charges the amount and currency from pStorePrice for one unit of the accessory at pIndex,
    /// then saves.
    /// </summary>
    public void BuyAccesory(eCar pCar, eAccesory pAccesory, int pIndex, StorePrice pStorePrice,TransactionVirtual.ExcecuteDelegate pCallback)
    {
        Product p = FindAccesory(pCar, pAccesory,pIndex);
        TransactionVirtual t = new TransactionVirtual(pStorePrice.Price, 1, p, base.FindCurrency(pStorePrice.Currency),true);
        t.Excecute(this, pCallback);
        SaveStorage();
    }

    /// <summary>
    /// Adds pQuantity to the coin's stock, so a negative value takes coins away, then saves.
    /// </summary>
    public void GiveCoins(float pQuantity, eCurrency pCoin)
    {
        Currency c = FindCurrency(pCoin);
        c.stock += pQuantity;
        SaveStorage();
    }

    /// <summary>
    /// Adds one unit to the car's product and saves.
    /// </summary>
    public void GiveCar(eCar pType)
    {
        ProductCar p = FindCar(pType);
        p.stock++;
        SaveStorage();
    }

    /// <summary>
    /// Adds one unit to the accessory slot's product and saves.
    /// </summary>
    public void GiveAccesory(eCar pCar, eAccesory pAccesory, int pIndex)
    {
        ProductAccesory p = FindAccesory(pCar, pAccesory, pIndex);
        p.stock++;
        SaveStorage();
    }

    /// <summary>
    /// Walks the car's slots of one kind in order, wrapping round at the end. At each slot with
    /// stock 0 the roll below succeeds with a chance of 1 in the slot count, and that slot gets one
    /// unit. With 4 slots, each unowned slot has a 1 in 4 chance on each visit. The chosen product
    /// is saved and returned.
    /// </summary>
    public ProductAccesory GiveRandomAccesory(eCar pCar, eAccesory pAccesory)
    {
        ProductAccesory product = null;
        bool exit = false;
        int index = 0;
        int accesoryCount = accesoryesCount(pCar, pAccesory);
        while (!exit)
        {
            // Upgrade kits are found by their UpgradeIndex, so a position picks the car's kit at it.
            product = pAccesory == eAccesory.upgradeKit ? _upgradeKits.FindAll(a => a.CarType == pCar)[index] : FindAccesory(pCar, pAccesory, index);
            // Random.Range with int arguments leaves out the upper bound, so it returns 0 to
            // accesoryCount-1.
            if (product.stock == 0 && UnityEngine.Random.Range(0,accesoryCount)==accesoryCount-1)
            {
                product.stock++;
                exit = true;
            }
            else
            {
                index++;
                if (index == accesoryCount)
                {
                    index = 0;
                }
            }
        }

        SaveStorage();

        return product;
    }

    /// <summary>
    /// Counts the products of one kind for one car. An eAccesory value with no case here gives 0.
    /// </summary>
    public int accesoryesCount(eCar pCar, eAccesory pAccesory)
    {
        int accesoryCount = 0;
        switch (pAccesory)
        {
            case eAccesory.paint:
                foreach (ProductAccesory p in _paints)
                {
                    if (p.CarType == pCar)
                    {
                        accesoryCount++;
                    }
                }
                break;
            case eAccesory.spoiler:
                foreach (ProductAccesory p in _spoilers)
                {
                    if (p.CarType == pCar)
                    {
                        accesoryCount++;
                    }
                }
                break;
            case eAccesory.exhaust:
                foreach (ProductAccesory p in _exhausts)
                {
                    if (p.CarType == pCar)
                    {
                        accesoryCount++;
                    }
                }
                break;
            case eAccesory.wheel:
                foreach (ProductAccesory p in _wheels)
                {
                    if (p.CarType == pCar)
                    {
                        accesoryCount++;
                    }
                }
                break;
            case eAccesory.upgradeKit:
                foreach (ProductAccesory p in _upgradeKits)
                {
                    if (p.CarType == pCar)
                    {
                        accesoryCount++;
                    }
                }
                break;
            default:
                break;
        }

        return accesoryCount;
    }

    /// <summary>
    /// Looks up the currency by its enum name, which is the id Start gave it.
    /// </summary>
    public BxLib.Store.Currency FindCurrency(eCurrency currency)
    {
        return FindCurrency(currency.ToString());
    }

    /// <summary>
    /// Returns the first car product of that type, or null if there is none.
    /// </summary>
    public ProductCar FindCar(eCar pType)
    {
        foreach (ProductCar p in _cars)
        {
            if (p.CarType == pType)
            {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches only the list for the given kind. If several entries match the car and index, the
    /// last one wins. No match, or an unhandled kind, returns null.
    /// </summary>
    public ProductAccesory FindAccesory(eCar pCar, eAccesory pAccesory, int pIndex)
    {
        ProductAccesory p = null;
        switch (pAccesory)
        {
            case eAccesory.paint:
                foreach (ProductAccesory a in _paints)
                {
                    if (a.CarType == pCar && a.Index == pIndex)
                    {
                        p = a;
                    }
                }
                break;
            case eAccesory.spoiler:
                foreach (ProductAccesory a in _spoilers)
                {
                    if (a.CarType == pCar && a.Index == pIndex)
                    {
                        p = a;
                    }
                }
                break;
            case eAccesory.exhaust:
                foreach (ProductAccesory a in _exhausts)
                {
                    if (a.CarType == pCar && a.Index == pIndex)
                    {
                        p = a;
                    }
                }
                break;
            case eAccesory.wheel:
                foreach (ProductAccesory a in _wheels)
                {
                    if (a.CarType == pCar && a.Index == pIndex)
                    {
                        p = a;
                    }
                }
                break;
            case eAccesory.upgradeKit:
                foreach (ProductAccesory a in _upgradeKits)
                {
                    if (a.CarType == pCar && a.Index == pIndex)
                    {
                        p = a;
                    }
                }
                break;
            default:
                break;
        }
        return p;
    }

    /// <summary>
    /// Clears the serializer's lists first so entries from an earlier call do not remain. Only
    /// items with stock above 0 are written, so unowned items are left out of the bytes.
    /// </summary>
    public byte[] getByteSave()
    {
        StoreInventorySerializer sis = GetComponent<StoreInventorySerializer>();
        sis.products.Clear(); sis.currencies.Clear();

        //serializes only what he has.
        foreach (BxLib.Store.Product p in products)
        {
            if (p.stock > 0)
                sis.SetProduct(p.id, p.Serialize());
        }
        foreach (BxLib.Store.Currency c in currencies)
        {
            if (c.stock > 0)
                sis.SetCurrency(c.id, c.Serialize());
        }

        return sis.SerializeToByteArray();
    }

    /// <summary>
    /// Overwrites only the entries present in the data, and items missing from it keep their
    /// current stock. The result is not saved here. An id no longer in the store is skipped.
    /// </summary>
    public void setByte(byte[] pByte)
    {
        StoreInventorySerializer sis = GetComponent<StoreInventorySerializer>();

        sis.DeserializeFromByteArray(pByte);

        //deserializes only what he has.
        foreach (KeyValuePair<String, Dictionary<String, String>> p in sis.products)
        {
            FindProduct(p.Key)?.Deserialize(p.Value);
        }
        foreach (KeyValuePair<String, Dictionary<String, String>> c in sis.currencies)
        {
            FindCurrency(c.Key)?.Deserialize(c.Value);
        }

    }
}
