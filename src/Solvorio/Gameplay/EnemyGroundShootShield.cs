/*
 * Shoot state for an enemy that may carry a shield component. It plays the shoot animation, adding
 * '_shield' while the shield is up. It records that animation's duration, and it raises onFinished
 * only when that animation completes.
 */
using Spine;

using UnityEngine;

using HutongGames.PlayMaker;



namespace Solvorio.Gameplay {

    [ActionCategory("Solvorio")]

    public class EnemyGroundShootShield : EnemyGroundShoot {

        IEnemyShield enemyShield;

        public EnemyGroundShootShield() { }

        public override void Awake() {

            base.Awake();

            enemyShield = movement.GetComponent<IEnemyShield>();

        }

        public override void OnExit() {

            spineAnim.Complete -= OnAnimationComplete;
            health.onHitE -= OnHit;

        }

        protected override void SetAnimation() {

            // If spineAnim isn't available yet, Awake is run again, so there is an animation state
            // to subscribe to.
            if (spineAnim == null) {

                Awake();

            }

            spineAnim.Complete += OnAnimationComplete;

            TrackEntry trackEntry = spineAnim.SetAnimation(0, anim + GetSuffix(), false);

            duration = trackEntry.Animation.Duration;

        }

        protected override void OnAnimationComplete(TrackEntry trackEntry) {

            // The name is rebuilt from anim and the current suffix. Other animations completing on
            // the track do not end the state.
            if (trackEntry.animation.Name == anim + GetSuffix()) {

                Fsm.Event(onFinished);

            }

        }

        private string GetSuffix() {

            return IsShield() ? "_shield" : string.Empty;

        }

        private bool IsShield() {

            // A unit with no shield component counts as never shielded.
            return enemyShield != null && enemyShield.IsShield();

        }

    }

}
