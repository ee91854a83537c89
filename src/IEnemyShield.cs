/*
 * Reads and sets whether an enemy's shield is on.
 */
using UnityEngine;

public interface IEnemyShield {
    bool IsShield ();
    void SetShield (bool isShield);
}
