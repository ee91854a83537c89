/*
 * Scripted movement state. On entry it plays the chosen animation, sets the shared direction to
 * UP, and faces the animation, hitboxes and attack info that way. Every frame it sends that
 * direction to movement, except while a dialog is showing.
 */
using UnityEngine;

using Solvorio.Controller;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay { 

    [ActionCategory("Solvorio")]

    public class ForcedMovementAction : CharacterFsmStateAction {



        public AnimationNames anim;

        public bool loopAnimation;



        [ObjectType(typeof(Direction))]

        public FsmEnum directionVar;

        protected Direction direction {

            get { return (Direction)directionVar.Value; }

            set { directionVar.Value = value; }

        }



        public override void OnEnter() {

            animation.SetAnimation(anim, loopAnimation);

            // This has to be set before SetFacing, which reads the direction.
            direction = Direction.UP;

            SetFacing();

        }



        public override void OnExit() {}



        public override void OnUpdate() {

            SetMovement();

        }



        protected virtual void SetMovement() {

            if (DialogController.Instance.IsDialog()) {

                return;

            }

            movement.SetDirection(direction);

        }

        protected virtual void SetFacing() {

            animation.SetFacing(direction.ToFacingRight());

            unit.hitboxContainer.FlipX = direction.ToFacingRight();

            unit.attackInfoHolder.FlipX = direction.ToFacingRight();

        }

    }

}
