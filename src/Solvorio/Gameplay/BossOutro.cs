/*
 * Plays the boss death. It slows time to a tenth, announces the death, switches off colliders, and
 * throws the boss away from the player. It then runs hit_drop_start, hit_drop_loop and
 * hit_drop_land before looping anim. OnLoop waits for ground with a cap. OnFinished restores
 * normal time, waits two seconds, freezes time while a dialog runs, then reports the level
 * finished. No FSM event is sent.
 */
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using Spine;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using AnimationState = Spine.AnimationState;
using TrackEntry = Spine.TrackEntry;
using HutongGames.PlayMaker;
using MethodBase = System.Reflection.MethodBase;

namespace Solvorio.Gameplay
{
 	[ActionCategory("Boss")]
 	public class BossOutro : CharacterFsmStateAction
 	{
 		public string                   anim;

 		private Spine.AnimationState spineAnim
		{
			get { return unit.characterAnim.skeletonAnimation.state; }
		}

		public override void OnEnter()
		{
			Time.timeScale = 0.1f;
			GameplayEventsManager.OnBossDead();
			AudioController.Play("bossDie");
			hitboxContainer.SetActiveColliders(false);
			movement.SetDirection(Direction.NONE);
			bool isRight = Player.Instance.transform.position.x > movement.GetPositionX();
			animation.SetFacing(isRight);
			unit.hitboxContainer.FlipX = isRight;
			unit.attackInfoHolder.FlipX = isRight;
			// Launched away from the player: with the player on the right, the velocity is (-20,
			// 5, 0).
			movement.ForceToAir(new Vector3(isRight ? -20 : 20, 5f, 0));
			spineAnim.Complete += OnStartComplete;
			spineAnim.SetAnimation(0, "hit_drop_start", false);
		}
		
 		private void OnStartComplete(TrackEntry track)
		{
			spineAnim.Complete -= OnStartComplete;
			spineAnim.SetAnimation(0, "hit_drop_loop", true);
			
			Timing.RunCoroutine(OnLoop());
		}
		
		private IEnumerator<float> OnLoop()
		{
			// Two frames pass before the ground check, giving ForceToAir time to lift the unit off
			// the floor first.
			yield return Timing.DeltaTime;
			yield return Timing.DeltaTime;

			float i = 0;
			while (!unit.movement.IsGrounded)
			{
				yield return Timing.DeltaTime;
				i+= Timing.DeltaTime;
				// Caps the wait at 5 of accumulated Timing.DeltaTime, so the landing plays even if
				// ground is never reported.
				if (i >= 5f)
				{
					break;
				}
			}
			AudioController.Play("fallLand");
			spineAnim.SetAnimation(0, "hit_drop_land", false);
			// Attached after SetAnimation; the handler is attached in the same call, before the
			// animation can complete.
			spineAnim.Complete += OnLandComplete;
			movement.SetDirection(Direction.NONE);
			ProCamera2DShake.Instance.Shake("EnemyDead");
		}
		private void OnLandComplete(TrackEntry track)
		{
			spineAnim.Complete -= OnLandComplete;
			movement.SetDirection(Direction.NONE);
			spineAnim.SetAnimation(0, anim, true);
			Timing.RunCoroutine(OnFinished());
		}

		private IEnumerator<float> OnFinished()
		{
			// Normal time is restored here, so the two-second wait below runs at full speed.
			Time.timeScale = 1f;
			for (float i = 0; i < 2; i += Timing.DeltaTime)
			{
				yield return Timing.DeltaTime;
			}

			// If a dialog is showing, time is frozen until it closes, then set back to 1.
			if (DialogController.Instance.IsDialog(false))
			{
				Time.timeScale = 0f;
				
				while( DialogController.Instance.IsDialog() ) {
					yield return 0;
				}

				Time.timeScale = 1f;
			}

			GameplayEventsManager.OnFinish();
			GameplayEventsManager.OnSetActiveFinish(true);
		}
 	}
}
