using UnityEngine;

/// <summary>
/// How long and how fast a rolling enemy rolls.
/// </summary>
public class EnemyRollData : MonoBehaviour, IEnemyRoll
{
    [SerializeField] private float rollDuration = 1.5f;
    [SerializeField] private float rollSpeed = 30f;

    public float GetRollDuration() { return rollDuration; }
    public float GetRollSpeed() { return rollSpeed; }
}
