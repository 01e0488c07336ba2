// The Player's builders, part: the car prefabs, one per eCar.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>Per car: class, truck or not, price in coin1 (the first car costs what the tutorial's gift leaves after its upgrade, so a new player buys it).</summary>
		static readonly Dictionary<eCar, (eCarClass cls, bool truck, int price)> Cars = new Dictionary<eCar, (eCarClass, bool, int)> {
			{ eCar.carGolf, (eCarClass.C, false, 15000) }, { eCar.carFiat500, (eCarClass.C, false, 8000) },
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
			Trigger(Under(car, "AICarDetector", new Vector3(0, 0.75f, 0)), new Vector3(3, 1, 5.5f)).AddComponent<AICarDetector>();
			Under(car, "Retrovisor_Camera", new Vector3(0, 1.2f, 0.5f)).transform.rotation = Quaternion.Euler(0, 180, 0);
			car.AddComponent<Rigidbody>().mass = 1200;
			car.AddComponent<Drivetrain>();
			car.AddComponent<Axles>();
			car.AddComponent<CarDynamics>().centerOfMass = Under(car, "CenterOfMass").transform;
			car.AddComponent<SoundController>();
			car.AddComponent<CarMultiplayer>();
			car.AddComponent<CarController>().Set("_carType", type).Set("_carClass", cls).Set("_isTruck", truck)
				.Set("_storePrices", new[] { new StorePrice(eCurrency.coin1, price) });
			var renderer = body.AddComponent<MeshRenderer>();
			Engine.AddComponent<CarAccesories>(car, a => a.Set("_renderer", renderer).Set("_renderer2", renderer)
				.Set("_paints", Paints.Select(p => new CarPaint { Color = p.color, StorePrices = Price(p.price) }).ToArray())
				.Set("_wheels", Wheels.Select((p, i) => new CarWheelSkin { Skin = new Texture { name = "Wheel" + i }, StorePrices = Price(p) }).ToArray())
				.Set("_spoilers", Parts(car, "Spoiler", Spoilers)).Set("_exhausts", Parts(car, "Exhaust", Exhausts)));
			Engine.AddComponent<CarUpgrades>(car, u => u.Set("_upgrades", Upgrades.Select(x => new CarUpgrade { StorePrices = Price(x.price) }.Set("_upgradeIndex", x.index)).ToArray()));
			Gadgets(car, type);
			return car;
		}

		/// <summary>Every car's garage: paints, wheels, spoilers, exhausts and upgrade kits with their prices (coin1, or coin2 where
		/// marked); the first of each part comes with the car; every upgrade kit is sold (the tutorial buys Upgrade1).</summary>
		static readonly (Color color, (int, eCurrency) price)[] Paints = {
			(Color.white, (0, eCurrency.coin1)), (Color.red, (1500, eCurrency.coin1)), (Color.black, (3000, eCurrency.coin1)), (Color.blue, (5, eCurrency.coin2)) };
		static readonly (int, eCurrency)[] Wheels = { (0, eCurrency.coin1), (2000, eCurrency.coin1), (4, eCurrency.coin2) };
		static readonly (int, eCurrency)[] Spoilers = { (0, eCurrency.coin1), (2500, eCurrency.coin1), (6000, eCurrency.coin1) };
		static readonly (int, eCurrency)[] Exhausts = { (0, eCurrency.coin1), (1200, eCurrency.coin1) };
		static readonly (eUpgradeIndex index, (int, eCurrency) price)[] Upgrades = {
			(eUpgradeIndex.Upgrade1, (2000, eCurrency.coin1)), (eUpgradeIndex.Upgrade2, (4000, eCurrency.coin1)),
			(eUpgradeIndex.Upgrade3, (6000, eCurrency.coin1)), (eUpgradeIndex.Upgrade4, (3, eCurrency.coin2)) };

		/// <summary>MyStore's real-money products: the coin and ingot packs the coin store sells, and the no-ads purchase.</summary>
		static BxLib.Store.Product[] IapProducts() =>
			Enumerable.Range(1, 6).SelectMany(i => new[] { "PackCoins" + i, "PackIngots" + i }).Append("removeads")
				.Select(id => new BxLib.Store.Product(id, new BxLib.Store.IAPIdProvider(id.ToLower(), "", "", "", "", ""), id, "", 0)).ToArray();

		static StorePrice[] Price((int price, eCurrency coin) p) => new[] { new StorePrice(p.coin, p.price) };

		/// <summary>A spoiler or exhaust per price: a model under the car, shown by CarAccesories when chosen.</summary>
		static CarAccesory[] Parts(GameObject car, string name, (int, eCurrency)[] prices) =>
			prices.Select((p, i) => new CarAccesory { StorePrices = Price(p) }.Set("_accesory", Under(car, name + i, new Vector3(0, 1, -2)))).ToArray();
	}
}
