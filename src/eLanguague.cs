/// <summary>
/// Game languages, stepped through with +1 in the settings. Saved as an int; Max is the bound and
/// maps back to En.
/// </summary>
public enum eLanguague {
	En = 0,
	Es = 1,
	Pt = 2,
	Ru = 3,
	Fr = 4,
	It = 5,
	De = 6,
	Max = 7
}
