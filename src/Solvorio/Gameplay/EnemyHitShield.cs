/*
 * Hit reaction for an enemy that may carry a shield component. While shielded, explosion or
 * special damage breaks the shield, doubles movement speed and raises onShieldBreak. A hit from
 * behind deals damage as normal, and any other hit only plays the shield sound. Damaging hits
 * either raise onDead, raise onBlown when the hit has a blownForce and the unit is unshielded, or
 * play a hit animation. On entry that animation comes with a stagger tween, and the state finishes
 * when the tween ends.
 */
using UnityEngine;

using UnityEngine.Events;

using HutongGames.PlayMaker;

using Solvorio.Physics;

using DG.Tweening;



namespace Solvorio.Gameplay

{



	[ActionCategory("Solvorio")]

	public class EnemyHitShield : EnemyHit {



		public FsmEvent onShieldBreak;



		IEnemyShield enemyShield;



		public EnemyHitShield() { }

		public override void Awake()

		{

			base.Awake();

			enemyShield = movement.GetComponent<IEnemyShield>();

		}



		bool IsBackStab() {

			// A hit counts as a backstab when the damage lands on the side the unit faces away
			// from. Example: the unit is at x=5 facing right and the damage is at x=3, so 5 > 3
			// and the result is true.
			return (movement.transform.position.x > damagePosition.Value.x && animation.isFacingRight) ||

				(movement.transform.position.x < damagePosition.Value.x && !animation.isFacingRight);

		}



		protected override void ResolveDamage(bool isEnter)

		{

			DamageInfo dmg = (DamageInfo)damage.Value;



			TimeManager.Instance.TriggerTimeStop(0.2f);



			if (IsShield()) {



				if (dmg.damageType == DamageType.Explosion || dmg.damageType == DamageType.Special) {

					AudioController.Play("hitShield");

					SetShield(false);

					// The break event is raised before Finish, and no damage is applied for this
					// hit.
					Fsm.Event(onShieldBreak);

					Finish();

				} else if (IsBackStab()) {

					DoHit(dmg, isEnter);

				} else {

					AudioController.Play("hitShield");

					Finish();

				}



			} else if (!IsShield()) {

				DoHit(dmg, isEnter);

			}



		}



		private void DoHit(DamageInfo dmg, bool isEnter) {

			health.Damage(dmg.damage);

			if (dmg.damageSound == string.Empty) {

				AudioController.Play("hit");

			} else {

				AudioController.Play(dmg.damageSound);

			}



			if (health.IsDead) {

                Fsm.Event(onDead);

            } else {

				Vector3 blownForce = dmg.blownForce;



				// A shielded unit is never blown. A backstab carrying blownForce still plays the
				// '_shield' hit animation.
				if (blownForce == Vector3.zero || IsShield()) {

					Hit(isEnter);

				} else {

					Fsm.Event(onBlown);

				}

			}

		}



		protected override void Hit(bool isEnter)

		{

			movement.SetDirection(Direction.NONE);

			animation.SetAnimation(anim.ToString() + GetSuffix(), false);



			if (isEnter) {

				Stagger((DamageInfo)damage.Value);

			}

		}



		protected override void Stagger(DamageInfo damage) {

			// The unit turns toward the attacker, and its hitboxes and attack info flip to match.
			animation.SetFacing(!damage.character.isFacingRight);

			unit.hitboxContainer.FlipX = !damage.character.isFacingRight;

			unit.attackInfoHolder.FlipX = !damage.character.isFacingRight;



			// The pushback follows the attacker's facing. Example: attacker facing right gives +1,
			// so a unit at x=4 with staggerPushback 1.5 tweens to 5.5 over staggerTime.
			int facingInt = !damage.character.isFacingRight ? -1 : 1;

			float nextPos = Owner.transform.position.x;

			nextPos += facingInt * damage.staggerPushback;



			Owner.transform.DOMoveX(nextPos, damage.staggerTime)

				.OnComplete(() => {

					Finish();

				});

		}



		private string GetSuffix() {

			return IsShield() ? "_shield" : string.Empty;

		}



		private bool IsShield() {

			return enemyShield != null && enemyShield.IsShield();

		}



		private void SetShield(bool isShield) {

			if (enemyShield != null) {

                enemyShield.SetShield(isShield);



                if (!isShield) {

					// Speed doubles only when the shield is removed, and only if a shield
					// component exists.
					movement.MultiplyMovementSpeed(multiplier: 2f);

				}

            }

		}



	}

}
