/// <summary>
/// Saved state of one mission. 0 is a mission never unlocked: it shows locked (bloqued) and can
/// not be picked (hiden).
/// </summary>
public enum eMissionState {
	none = 0,
	bloqued = none,
	hiden = none,
	available = 1,
	completed = 2
}
