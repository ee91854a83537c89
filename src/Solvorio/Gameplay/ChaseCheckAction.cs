/*
 * Watches for the player while the state is active and raises onChase once the player is close
 * enough. The check reads chase height and range from an IEnemyPatrol component on the movement
 * object. It runs immediately on entry and repeats every half second until it fires or the state
 * exits.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using HutongGames.PlayMaker;


namespace Solvorio.Gameplay
{
    [ActionCategory("Solvorio")]
    public class ChaseCheckAction : CharacterFsmStateAction
    {
        public FsmEvent onChase;

        private CoroutineHandle currentCoroutine;
        private Transform target;
        private IEnemyPatrol patrolData;

        public override void Awake()
        {
            base.Awake();

            target = Player.Instance.transform;
            patrolData = movement.GetComponent<IEnemyPatrol>();
        }

        public override void OnEnter()
        {
            StartChaseCheck();
        }

        /// <summary>
        /// Polls every 0.5 seconds by starting a fresh coroutine and storing its handle, so OnExit
        /// kills the one that is live; the check that raises the event ends there.
        /// </summary>
        private IEnumerator<float> ChaseCheck()
        {
            if (movement == null || movement.transform == null)
                yield break;

            if (target == null)
                Awake();

            // Both conditions must hold: the vertical gap is below GetChaseHeight, and the squared
            // distance is below GetChaseRange. Because the range is compared against distance
            // squared, a range of 25 triggers within 5 units.
            if (Mathf.Abs((target.position - movement.transform.position).y) < patrolData.GetChaseHeight())
                if ((target.position - movement.transform.position).sqrMagnitude < patrolData.GetChaseRange())
                    {
                        Fsm.Event(onChase);
                        yield break;
                    }

            yield return Timing.WaitForSeconds(0.5f);
            currentCoroutine = Timing.RunCoroutine(ChaseCheck());
        }

        private void StartChaseCheck()
        {
            currentCoroutine = Timing.RunCoroutine(ChaseCheck());
        }

        public override void OnExit()
        {
            Timing.KillCoroutines(currentCoroutine);
        }
    }
}
