// Stand-in for the UnityCar asset's Axle: the pair of wheels on one axle.
using UnityEngine;

[System.Serializable]
public class Axle
{
	public Wheel leftWheel;
	public Wheel rightWheel;
}
