using UnityEngine;

/// <summary>
/// The limits of an enemy that flees the player. Ranges are compared with squared distances.
/// </summary>
public class EnemyEscapeData : MonoBehaviour, IEnemyEscape
{
    [SerializeField] private float escapeRange = 900f;
    [SerializeField] private float visionRange = 400f;
    [SerializeField] private float escapeHeight = 10f;
    [SerializeField] private float idleChance = 1f;

    public float GetEscapeRange() { return escapeRange; }
    public float GetVisionRange() { return visionRange; }
    public float GetEscapeHeight() { return escapeHeight; }
    public float GetIdleChance() { return idleChance; }
}
