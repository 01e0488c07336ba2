/// <summary>
/// Steering control type. Saved as an int (default 1, Arrows); Max wraps to SteeringWheel.
/// </summary>
public enum eControls {
	SteeringWheel = 0,
	Arrows = 1,
	Max = 2
}
