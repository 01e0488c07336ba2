/*
 * Serializable data for one car upgrade: its index, four percentage stat values that default to
 * 10, and its store prices. Only the price array can be replaced from code; everything else is set
 * in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class CarUpgrade{
	[SerializeField]
	private eUpgradeIndex _upgradeIndex;

	[Header("Porcentajes")]
	[SerializeField]
	private int _maxSpeed = 10;
	[SerializeField]
	private int _acceleration = 10;
	[SerializeField]
	private int _strength = 10;
	[SerializeField]
	private int _grip = 10;

	[Header("Store")]
	[SerializeField]
	private StorePrice[] _storePrices;

	public eUpgradeIndex UpgradeIndex {
		get{ return _upgradeIndex; }
	}

	public int MaxSpeed {
		get { return _maxSpeed; }
	}

	public int Acceleration {
		get { return _acceleration; }
	}

	public int Strength {
		get { return _strength; }
	}

	public int Grip {
		get { return _grip; }
	}

	public StorePrice[] StorePrices {
		get{ return _storePrices; }
		set{ _storePrices = value; }
	}
}
