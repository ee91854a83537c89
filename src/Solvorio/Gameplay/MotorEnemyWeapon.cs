/*
 * An enemy-side MotorWeapon that adds nothing to the base shooting behaviour.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
    public class MotorEnemyWeapon : MotorWeapon
    {
    }
}
