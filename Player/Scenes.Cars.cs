// The Player's builders, part: the car prefabs, one per eCar.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>Per car: class, truck or not, price in coin1 (the first car is free, so a new player owns it).</summary>
		static readonly Dictionary<eCar, (eCarClass cls, bool truck, int price)> Cars = new Dictionary<eCar, (eCarClass, bool, int)> {
			{ eCar.carGolf, (eCarClass.C, false, 0) }, { eCar.carFiat500, (eCarClass.C, false, 8000) },
			{ eCar.carHondaFit, (eCarClass.C, false, 10000) }, { eCar.carCivic, (eCarClass.B, false, 15000) },
			{ eCar.carSmart, (eCarClass.C, false, 9000) }, { eCar.carMercedesTruck, (eCarClass.B, true, 20000) },
			{ eCar.carF150, (eCarClass.B, false, 22000) }, { eCar.carVWVan, (eCarClass.C, false, 12000) },
			{ eCar.carPeterbilt, (eCarClass.B, true, 30000) }, { eCar.carHilux, (eCarClass.B, false, 18000) },
			{ eCar.carSprinter, (eCarClass.C, false, 14000) }, { eCar.carScud, (eCarClass.B, true, 40000) },
			{ eCar.carMustang, (eCarClass.A, false, 35000) }, { eCar.carSubaru, (eCarClass.A, false, 32000) },
			{ eCar.carCamaro, (eCarClass.A, false, 36000) }, { eCar.carPontiac, (eCarClass.B, false, 25000) },
			{ eCar.carBmw320, (eCarClass.A, false, 30000) }, { eCar.carTesla, (eCarClass.A, false, 45000) },
			{ eCar.carDodgeCharger, (eCarClass.A, false, 38000) }, { eCar.carFerrari, (eCarClass.S, false, 60000) },
			{ eCar.carAstonMartin, (eCarClass.S, false, 65000) } };

		/// <summary>A car prefab: the UnityCar parts, the body collider tagged Car, and the game's car scripts with their type, class and prices.</summary>
		static GameObject CarPrefab(eCar type)
		{
			var (cls, truck, price) = Cars[type];
			GameObject car = Engine.Prefab(type.ToString());
			var body = Under(car, "Body", new Vector3(0, 0.75f, 0));
			body.tag = "Car";
			body.layer = LayerMask.NameToLayer("Car");
			body.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
			var wheels = Under(car, "Wheels");
			foreach (var (n, x, z) in new[] { ("FL", -0.8f, 1.4f), ("FR", 0.8f, 1.4f), ("RL", -0.8f, -1.4f), ("RR", 0.8f, -1.4f) })
			{
				var w = Under(wheels, "Wheel" + n, new Vector3(x, 0.35f, z));
				w.AddComponent<Wheel>().model = Under(w, "Model");
			}
			var paint = new CarPaint();
			paint.Set("_color", Color.white).Set("_storePrices", new[] { new StorePrice(eCurrency.coin1, 0) });
			car.AddComponent<Rigidbody>().mass = 1200;
			car.AddComponent<Drivetrain>();
			car.AddComponent<Axles>();
			car.AddComponent<CarDynamics>().centerOfMass = Under(car, "CenterOfMass").transform;
			car.AddComponent<SoundController>();
			car.AddComponent<CarController>().Set("_carType", type).Set("_carClass", cls).Set("_isTruck", truck)
				.Set("_storePrices", new[] { new StorePrice(eCurrency.coin1, price) });
			car.AddComponent<CarAccesories>().Set("_paints", new[] { paint });
			car.AddComponent<CarUpgrades>();
			return car;
		}
	}
}
