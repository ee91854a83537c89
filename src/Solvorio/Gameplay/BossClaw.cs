/*
 * Stops the boss and plays the ground attack at index as a PlayMaker state; the attack's
 * completion callback sends onFinished, so the state lasts as long as the attack.
 */
using UnityEngine;
using DG.Tweening;
using HutongGames.PlayMaker;
using MovementEffects;
using Spine.Unity;

namespace Solvorio.Gameplay
{
    [ActionCategory("Boss")]
    public class BossClaw : CharacterFsmStateAction
    {
        public int index;

        public FsmEvent onFinished;

        protected AttackInfoHolder attackInfoHolder
        {
            get => unit.attackInfoHolder;
        }


        public override void OnEnter()
        {
            movement.SetDirection(Direction.NONE);

            unit.attack.PerformAttack(attackInfoHolder.groundAttacks[index], OnAttackComplete);
        }

        protected void OnAttackComplete()
        {
            Fsm.Event(onFinished);
        }
    }
}
