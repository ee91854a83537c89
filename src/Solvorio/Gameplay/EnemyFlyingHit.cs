/*
 * A flying variant of the hit state: damage is applied with the hitFlying sound and a 0.2 second
 * time stop, then the enemy either dies or is staggered. Unlike the base class it never raises
 * onBlown, whatever the blown force.
 */
namespace Solvorio.Gameplay
{
    using Physics;
    using HutongGames.PlayMaker;

    [ActionCategory("Solvorio")]
    public class EnemyFlyingHit : EnemyHit
    {
        protected override void ResolveDamage(bool isEnter)
        {
            DamageInfo dmg = (DamageInfo)damage.Value;

            health.Damage(dmg.damage);
            AudioController.Play("hitFlying");
            TimeManager.Instance.TriggerTimeStop(0.2f);
            if (health.IsDead) Fsm.Event(onDead);
            else
            {
                Hit(isEnter);
            }
        }
    }
}
