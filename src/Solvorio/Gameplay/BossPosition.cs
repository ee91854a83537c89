/*
 * Teleports the boss on entry to one position transform chosen at random. The positions come from
 * an IBossPosition2 child and are collected once in Awake. The chosen point's facing is then
 * applied to the sprite and both hitbox flips.
 */
using System;
using HutongGames.PlayMaker;
using MethodBase = System.Reflection.MethodBase;
using UnityEngine;
 
namespace Solvorio.Gameplay
{
 	[ActionCategory("Boss")]
 	public class BossPosition : CharacterFsmStateAction   {
 		
 		private BossPositionTransform[] bossPosition;
 		
 		public override void Awake ()
		{
			 base.Awake ();
			 bossPosition = unit.GetComponentInChildren<IBossPosition2>().GetPositionTransform();
		}
 		
 		public override void OnEnter ()
 		{
			// Integer Range excludes the max, so with 3 entries the index is 0, 1 or 2. The array
			// must not be empty.
			BossPositionTransform position = bossPosition[UnityEngine.Random.Range(0, bossPosition.Length)];
			unit.transform.position = position.GetPositionTransform().position;
			SetFacing(position.IsFacingRight());
		}
		
		protected void SetFacing(bool isRight)
		{
			animation.SetFacing(isRight);
			unit.hitboxContainer.FlipX = isRight;
			unit.attackInfoHolder.FlipX = isRight;
		}
		
 	}
 }
