/*
 * Throws the unit held by the grabber. OnEnter bumps an achievement counter and starts a coroutine
 * that releases both sides of the grab, picks a forward or backward throw from throwAttacks and
 * plays it. When the attack completes, the shared direction variable and movement are reset to
 * NONE and onPostGrab fires. A hit performs the same reset, cancels the animation and fires onHit.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using Spine;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
	[ActionCategory("Solvorio")]
	public class PlayerThrowAttack : CharacterFsmStateAction
	{
		[ObjectType(typeof(Direction))]
		public FsmEnum directionVar;
		public FsmEvent onHit;
		public FsmEvent onPostGrab;

		[UIHint(UIHint.Variable)]
		[ObjectType(typeof(DamageInfo))]
		public FsmObject damage;
		public FsmVector3 damagePosition;

		[UIHint(UIHint.Variable)]
		[ObjectType(typeof(GrabbableHitBox))]
		public FsmObject grabbedUnit;

		private GrabberHitbox grabber;

		private AttackInfoHolder attackInfoHolder{
			get{
				return unit.attackInfoHolder;
			}
		}

		public override void Awake ()
		{
			base.Awake ();
			grabber = unit.GetComponentInChildren <GrabberHitbox>();
		}

		public override void OnEnter ()
		{
			GPGSController.Instance.IncrementGPGS ("YOUR_ACHIEVEMENT_ID");
			Timing.RunCoroutine(Throw());
			health.onHitE += OnHit;
		}

		public override void OnExit(){
			health.onHitE -= OnHit;
		}

		protected void OnHit (DamageInfo dmg, Vector3 damagePosition){
			damage.Value = dmg;
			this.damagePosition.Value = damagePosition;
			unit.attack.CancelAnimation ();
			directionVar.Value = Direction.NONE;
			movement.SetDirection (Direction.NONE);
			Fsm.Event (onHit);
		}

		private IEnumerator<float> Throw(){
			grabber.Release();
			(grabbedUnit.Value as GrabbableHitBox).Released();
			unit.attack.PerformAttack (attackInfoHolder.throwAttacks[DetermineIndex()], OnAttackComplete);
			yield return Timing.DeltaTime;
		}

		private int DetermineIndex(){
			// Index 1 is chosen when facing right with direction LEFT, or facing left with
			// direction UP. The held unit is turned around, and both its hitbox container and this
			// unit's attack holder take FlipX from its new facing. For example, a held unit that
			// faced left now faces right, so both FlipX values become true.
			if (((unit.characterAnim.isFacingRight && (Direction)directionVar.Value == Direction.LEFT)) || 
				(!unit.characterAnim.isFacingRight && (Direction)directionVar.Value == Direction.UP)) {
				Unit grabUnit = (grabbedUnit.Value as GrabbableHitBox).unit;
				grabUnit.characterAnim.SetFacing (!grabUnit.characterAnim.isFacingRight);
				grabUnit.hitboxContainer.FlipX = grabUnit.characterAnim.isFacingRight;
				unit.attackInfoHolder.FlipX = grabUnit.characterAnim.isFacingRight;
				return 1;
			}
			return 0;
		}

		private void OnAttackComplete (){
			directionVar.Value = Direction.NONE;
			movement.SetDirection (Direction.NONE);
			Fsm.Event (onPostGrab);
		}
	}
}
