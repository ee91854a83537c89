/*
 * Holds a grabbed unit for grabDuration, then turns around, throws it with a grab attack, and
 * fires onFinished when the throw animation completes. OnEnter starts GrabLoop, which plays the
 * grab animation, waits, starts the throw animation and runs Throw alongside it. Throw flips the
 * boss, its hitboxes and the grabbed hitbox, waits about 0.3 s, performs grabAttacks[attackID],
 * and ends that attack about 0.25 s later. OnThrowComplete then switches off all attacks before
 * leaving the state.
 */
using System.Collections;
using HutongGames.PlayMaker;
using MethodBase = System.Reflection.MethodBase;
using UnityEngine;

namespace Solvorio.Gameplay
{
 	[ActionCategory("Boss")]
 	public class BossGrab : CharacterFsmStateAction   {
 		public int                      attackID;
 		public string                   grabAnim;
		public string					grabSound;
 		public string                   throwAnim;
        public string                   throwSound;
        public float                    grabDuration;
 		public FsmEvent                 onFinished;
		/// <summary>
		/// Filled by the FSM. Throw casts the value to GrabbableHitBox, so it must hold one by the
		/// time the throw starts.
		/// </summary>
		[UIHint (UIHint.Variable)]
		[ObjectType (typeof (GrabbableHitBox))]
		public FsmObject grabbedUnit;

		private GrabberHitbox grabber;
		private AttackInfoHolder attackInfoHolder {
			get { return unit.attackInfoHolder; }
		}
		private Spine.AnimationState spineAnim
		{
			get { return unit.characterAnim.skeletonAnimation.state; }
		}
  		public override void Awake ()
  		{
  			base.Awake ();
			 grabber = unit.GetComponentInChildren<GrabberHitbox>();
 		}
  		
 		public override void OnEnter ()
 		{
 			movement.SetDirection(Direction.NONE);
 			StartCoroutine(GrabLoop());
			AudioController.Play(grabSound);
		}

		IEnumerator GrabLoop() {
			spineAnim.SetAnimation(0, grabAnim, true);
			yield return new WaitForSeconds(grabDuration);
			// Attached before the throw animation starts so its completion is caught.
			spineAnim.Complete += OnThrowComplete;		
			spineAnim.SetAnimation(0, throwAnim, false);
			StartCoroutine(Throw());
		}
		protected void OnThrowComplete(Spine.TrackEntry track)
		{
			spineAnim.Complete -= OnThrowComplete;
			attackInfoHolder.DeactivateAllAttacks();	
			Fsm.Event(onFinished);
		}
 		
 		IEnumerator Throw ()
 		{
 			// Facing is inverted first, and both flips then read the new value so the hitboxes
 			// match the turned sprite.
 			animation.SetFacing(!animation.isFacingRight);
 			unit.hitboxContainer.FlipX = animation.isFacingRight;
 			unit.attackInfoHolder.FlipX = animation.isFacingRight;
			 ((GrabbableHitBox)grabbedUnit.Value).FlipFace();
			 // Accumulates frame time: at 60 fps about 18 frames pass before the attack fires.
			 for (float i = 0; i < 0.3f; i = i + Time.deltaTime)
			 {
				 yield return null;
			 }
			AudioController.Play(throwSound);
 			unit.attack.PerformChargeAttack(attackInfoHolder.grabAttacks[attackID]);
			for (float i = 0; i < 0.25f; i = i + Time.deltaTime)
			{
				yield return null;
			}
			// Ends the same attack entry that was performed above.
			unit.attack.DoneChargeAttack(attackInfoHolder.grabAttacks[attackID]);
 		}
 	}
 }
