using System;
using System.Collections.Generic;
using MovementEffects;
using Spine;
using UnityEngine;

namespace Solvorio.Gameplay
{
	/// <summary>
	/// Plays a unit's attacks: the clip on track 0, the sound, and the hitbox for its window of the
	/// clip. One attack runs at a time; a new one cancels the one before.
	/// </summary>
	public class Attack : MonoBehaviour
	{
		[SerializeField]
		private Unit unit;

		private AttackInfo current;
		private Action onComplete;
		private CoroutineHandle hitWindow;

		private Spine.AnimationState SpineState
		{
			get { return unit.characterAnim.skeletonAnimation.state; }
		}

		public void PerformAttack(AttackInfo info, Action onComplete)
		{
			PerformAttack(info, string.Empty, onComplete);
		}

		/// <summary>
		/// Plays the attack's clip with the suffix added to its name, and calls onComplete when the
		/// clip ends.
		/// </summary>
		public void PerformAttack(AttackInfo info, string suffix, Action onComplete)
		{
			CancelAnimation();
			current = info;
			this.onComplete = onComplete;

			TrackEntry entry = SpineState.SetAnimation(0, info.animationName + suffix, false);
			SpineState.Complete += OnAttackComplete;
			AudioController.Play(info.soundID);

			float clipTime = entry.Animation.Duration / (entry.TimeScale * unit.characterAnim.skeletonAnimation.timeScale);
			hitWindow = Timing.RunCoroutine(HitWindow(info, clipTime));
		}

		public void PerformSpecialAttack(AttackInfo info, Action onComplete)
		{
			PerformAttack(info, onComplete);
		}

		/// <summary>
		/// The hitbox stays on until the attack is done; the attack's force moves the unit along
		/// its facing.
		/// </summary>
		public void PerformAirAttack(AttackInfo info, int facing)
		{
			CancelAnimation();
			current = info;
			SpineState.SetAnimation(0, info.animationName, true);
			AudioController.Play(info.soundID);
			unit.attackInfoHolder.ActivateAttack(info);
			unit.movement.AirAttackMovement(info.impactForce.x * facing, info.impactForce.y);
		}

		public void DoneAirAttack()
		{
			current = null;
		}

		/// <summary>
		/// The hitbox stays on, with no clip of its own, until DoneChargeAttack.
		/// </summary>
		public void PerformChargeAttack(AttackInfo info)
		{
			AudioController.Play(info.soundID);
			unit.attackInfoHolder.ActivateAttack(info);
		}

		public void DoneChargeAttack(AttackInfo info)
		{
			unit.attackInfoHolder.DectivateAttack(info);
		}

		/// <summary>
		/// Stops the running attack: its hitbox goes off and its onComplete is not called.
		/// </summary>
		public void CancelAnimation()
		{
			if (current == null)
			{
				return;
			}
			SpineState.Complete -= OnAttackComplete;
			Timing.KillCoroutines(hitWindow);
			unit.attackInfoHolder.DectivateAttack(current);
			current = null;
			onComplete = null;
		}

		private IEnumerator<float> HitWindow(AttackInfo info, float clipTime)
		{
			yield return Timing.WaitForSeconds(clipTime * info.startDuration);
			unit.attackInfoHolder.ActivateAttack(info);
			yield return Timing.WaitForSeconds(clipTime * (info.endDuration - info.startDuration));
			unit.attackInfoHolder.DectivateAttack(info);
		}

		private void OnAttackComplete(TrackEntry trackEntry)
		{
			Action callback = onComplete;
			CancelAnimation();
			if (callback != null)
			{
				callback();
			}
		}
	}
}
