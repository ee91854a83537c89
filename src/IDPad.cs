/// <summary>
/// D-pad button state as settable down, hold and up flags.
/// </summary>
public interface IDPad {
	bool isDown { get; set; }
	bool isHold { get; set; }
	bool isUp { get; set; }

}
