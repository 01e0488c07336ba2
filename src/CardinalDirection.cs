/// <summary>
/// Compass heading of the player car in the city grid.
/// </summary>
public enum CardinalDirection {
	North,
	East,
	South,
	West
}
