/// <summary>
/// Side of the screen that holds the steering control. Saved as an int; Max wraps to Left.
/// </summary>
public enum eControlSide {
	Left = 0,
	Right = 1,
	Max = 2
}
