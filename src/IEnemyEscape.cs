/*
 * Enemy escape settings: escape range, vision range, escape height and idle chance.
 */
using UnityEngine;

public interface IEnemyEscape {
    float GetEscapeRange ();
    float GetVisionRange ();
    float GetEscapeHeight ();
    float GetIdleChance ();
}
