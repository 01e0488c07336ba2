/// <summary>
/// Upgrade kits of a car as a bit mask: each kit is one bit, saved as an int per car. The value is
/// also the kit's store index, written with two digits in gift keys, so it stays below 100.
/// </summary>
[System.Flags]
public enum eUpgradeIndex {
	NoUpgrades = 0,
	Upgrade1 = 1 << 0,
	Upgrade2 = 1 << 1,
	Upgrade3 = 1 << 2,
	Upgrade4 = 1 << 3,
	AllUpgrades = Upgrade1 | Upgrade2 | Upgrade3 | Upgrade4
}
