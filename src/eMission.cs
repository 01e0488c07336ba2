/// <summary>
/// Kind of play session. The value is part of the saved mission keys ("M" + value + "N" + number),
/// so it must not be reordered. Free ride is the default; drift, bills and velocity are free-ride
/// challenges. The tutorial runs as an ordinary arrive mission.
/// </summary>
public enum eMission {
	freeride = 0,
	park = 1,
	checkpoints = 2,
	arrive = 3,
	truck = 4,
	race = 5,
	extreme = 6,
	drift = 7,
	bills = 8,
	velocity = 9
}
