/// <summary>
/// Horizontal d-pad state; None is value 2, so the default value is Left.
/// </summary>
public enum DPadAxis {
	Left,
	Right,
	None
}
