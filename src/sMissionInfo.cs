/// <summary>
/// The mission chosen to play next: its kind and its number within that kind.
/// </summary>
public struct sMissionInfo {
	public eMission MissionType { get; set; }
	public int Number { get; set; }
}
