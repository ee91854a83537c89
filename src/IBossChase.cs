/// <summary>
/// Supplies a boss's minimum chase distance and its chase height as floats.
/// </summary>
public interface IBossChase {
    float GetChaseMinimalDistance ();
    float GetChaseHeight ();
}
