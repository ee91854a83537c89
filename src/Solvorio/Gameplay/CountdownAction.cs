using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory("Solvorio")]
    public class CountdownAction : CharacterFsmStateAction
    {
        public FsmEvent onFinished;
        public FsmFloat countdownTime;
        private CoroutineHandle currentCoroutine;

        public override void OnEnter()
        {
            StartPatrolCountdown();
        }

        private IEnumerator<float> PatrolCountdown()
        {
            yield return Timing.WaitForSeconds(countdownTime.Value);

            Fsm.Event(onFinished);
        }

        private void StartPatrolCountdown()
        {
            currentCoroutine = Timing.RunCoroutine(PatrolCountdown());
        }

        public override void OnExit()
        {
            Timing.KillCoroutines(currentCoroutine);
        }
    }
}
