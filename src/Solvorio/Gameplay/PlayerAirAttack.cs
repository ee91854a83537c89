/*
 * Player air attack state. On entry it starts the air attack at index in the facing direction and
 * subscribes to the player's hit-landed event and the unit's damage event. It ends at once if the
 * player is already grounded. Each frame it may steer from input (skipped when isFixedDirection is
 * set), refaces, and sends onFinished on landing. Landing a hit marks the air attack done, bounces
 * the player by impactForce and sends onCancel. Taking damage stores the hit in the shared
 * variables and sends onHit. OnExit deactivates the attack and removes both handlers.
 */
using UnityEngine;

using HutongGames.PlayMaker;

using Solvorio.Controller;



namespace Solvorio.Gameplay {

	[ActionCategory("Solvorio")]

	public class PlayerAirAttack : CharacterFsmStateAction {

		[ObjectType(typeof(Direction))]

        public FsmEnum directionVar;

        protected Direction direction {

            get { return (Direction)directionVar.Value; }

            set { directionVar.Value = value; }

        }



        protected Direction prevDirection;

		private AttackInfoHolder attackInfoHolder {

			get {

				return unit.attackInfoHolder;

			}

		}

		public int index;

		public FsmEvent onCancel;

		public FsmEvent onFinished;

		public FsmEvent onHit;

        public bool isFixedDirection;

		[UIHint(UIHint.Variable)]

		[ObjectType(typeof(DamageInfo))]

		public FsmObject damage;

		public FsmVector3 damagePosition;





		public override void Awake()

		{

			base.Awake();

		}

		public override void OnEnter()

		{

			// The second argument is the facing sign: 1 for right, -1 for left.
			unit.attack.PerformAirAttack(attackInfoHolder.airAttacks[index], unit.characterAnim.isFacingRight ? 1 : -1);

			Player.Instance.onHitE += OnHitLanded;

			unit.health.onHitE += OnHit;

			// Both handlers are subscribed first, so OnExit's removal matches them even when this
			// ends the state immediately.
			if (movement.IsGrounded) {

				Fsm.Event(onFinished);

			}
		}



		protected virtual void UpdateCache() {



            if (direction != prevDirection) {

                prevDirection = direction;

            }

        }



		public override void OnExit()

		{
			base.OnExit();

			unit.attackInfoHolder.DectivateAttack(attackInfoHolder.airAttacks[index]);

			Player.Instance.onHitE -= OnHitLanded;

			unit.health.onHitE -= OnHit;
		}



		public override void OnUpdate()

		{
			base.OnUpdate();

			UpdateCache();



			// With isFixedDirection set, neither input nor movement is touched, so the direction
			// keeps its previous value.
			if (!isFixedDirection) {

				UpdateKeys();

				SetMovement();

			}

			SetFacing();

			UpdateState();

		}



		private void UpdateState() {

			if (unit.movement.IsGrounded) {

				// Landing and a landed hit both run the same two done calls before leaving.
				attackInfoHolder.AirAttackDone();

				unit.attack.DoneAirAttack();
				Fsm.Event(onFinished);

			}

		}



		private void OnHit(DamageInfo dmg, Vector3 damagePosition) {

			damage.Value = dmg;

			this.damagePosition.Value = damagePosition;

			Fsm.Event(onHit);

		}



		private void OnHitLanded() {

			attackInfoHolder.AirAttackDone();

			unit.attack.DoneAirAttack();
			ForceToAir();
			Fsm.Event(onCancel);

		}



		private void ForceToAir() {

			Vector3 impactForce = attackInfoHolder.airAttacks[index].impactForce;

			int facingInt = unit.characterAnim.isFacingRight ? 1 : -1;



			// impactForce x is mirrored by facing and z is dropped. Example: (4, 6) while facing
			// left becomes (-4, 6).
			Vector3 jumpToAir = new Vector3(impactForce.x * facingInt, impactForce.y);

			movement.OverrideJump(jumpToAir);

		}



		protected virtual void UpdateKeys() {

            direction = Direction.NONE;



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

            // Facing changes only when the direction changes to something other than NONE. There
            // is no check against the current facing.
            if (direction != prevDirection && direction != Direction.NONE) {

                animation.SetFacing(direction.ToFacingRight());

                unit.hitboxContainer.FlipX = direction.ToFacingRight();

                unit.attackInfoHolder.FlipX = direction.ToFacingRight();

            }

        }



	}

}
