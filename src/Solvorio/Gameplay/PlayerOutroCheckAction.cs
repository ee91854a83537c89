/*
 * Polls the gameplay controller each frame and fires onOutro once the game state is Finish. It
 * keeps firing until the FSM leaves this state.
 */
using UnityEngine;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay{
	[ActionCategory("Solvorio")]
	public class PlayerOutroCheckAction: CharacterFsmStateAction{
		public FsmEvent onOutro;

		public override void OnUpdate(){
			base.OnUpdate ();
			if (GameplayController.Instance.gameState == GameplayController.GameState.Finish) {
				Fsm.Event(onOutro);
			}
		}
	}
}
