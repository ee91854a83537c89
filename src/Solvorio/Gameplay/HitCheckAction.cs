/*
 * Sorts incoming hits by damage type while the state is active. Damage and position are always
 * stored first. Types in hitType send onHit for another state to handle. Types in processedType
 * are applied here, with a 0.2 time stop and a "hit" sound, and send onDead if the unit died. Any
 * other type only updates the stored values.
 */
using MovementEffects;
using HutongGames.PlayMaker;
using UnityEngine;
using Solvorio.Physics;

namespace Solvorio.Gameplay
{
	[ActionCategory ("Solvorio")]
	public class HitCheckAction : CharacterFsmStateAction
	{
		public FsmEvent onHit;
		public FsmEvent onDead;

		public DamageType[] hitType;
		public DamageType[] processedType;

		[UIHint (UIHint.Variable)]
		[ObjectType (typeof(DamageInfo))]
		public FsmObject damage;
		public FsmVector3 damagePosition;

		public override void OnEnter ()
		{
			health.onHitE += OnHit;
		}

		public override void OnExit ()
		{
			health.onHitE -= OnHit;

		}

		protected void OnHit (DamageInfo dmg, Vector3 damagePosition)
		{
			damage.Value = dmg;
			this.damagePosition.Value = damagePosition;
			// hitType is checked first, so a type listed in both arrays takes the onHit path and
			// is never applied here.
			for (int i = 0; i < hitType.Length; i++) {
				if (dmg.damageType == hitType [i]) {
					Fsm.Event (onHit);
					return;
				}
			}

			for (int i = 0; i < processedType.Length; i++) {
				if (dmg.damageType == processedType [i]) {
					health.Damage (dmg.damage);
					TimeManager.Instance.TriggerTimeStop (0.2f);
					AudioController.Play ("hit");

					// onDead is sent only when this hit leaves the unit dead; otherwise the state
					// stays as it is.
					if (health.IsDead) {
						Fsm.Event (onDead);
					}
					return;
				}
			}
		}
	}
}
