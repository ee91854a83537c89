/*
 * Plays the death of a flying enemy as a chain of callbacks. OnEnter shuts off its colliders,
 * turns it to face the attacker and starts hit_drop_start. When that animation completes, the drop
 * loop starts along with a coroutine that waits for ground. Landing plays hit_drop_land and shakes
 * the camera, and its completion starts a flicker that ends by recycling the pooled object. Each
 * Spine Complete handler removes itself before the next step, so it runs once per animation.
 */
using MovementEffects;
using System.Collections.Generic;

namespace Solvorio.Gameplay
{
    using Spine;
    using DG.Tweening;
    using Physics;
    using HutongGames.PlayMaker;
    using Gameplay;
    using UnityEngine;

    [ActionCategory("Solvorio")]
    public class EnemyFlyingDead : CharacterFsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;

        private EnemyFlyingBehaviour enemyData;
        Spine.AnimationState spineAnim
        { get { return unit.characterAnim.skeletonAnimation.state; } }

        public override void Awake()
        {
            base.Awake();
            enemyData = movement.GetComponent<EnemyFlyingBehaviour>();
        }

        public override void OnEnter()
        {
            enemyData.Dead();
            GameplayEventsManager.OnEnemyDead();
            hitboxContainer.SetActiveColliders(false);

            movement.SetDirection(Direction.NONE);
            // Needs the damage saved by the previous hit state. Facing is set opposite to the
            // attacker's, and the hitbox and attack holders are flipped to match.
            DamageInfo dmg = (DamageInfo)damage.Value;
            animation.SetFacing(!dmg.character.isFacingRight);
            unit.hitboxContainer.FlipX = !dmg.character.isFacingRight;
            unit.attackInfoHolder.FlipX = !dmg.character.isFacingRight;
            spineAnim.Complete += OnStartComplete;
            AudioController.Play("enemyFlyingDead");
            spineAnim.SetAnimation(0, "hit_drop_start", false);
        }


        private void OnStartComplete(TrackEntry track)
        {

            spineAnim.Complete -= OnStartComplete;
            spineAnim.SetAnimation(0, "hit_drop_loop", true);
            Timing.RunCoroutine(OnLoop());
        }

        IEnumerator<float> OnLoop()
        {
            // Gravity is set only after hit_drop_start has completed, so the body starts falling
            // once the drop loop begins.
            movement.SetGravity(-200f);
            while (!unit.movement.IsGrounded)
            {
                yield return Timing.DeltaTime;
            }
            spineAnim.SetAnimation(0, "hit_drop_land", false);
            spineAnim.Complete += OnLandComplete;
            movement.SetDirection(Direction.NONE);

            Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake("EnemyDead");
        }

        private void OnLandComplete(TrackEntry track)
        {

            spineAnim.Complete -= OnLandComplete;
            Timing.RunCoroutine(Flicker());
        }

        private Renderer renderer;
        /// <summary>
        /// After a 1.2 second pause the renderer is toggled 6 times 0.2 seconds apart, then 10
        /// times 0.05 seconds apart, about 2.9 seconds in all. Both counts are even, so the
        /// renderer ends as it began. The flicker stops early if the renderer is gone, and it
        /// finishes the action only when there is a pooled object to recycle.
        /// </summary>
        IEnumerator<float> Flicker()
        {
            renderer = animation.skeletonAnimation.GetComponent<Renderer>();
            yield return Timing.WaitForSeconds(1.2f);
            for (int i = 0; i < 6; i++)
            {
                if (renderer == null) yield break;
                renderer.enabled = !renderer.enabled;
                yield return Timing.WaitForSeconds(0.2f);
            }
            for (int i = 0; i < 10; i++)
            {
                if (renderer == null) yield break;
                renderer.enabled = !renderer.enabled;
                yield return Timing.WaitForSeconds(0.05f);
            }
            if (pooledObject != null)
            {
                pooledObject.Recycle();
                Finish();
            }
        }
    }
}
