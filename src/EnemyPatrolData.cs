/*
 * Holds the tuning values a ground enemy reads through IEnemyPatrol: how far it sees, how far and
 * how high it chases, and the odds it idles or jumps.
 */
using UnityEngine;

/// <summary>
/// A ground enemy's sight and chase limits. Ranges are compared with squared distances.
/// </summary>
public class EnemyPatrolData : MonoBehaviour, IEnemyPatrol
{
    /// <summary>
    /// These ranges are squared, so 400 stands for a radius of 20 units and 900 for a radius of 30.
    /// </summary>
    [SerializeField] private float visionRange = 400f;
    [SerializeField] private float chaseRange = 900f;
    [SerializeField] private float chaseHeight = 10f;
    [SerializeField] private float idleChance = 1f;
    [SerializeField] private float jumpMinimumDifference = 5f;
    [SerializeField] private float jumpChance = 1f;

    public float GetVisionRange() { return visionRange; }
    public float GetChaseRange() { return chaseRange; }
    public float GetChaseHeight() { return chaseHeight; }
    public float GetIdleChance() { return idleChance; }
    public float GetJumpMinimumDifference() { return jumpMinimumDifference; }
    public float GetJumpChance() { return jumpChance; }
}
