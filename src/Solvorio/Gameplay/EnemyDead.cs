/*
 * Plays an enemy's death. On entry it spawns one or two pickups above the unit, reports the death,
 * plays a random death sound, disables hitboxes and launches the body into the air. Spine
 * completions then chain hit_drop_start into a falling loop and a landing with a camera shake. In
 * parallel, a Flicker coroutine waits two seconds and blinks the renderer. It then recycles the
 * pooled object, if there is one, and finishes the action. The launch uses the damage's blownForce
 * when that is non-zero, and otherwise the side of damagePosition.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;
using Spine;
using Com.LuisPedroFonseca.ProCamera2D;

namespace Solvorio.Gameplay
{
    [ActionCategory("Solvorio")]
    public class EnemyDead : CharacterFsmStateAction
    {
        private Spine.AnimationState spineAnim { get { return unit.characterAnim.skeletonAnimation.state; } }
        
        [UIHint(UIHint.Variable), ObjectType(typeof(DamageInfo))]
        public FsmObject damage;
        public FsmVector3 damagePosition;
        
        private Renderer renderer;

        public override void OnEnter()
        {
            // Random.Range with int arguments excludes the maximum, so this yields 1 or 2 pickups,
            // and the cast below picks value 1 or 2.
            int amount = UnityEngine.Random.Range(1, 3);
            
            for (int i = 0; i < amount; i++)
            {
                // The last argument alternates by index, so two pickups receive opposite values.
                PickableSpawner.SpawnPickable((Pickable)UnityEngine.Random.Range(1, 3),
                    unit.transform.position + new Vector3(0, 3, 0), false, i % 2 == 0);
            }
            
            GameplayEventsManager.OnEnemyDead();
            AudioController.Play("enemyDead_" + UnityEngine.Random.Range(0, 6));

            hitboxContainer.SetActiveColliders(false);
            movement.SetDirection(Direction.NONE);
            // The default launch is 20 units horizontally away from damagePosition and 5 up, for
            // example (20, 5, 0) when the unit is right of the hit.
            Vector3 forceDir = new Vector3(20 * (unit.transform.position.x - damagePosition.Value.x > 0 ? 1 : -1), 5, 0);
            if (damage != null && damage.Value != null && ((DamageInfo)damage.Value).blownForce != Vector3.zero)
            {
                forceDir = ((DamageInfo)damage.Value).blownForce;
                // With a character attached, the horizontal sign follows that character's facing;
                // otherwise it points away from damagePosition.
                if (((DamageInfo)damage.Value).character)
                {
                    forceDir.x = forceDir.x * (((DamageInfo)damage.Value).character.isFacingRight ? 1 : -1);
                }
                else
                {
                    forceDir.x = forceDir.x * (damagePosition.Value.x < unit.transform.position.x ? 1 : -1);
                }
            }

            movement.ForceToAir(forceDir);

            spineAnim.Complete += OnStartComplete;
            spineAnim.SetAnimation(0, "hit_drop_start", false);
            
            Timing.RunCoroutine(Flicker());
        }

        private void OnStartComplete(Spine.TrackEntry track)
        {
            spineAnim.Complete -= OnStartComplete;
            spineAnim.SetAnimation(0, "hit_drop_loop", true);
            Timing.RunCoroutine(OnLoop());
        }

        private IEnumerator<float> OnLoop()
        {
            yield return Timing.DeltaTime; yield return Timing.DeltaTime;
            float i = 0;
            // The landing wait gives up after about 5 seconds of accumulated frame time, so the
            // land animation still plays if the body never grounds.
            while (!unit.movement.IsGrounded)
            {
                yield return Timing.DeltaTime;
                i += Timing.DeltaTime;
                if (i >= 5)
                    break;
            }
            AudioController.Play("fallLand");

            spineAnim.SetAnimation(0, "hit_drop_land", false);
            spineAnim.Complete += OnLandComplete;
            movement.SetDirection(Direction.NONE);

            ProCamera2DShake.Instance.Shake("EnemyDead");
        }

        private void OnLandComplete(TrackEntry track)
        {
            spineAnim.Complete -= OnLandComplete;
        }

        private IEnumerator<float> Flicker()
        {
            renderer = animation.skeletonAnimation.GetComponent<Renderer>();
            for (float i = 0; i < 2; i += Timing.DeltaTime)
            {
                yield return Timing.DeltaTime;
            }

            // Six slow toggles of 0.2 seconds are followed by ten fast toggles of 0.05 seconds.
            // Both counts are even, so the renderer ends in the state it started in.
            for (int i = 0; i < 6; i++)
            {
                if (renderer == null)
                    break;

                renderer.enabled = !renderer.enabled;
                yield return Timing.WaitForSeconds(0.2f);
            }

            for (int i = 0; i < 10; i++)
            {
                if (renderer == null)
                    break;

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
