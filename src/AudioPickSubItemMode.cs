/// <summary>
/// Nine modes for choosing among sub-items: disabled, random, sequential or simultaneous variants.
/// </summary>
public enum AudioPickSubItemMode {
	Disabled,
	Random,
  RandomNotSameTwice,
	Sequence,
	SequenceWithRandomStart,
	AllSimultaneously,
	TwoSimultaneously,
	StartLoopSequenceWithFirst,
  RandomNotSameTwiceOddsEvens
}
