/// <summary>
/// Every car of the game, in showroom order. The value is saved (PlayerPrefs "Car", per-car keys)
/// and written with two digits in gift keys, so it stays below 100 and must not be reordered.
/// </summary>
public enum eCar {
	carGolf = 0,
	carFiat500 = 1,
	carHondaFit = 2,
	carCivic = 3,
	carSmart = 4,
	carMercedesTruck = 5,
	carF150 = 6,
	carVWVan = 7,
	carPeterbilt = 8,
	carHilux = 9,
	carSprinter = 10,
	carScud = 11,
	carMustang = 12,
	carSubaru = 13,
	carCamaro = 14,
	carPontiac = 15,
	carBmw320 = 16,
	carTesla = 17,
	carDodgeCharger = 18,
	carFerrari = 19,
	carAstonMartin = 20
}
