/*
 * Holds inspector-set price tables for accessories and looks up a price from an accessory type and
 * a sprite name. Spoilers and exhausts map a sprite directly to a currency and an amount. Wheels
 * take two steps: the sprite maps to a level, and that level selects an entry in a separate wheel
 * price list. When nothing matches, the lookup returns a coin1 price of zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AccesoryPrice
{
    [SerializeField]
    private Sprite _object; // OBJETO DE REFERENCIA
    [SerializeField]
    private eCurrency _currency;
    [SerializeField]
    private int _Price;

    public Sprite Object
    {
        get { return _object; }
        set { _object = value; }
    }

    public eCurrency Currency
    {
        get { return _currency; }
        set { _currency = value; }
    }

    public int Price
    {
        get { return _Price; }
        set { _Price = value; }
    }
}

[Serializable]
public class WheelTier
{
    [SerializeField]
    private Sprite _object; // OBJETO DE REFERENCIA
    [SerializeField]
    private int _level; //nivel del neumatico

    public Sprite Object
    {
        get { return _object; }
        set { _object = value; }
    }

    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }
}

public class AccesoryPrices : MonoBehaviour
{
    [SerializeField]
    [Header("Accesory Prices")]
    [Tooltip("Habitar para setear los precios dentro de los prefabs")]
    private bool _setPrices; // setea los valores en los precios de las tiendas
    [SerializeField]
    [Header("")] 
    private List<WheelTier> _wheels;
    /// <summary>
    /// A wheel tier of level N is priced by _wheelPrices[N-1], so this list must have at least as
    /// many entries as the highest level used.
    /// </summary>
    [SerializeField]
    private List<StorePrice> _wheelPrices;

    [SerializeField]
    private List<AccesoryPrice> _spoilers;
    [SerializeField]
    private List<AccesoryPrice> _exhausts;
    [SerializeField]
    private StorePrice[] _PaintPrice;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Price lookup by sprite name; both names are lower-cased, so the case does not matter.
    /// </summary>
    StorePrice getPrice(eAccesory type, string name)
    {
        name = name.ToLower();
        // This default, coin1 at 0, is returned for upgradeKit, for unknown types and when no
        // entry matches the name.
        StorePrice _p = new StorePrice(eCurrency.coin1, 0);

        switch (type)
        {
            case eAccesory.spoiler:
                // The loop does not stop at the first match, so if several entries share a sprite
                // name, the last one wins.
                foreach(AccesoryPrice _a in _spoilers)
                {
                    if(_a.Object.name.ToLower() == name)
                    {
                        _p.Price = _a.Price;
                        _p.Currency = _a.Currency;
                    }
                }
                break;
            case eAccesory.exhaust:
                foreach (AccesoryPrice _a in _exhausts)
                {
                    if (_a.Object.name.ToLower() == name)
                    {
                        _p.Price = _a.Price;
                        _p.Currency = _a.Currency;
                    }
                }
                break;
            case eAccesory.wheel:
                foreach (WheelTier _a in _wheels)
                {
                    if (_a.Object.name.ToLower() == name && _a.Level>0)
                    {
                        // Example: a wheel tier of level 2 returns _wheelPrices[1]. A level above
                        // the list count throws ArgumentOutOfRangeException.
                        _p = _wheelPrices[_a.Level-1];
                    }
                }
                break;
            case eAccesory.upgradeKit:
                break;
            default:
                break;
        }
        return _p;
    }
    
}
