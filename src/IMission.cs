/// <summary>
/// Mission goals: target intel count, target time and unlock time.
/// </summary>
public interface IMission {
	int targetIntels { get; }
	float targetTime { get; }
	float unlockTime { get; }

}
