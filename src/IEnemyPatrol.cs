/*
 * Patrol settings: vision and chase range, chase height, jump difference, and idle and jump
 * chances.
 */
using UnityEngine;

public interface IEnemyPatrol {
    float GetVisionRange ();
    float GetChaseRange ();
    float GetChaseHeight ();
    float GetIdleChance ();
    float GetJumpMinimumDifference ();
    float GetJumpChance ();
}
