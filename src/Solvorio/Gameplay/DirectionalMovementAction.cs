/*
 * Player-driven ground movement state. On entry it plays the chosen animation. Every frame it
 * reads the movement axis into the shared FsmEnum direction, sends that direction to the unit's
 * movement, and turns the animation, hitboxes and attack info to face it. The update order is
 * fixed: cache, read keys, move, face.
 */
using UnityEngine;

using Solvorio;

using Solvorio.Controller;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay {

    [ActionCategory("Solvorio")]

    public class DirectionalMovementAction : CharacterFsmStateAction {



        public AnimationNames anim;

        public bool loopAnimation;



        [ObjectType(typeof(Direction))]

        public FsmEnum directionVar;

        protected Direction direction {

            get { return (Direction)directionVar.Value; }

            set { directionVar.Value = value; }

        }



        protected Direction prevDirection;



        public override void OnEnter() {

            animation.SetAnimation(anim, loopAnimation);

        }



        public override void OnExit() {}



        public override void OnUpdate() {

            // This must run before UpdateKeys. It saves last frame's direction into prevDirection,
            // so SetFacing can tell whether the direction changed this frame.
            UpdateCache();

            UpdateKeys();

            SetMovement();

            SetFacing();

        }



        protected virtual void UpdateCache() {



            if (direction != prevDirection) {

                prevDirection = direction;

            }

        }

        protected virtual void UpdateKeys() {

            direction = Direction.NONE;



            if (PlayerInput.GetMovement() != 0) {

                if (PlayerInput.GetMovement() < 0) {

                    direction = Direction.LEFT;

                } else {

                    // Any positive axis value selects UP, the value this code pairs with LEFT for
                    // the other side.
                    direction = Direction.UP;

                }

            }

        }

        protected virtual void SetMovement() {

            movement.SetDirection(direction);

        }

        protected virtual void SetFacing() {



            // The && binds first. The unit turns when the direction changed to something other
            // than NONE, or when the held direction disagrees with the current facing. NONE keeps
            // the last facing.
            if (direction != prevDirection && direction != Direction.NONE || 

                (direction == Direction.LEFT && animation.isFacingRight) ||

                (direction == Direction.UP && !animation.isFacingRight)) {

                

                animation.SetFacing(direction.ToFacingRight());

                unit.hitboxContainer.FlipX = direction.ToFacingRight();

                unit.attackInfoHolder.FlipX = direction.ToFacingRight();

            }

        }

    }

}
