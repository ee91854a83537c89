/*
 * Adapts the directional movement action for enemies. Each update moves the unit in the current
 * direction, then updates facing and the cache. Exit resets the direction to NONE and applies it,
 * so the unit stops.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Solvorio.Gameplay
{
    [ActionCategory("Solvorio")]
    public class EnemyDirectionalMovementAction : DirectionalMovementAction
    {
        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            SetMovement();
            SetFacing();
            UpdateCache();
        }

        protected override void SetMovement()
        {
            movement.SetDirection(direction);
        }

        public override void OnExit()
        {
            directionVar.Value = Direction.NONE;
            SetMovement();
        }
    }
}
