// Stand-in for the UnityCar asset's Axles: the car's front and rear axles, the list of all its wheels and their mean grip.
using System.Collections.Generic;
using UnityEngine;

public class Axles : MonoBehaviour
{
	public Axle frontAxle = new Axle();
	public Axle rearAxle = new Axle();

	/// <summary>
	/// The axles' wheels. When the axles name none, the Wheel children take their places by
	/// where they sit: front or rear by local z, left or right by local x.
	/// </summary>
	public Wheel[] allWheels
	{
		get
		{
			if (frontAxle.leftWheel == null && frontAxle.rightWheel == null && rearAxle.leftWheel == null && rearAxle.rightWheel == null)
			{
				foreach (Wheel w in GetComponentsInChildren<Wheel>(true))
				{
					Vector3 p = transform.InverseTransformPoint(w.transform.position);
					Axle axle = p.z >= 0f ? frontAxle : rearAxle;
					if (p.x < 0f) axle.leftWheel = w; else axle.rightWheel = w;
				}
			}
			List<Wheel> wheels = new List<Wheel>();
			foreach (Wheel w in new Wheel[] { frontAxle.leftWheel, frontAxle.rightWheel, rearAxle.leftWheel, rearAxle.rightWheel })
				if (w != null) wheels.Add(w);
			return wheels.ToArray();
		}
	}

	/// <summary>Mean of the wheels' forward and sideways grip factors; 1 with no wheels.</summary>
	public float Grip
	{
		get
		{
			Wheel[] wheels = allWheels;
			if (wheels.Length == 0) return 1f;
			float sum = 0f;
			foreach (Wheel w in wheels) sum += (w.forwardGripFactor + w.sidewaysGripFactor) * 0.5f;
			return sum / wheels.Length;
		}
	}
}
