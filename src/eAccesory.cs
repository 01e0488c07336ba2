/// <summary>
/// Kinds of car part sold in the garage. Gift entries store the value as one digit, so it stays
/// below 10.
/// </summary>
public enum eAccesory {
	paint = 0,
	spoiler = 1,
	exhaust = 2,
	wheel = 3,
	upgradeKit = 4
}
