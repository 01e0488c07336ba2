/// <summary>
/// City zones where a secret gift can lie, shown on the minimaps.
/// </summary>
public enum eZone {
	port,
	nuclear,
	militaryBase,
	racetrack,
	hospital,
	park,
	cliff,
	urbanNorth,
	residentialNorth,
	urbanSouth,
	residentialSouth
}
