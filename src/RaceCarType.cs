/*
 * Inspector-serializable description of a car: its type, upgrade index and _piant value, read-only
 * from code except Piant, which has a setter.
 */
using System;
using UnityEngine;

[Serializable]
public class RaceCarType
{
	[SerializeField]
	private eCar _carType;
	[SerializeField]
	private eUpgradeIndex _upgrade;
	[SerializeField]
	private int _piant;

	public eCar CarType
	{
		get
		{
			return _carType;
		}
	}

	public eUpgradeIndex Upgrade
	{
		get
		{
			return _upgrade;
		}
	}

	public int Piant
	{
		get
		{
			return _piant;
		}
		set
		{
			_piant = value;
		}
	}
}
