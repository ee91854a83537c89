/*
 * Airborne hit reaction with no knockback, run straight from OnEnter. It applies damage, always
 * plays 'hit' and triggers a 0.2 time stop. If the unit dies it sends onDead. Otherwise it clears
 * the movement direction, plays the hit animation once and finishes.
 */
using HutongGames.PlayMaker;

using Solvorio.Physics;



namespace Solvorio.Gameplay

{



	[ActionCategory("Solvorio")]

	public class EnemyHitNoBlownAir : EnemyHitAir {



		public EnemyHitNoBlownAir() { }



		public override void OnEnter()

		{

			ResolveDamage();

		}



		protected override void ResolveDamage()

		{

			DamageInfo dmg = (DamageInfo)damage.Value;

			health.Damage(dmg.damage);

			AudioController.Play("hit");



			TimeManager.Instance.TriggerTimeStop(0.2f);



			if (health.IsDead) {

                Fsm.Event(onDead);

            } else {

                Hit();

            }

		}





		protected override void Hit()

		{

			movement.SetDirection(Direction.NONE);

			animation.SetAnimation(anim.ToString(), false);

			Finish();

		}

	}

}
