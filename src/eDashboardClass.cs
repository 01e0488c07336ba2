/// <summary>
/// Dashboard look shown by the driving HUD for a car.
/// </summary>
public enum eDashboardClass {
	Generic,
	Truck,
	Racing,
	Classic,
	Sport
}
