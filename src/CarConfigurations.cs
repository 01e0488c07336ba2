/*
 * Reads and writes car settings in PlayerPrefs. These are the selected car and camera, and for
 * each car the chosen paint, spoiler, exhaust and wheel index plus an upgrades value. Per-car keys
 * join a base key with the car's enum number, except the upgrades key, which uses the car's name.
 * Every getter returns 0 when its key has never been written.
 */
using UnityEngine;

/// <summary>
/// Clase para administrar las configuraiones de los coches
/// </summary>
public class CarConfigurations
{
    public eCar getCar()
    {
        // With no saved value this returns the eCar member whose value is 0.
        return (eCar)PlayerPrefs.GetInt(Common.keyCar, 0);
    }

    public void setCar(eCar pType)
    {
        PlayerPrefs.SetInt(Common.keyCar, (int)pType);
    }

    public int getCamera()
    {
        return PlayerPrefs.GetInt("Camera", 0);
    }

    public void setCamera(int pIndex)
    {
        PlayerPrefs.SetInt("Camera", pIndex);
    }

    /// <summary>
    /// Reads the same keys as the typed getters, so getAccesory(car, eAccesory.paint) equals
    /// getPaint(car); any unlisted kind returns 0.
    /// </summary>
    public int getAccesory(eCar pCar, eAccesory pAccesory)
    {
        int indexAcc = 0;
        switch (pAccesory)
        {
            case eAccesory.paint:
                // The key includes the car's enum number, so each car stores its own choice.
                indexAcc = PlayerPrefs.GetInt(Common.keyCarPaint + (int)pCar, 0);
                break;
            case eAccesory.spoiler:
                indexAcc = PlayerPrefs.GetInt(Common.keyCarSpoiler + (int)pCar, 0);
                break;
            case eAccesory.exhaust:
                indexAcc = PlayerPrefs.GetInt(Common.keyCarExhaust + (int)pCar, 0);
                break;
            case eAccesory.wheel:
                indexAcc = PlayerPrefs.GetInt(Common.keyCarWheel + (int)pCar, 0);
                break;
            case eAccesory.upgradeKit:
                // The key is built from the car's name, as getUpgrades and setUpgrades build it.
                indexAcc = PlayerPrefs.GetInt(Common.keyCarUpgrade + pCar.ToString(), 0);
                break;
            default:
                break;
        }
        return indexAcc;
    }

    public int getPaint(eCar pCar)
    {
        return PlayerPrefs.GetInt(Common.keyCarPaint + (int)pCar, 0);
    }

    public void setPaint(eCar pCar, int pIndex)
    {
        // PlayerPrefs.SetInt keeps the value in memory; Unity writes it to storage on
        // PlayerPrefs.Save or when the application quits.
        PlayerPrefs.SetInt(Common.keyCarPaint + (int)pCar, pIndex);
    }

    public int getSpoiler(eCar pCar)
    {
        return PlayerPrefs.GetInt(Common.keyCarSpoiler + (int)pCar, 0);
    }

    public void setSpoiler(eCar pCar, int pIndex)
    {
        PlayerPrefs.SetInt(Common.keyCarSpoiler + (int)pCar, pIndex);
    }

    public int getExhaust(eCar pCar)
    {
        return PlayerPrefs.GetInt(Common.keyCarExhaust + (int)pCar, 0);
    }

    public void setExhaust(eCar pCar, int pIndex)
    {
        PlayerPrefs.SetInt(Common.keyCarExhaust + (int)pCar, pIndex);
    }

    public int getWheel(eCar pCar)
    {
        return PlayerPrefs.GetInt(Common.keyCarWheel + (int)pCar, 0);
    }

    public void setWheel(eCar pCar, int pIndex)
    {
        PlayerPrefs.SetInt(Common.keyCarWheel + (int)pCar, pIndex);
    }

    public eUpgradeIndex getUpgrades(eCar pCar)
    {
        // The stored int is an eUpgradeIndex bitmask, which CarUpgrades tests bit by bit with &.
        return (eUpgradeIndex)PlayerPrefs.GetInt(Common.keyCarUpgrade + pCar.ToString(), 0);
    }

    public void setUpgrades(eCar pCar, eUpgradeIndex pIndexs)
    {
        PlayerPrefs.SetInt(Common.keyCarUpgrade + pCar.ToString(), (int)pIndexs);
    }
}
