/*
 * Special-attack charge state. Entry resets the player's charge, loops 'special_charge', stops
 * movement and plays the start sound, switching to the loop sound after 0.2 seconds. Each frame
 * the elapsed time is turned into a level, and each newly reached level is reported to the player
 * with a sound. Releasing attack writes the level to chargeLevel and sends onSpecial for level 0
 * or above, or onCancel otherwise. Damage sends onHit, and exit stops the charge and the loop
 * sound.
 */
using System.Collections.Generic;

using MovementEffects;

using UnityEngine;

using HutongGames.PlayMaker;

using Solvorio.Controller;



namespace Solvorio.Gameplay { 

    [ActionCategory("Solvorio")]

    public class PlayerCharge : CharacterFsmStateAction {



		public float chargeTime;



		public FsmEvent onSpecial;

		public FsmEvent onHit;

		public FsmEvent onCancel;



		[UIHint(UIHint.Variable)]

		[ObjectType(typeof(DamageInfo))]

		public FsmObject damage;

		public FsmVector3 damagePosition;

		[UIHint(UIHint.Variable)]

		public FsmInt chargeLevel;



		private float time;



		private CoroutineHandle currentCoroutine;



		private int currentCharge;



		public override void OnEnter()

		{

			Player.Instance.ResetCharge();



			unit.health.onHitE += OnHit;



			unit.characterAnim.SetAnimation("special_charge", true);

			unit.movement.SetDirection(Direction.NONE);



			time = 0;

			// -1 means no level has been reached yet, which lets level 0 trigger the first
			// charge-up.
			currentCharge = -1;

			currentCoroutine = Timing.RunCoroutine(SoundDelay());



		}



		private IEnumerator<float> SoundDelay() {



			AudioController.Play("chargeStart");



			// Frame time accumulates until 0.2 seconds have passed, and then the loop sound
			// starts.
			for(float i = 0; i < 0.2f; i += Time.deltaTime) {



				yield return Timing.DeltaTime;



			}



			AudioController.Play("chargeLoop");

		}



		public override void OnExit()

		{

			Player.Instance.StopCharge();

			AudioController.Stop("chargeLoop");



			unit.health.onHitE -= OnHit;



			Timing.KillCoroutines(currentCoroutine);

		}



		private void OnHit(DamageInfo dmg, Vector3 damagePosition) {

			damage.Value = dmg;

			this.damagePosition.Value = damagePosition;



			Fsm.Event(onHit);

		}



		public override void OnUpdate()

		{

			// The charge is updated before the keys are read, so a release reads a time that
			// includes this frame.
			UpdateCharge();

			UpdateKeys();

		}



		private void UpdateKeys() {

			if (PlayerInput.GetKeyUp(InputActions.ATTACK)) {

				ProcessCharge();

			}

		}



		private void UpdateCharge() {

			time += Time.deltaTime;



			// The returned level is shifted down by one. A return of 0 gives -1, meaning not
			// charged, and 1 gives level 0.
			int level = Player.Instance.GetSpecialChargeLevel(time) - 1;

			if (level > currentCharge) {

				currentCharge = level;



				Player.Instance.FinishCharge(level);

				AudioController.Play("chargeUp");

			}

		}



		private void ProcessCharge() {

			int level = Player.Instance.GetSpecialChargeLevel(time) - 1;

			chargeLevel.Value = level;



			if (level >= 0) {

				Fsm.Event(onSpecial);

			} else {

				Fsm.Event(onCancel);

			}

		}

    }



}
