using Solvorio.Gameplay;
using UnityEngine;

/// <summary>
/// A flying enemy: the heights it keeps relative to the player, and its flight. It hovers with no
/// gravity while alive (again each time the pool hands it out); Dead stops its flight so that the
/// death fall takes it down.
/// </summary>
[RequireComponent(typeof(UnitMovement))]
public class EnemyFlyingBehaviour : MonoBehaviour, IEnemyRandomMovement
{
    [SerializeField] private float visionRange = 400f;
    [SerializeField] private float maxHeightDifference = 15f;
    [SerializeField] private float minHeightDifference = 5f;

    private void OnEnable()
    {
        GetComponent<UnitMovement>().SetGravity(0f);
    }

    public void Dead()
    {
        GetComponent<UnitMovement>().OverrideJump(Vector3.zero);
    }

    public float GetVisionRange() { return visionRange; }
    public float GetMaxHeightDifference() { return maxHeightDifference; }
    public float GetMinHeightDifference() { return minHeightDifference; }
}
