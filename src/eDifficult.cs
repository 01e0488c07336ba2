/// <summary>
/// Traffic difficulty of a mission.
/// </summary>
public enum eDifficult {
	easy,
	medium,
	hard
}
