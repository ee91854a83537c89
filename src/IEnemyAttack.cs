/*
 * Enemy attack delays, range and height, plus damage looked up by attack ID.
 */
using UnityEngine;

public interface IEnemyAttack {
    float GetPreAttackDelay ();
    float GetPostAttackDelay ();
    int GetAttackDamage (int attackID);
    float GetAttackRange ();
    float GetAttackHeight ();
}
