/*
 * PlayMaker action that switches off every attack object, then turns on only the chosen one for a
 * window within the animation. The action finishes when that window closes.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using System.Collections;

namespace ZalvaRix{
	[ActionCategory(ActionCategory.GUI)]
	public class ActivateAttackAction: FsmStateAction{
		public Solvorio.Gameplay.AttackInfo[] attacks;
		public FsmInt index;
		public FsmFloat animationDuration;

		public override void Reset(){
			index = null;
			animationDuration = null;
		}

		public override void OnEnter(){
			for (int i = 0; i < attacks.Length; i++) {
				attacks [i].gameObject.SetActive (false);
			}

			// index is 1-based, so a value of 1 selects attacks[0].
			StartCoroutine (ActivateAttack (attacks[index.Value - 1], animationDuration.Value));
		}

		/// <summary>
		/// startDuration and endDuration are fractions of animationDuration. With 2 s, 0.25 and
		/// 0.75, the attack is active from 0.5 s to 1.5 s. Both waits use scaled time.
		/// </summary>
		private IEnumerator ActivateAttack(Solvorio.Gameplay.AttackInfo attack, float animationDuration){
			yield return new WaitForSeconds (animationDuration * attack.startDuration);
			attack.gameObject.SetActive (true);
			yield return new WaitForSeconds (animationDuration * attack.endDuration - animationDuration * attack.startDuration);
			attack.gameObject.SetActive (false);
			Finish ();
		}
	}
}
