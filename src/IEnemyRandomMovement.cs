/*
 * Random movement settings: vision range and the minimum and maximum height differences.
 */
using UnityEngine;

public interface IEnemyRandomMovement {
    float GetVisionRange ();
    float GetMaxHeightDifference ();
    float GetMinHeightDifference ();
}
