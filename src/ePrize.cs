/// <summary>
/// Medal of a finished mission; in races its value is the finishing place. Saved as an int, where
/// a lower value is better and 0 means no medal yet.
/// </summary>
public enum ePrize {
	none = 0,
	unranked = none,
	gold = 1,
	silver = 2,
	bronze = 3
}
