/*
 * While the state is active, takes each hit reported through health.onHitE, applies the damage and
 * fires onDead or onHit. isOverride scales the damage. isThreshold holds onHit back until the
 * damage taken since entry reaches hitThreshold.
 */
using HutongGames.PlayMaker;
using MethodBase = System.Reflection.MethodBase;
using UnityEngine;

namespace Solvorio.Gameplay
{
 	[ActionCategory("Boss")]
 	public class BossHitAction : CharacterFsmStateAction   {

		public FsmEvent				 	onDead;
		public FsmEvent					onHit;
		public bool						isOverride;
 		public float					overrideMultiplier;
		public bool						isThreshold;
		public int						hitThreshold;

		private int						currentThreshold;
		public override void OnEnter ()
 		{
			 health.onHitE += OnHit;
			 currentThreshold = hitThreshold;
		}
		public override void OnExit ()
 		{
			 health.onHitE -= OnHit;
		}
		public override void OnUpdate()
		{
			base.OnUpdate();
			// In development builds, pressing N sends onDead without any damage.
			if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.N))
			{
				Fsm.Event(onDead);
			}
		}
		protected void OnHit(DamageInfo dmg, Vector3 damagePosition)
		{
			// Rounds down: overrideMultiplier 0.5 with damage 7 gives floor(3.5) = 3.
			int damageAmount = isOverride ? Mathf.FloorToInt(overrideMultiplier * dmg.damage) : dmg.damage;
			health.Damage(damageAmount);

			// Reset only in OnEnter. Once it reaches zero, every later hit in the same state fires
			// onHit.
			currentThreshold -= damageAmount;
			
 			if (health.IsDead)
 			{
				Fsm.Event(onDead);
			}
			else
			{
				AudioController.Play("hit");
				if (!isThreshold || currentThreshold <= 0)
				{
					Fsm.Event(onHit);
				}
			}
		}
 	}
 }
