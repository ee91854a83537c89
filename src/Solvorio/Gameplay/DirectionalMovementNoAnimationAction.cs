/*
 * Same per-frame player movement as the animated variant, but it sets no animation on entry. Each
 * update caches the previous direction, maps the movement axis to NONE, LEFT or UP in the shared
 * FsmEnum, passes it to the unit's movement, and flips the facing, hitboxes and attack info when
 * needed.
 */
using UnityEngine;

using Solvorio.Controller;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay { 

    [ActionCategory("Solvorio")]

    public class DirectionalMovementNoAnimationAction : CharacterFsmStateAction {



        #region Key Down



        [ObjectType(typeof(Direction))]

        public FsmEnum directionVar;

        protected Direction direction {

            get { return (Direction)directionVar.Value; }

            set { directionVar.Value = value; }

        }



        protected Direction prevDirection;





        #endregion



        #region Key PLAYED



        public override void OnUpdate() {

            // The order matters: UpdateCache has to see last frame's direction before UpdateKeys
            // overwrites it.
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



            // An axis value of 0 leaves NONE, so the unit stops. Example: -0.3 gives LEFT and 0.7
            // gives UP.
            if (PlayerInput.GetMovement() != 0) {

                if (PlayerInput.GetMovement() < 0) {

                    direction = Direction.LEFT;

                } else {

                    direction = Direction.UP;

                }

            }

        }

        protected virtual void SetMovement() {

            movement.SetDirection(direction);

        }

        protected virtual void SetFacing() {



            // The unit also refaces without a change if the held direction disagrees with the
            // current facing, such as LEFT while facing right.
            if (direction != prevDirection && direction != Direction.NONE || 

                (direction == Direction.LEFT && animation.isFacingRight) ||

                (direction == Direction.UP && !animation.isFacingRight)) {



                animation.SetFacing(direction.ToFacingRight());

                unit.hitboxContainer.FlipX = direction.ToFacingRight();

                unit.attackInfoHolder.FlipX = direction.ToFacingRight();

            }

        }

        #endregion

    }

}
