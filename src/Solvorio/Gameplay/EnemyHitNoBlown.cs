/*
 * Enemy hit reaction with no knockback. It applies damage, plays the damage's own sound or 'hit'
 * when that sound is empty, and triggers a 0.2 time stop. If the unit dies it raises onDead.
 * Otherwise it clears the movement direction, plays the hit animation once and finishes at once.
 */
using HutongGames.PlayMaker;

using Solvorio.Physics;



namespace Solvorio.Gameplay

{



	[ActionCategory("Solvorio")]

	public class EnemyHitNoBlown : EnemyHit {



		public EnemyHitNoBlown() { }



		protected override void ResolveDamage(bool isEnter)

		{

			DamageInfo dmg = (DamageInfo)damage.Value;

			health.Damage(dmg.damage);



			if (dmg.damageSound == string.Empty) {

				AudioController.Play("hit");

			} else {

				AudioController.Play(dmg.damageSound);

			}



			TimeManager.Instance.TriggerTimeStop(0.2f);



			if (health.IsDead) {

                Fsm.Event(onDead);

            } else {

				Hit(isEnter);

			}

		}





		protected override void Hit(bool isEnter)

		{

			movement.SetDirection(Direction.NONE);

			animation.SetAnimation(anim.ToString(), false);

			Finish();

		}

	}

}
