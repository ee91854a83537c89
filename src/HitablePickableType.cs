/// <summary>
/// One pickup a breakable prop can drop, with its weight among the others.
/// </summary>
[System.Serializable]
public class HitablePickableType
{
    public Pickable pickableType;
    public int pickableProbability;
}
