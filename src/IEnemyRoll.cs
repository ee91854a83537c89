/// <summary>
/// Supplies a roll's duration and speed as float values.
/// </summary>
public interface IEnemyRoll {
    float GetRollDuration ();
    float GetRollSpeed ();
}
