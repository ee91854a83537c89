/*
 * Waits countdownTime seconds after the state is entered, then raises onFinished. Leaving the
 * state earlier kills the timer, so the event is not sent.
 */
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
            StartCountdown();
        }

        private IEnumerator<float> Countdown()
        {
            // countdownTime is read once when the wait starts, so changing it later does not
            // affect a countdown that is already running.
            yield return Timing.WaitForSeconds(countdownTime.Value);

            Fsm.Event(onFinished);
        }

        private void StartCountdown()
        {
            currentCoroutine = Timing.RunCoroutine(Countdown());
        }

        public override void OnExit()
        {
            Timing.KillCoroutines(currentCoroutine);
        }
    }
}
