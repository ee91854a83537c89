/*
 * Hides the boss by moving it to (-1000, -1000), waits two seconds, then sends one event from
 * actionType, chosen at random using the integer weights in actionProbability.
 */
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using MovementEffects;

namespace Solvorio.Gameplay
{
    [ActionCategory("Boss")]
    public class BossCheckHeroAction2 : CharacterFsmStateAction
    {
        public FsmEvent[] actionType;

        public int[] actionProbability;

        /// <summary>
        /// This holds the sum of all weights; when it is zero, the roll is 0 and no event is sent.
        /// </summary>
        int totalProbability = 0;
        [ObjectType(typeof(Boss2Attack))]
        public FsmEnum previousAttack;

        public override void Awake()
        {
            base.Awake();

            // The weights are turned into running totals in place, so actionProbability no longer
            // holds the inspector weights after Awake; it needs at least as many entries as
            // actionType.
            for (int i = 0; i < actionType.Length; i++)
            {
                int weight = actionProbability[i];
                actionProbability[i] += totalProbability;
                totalProbability += weight;
            }
        }

        public override void OnEnter()
        {
            unit.transform.position = new Vector3(-1000, -1000, 0);
            Timing.RunCoroutine(Hide());
        }

        IEnumerator<float> Hide()
        {
             for (float i = 0; i < 2; i += Time.deltaTime)
            {
                yield return Timing.DeltaTime;
            }
                    // The roll runs from 0 to total minus one, and the first running total
                    // above it wins. With 20, 50, 100, a roll of 20 picks the second event.
                    int probability = Random.Range(0, totalProbability);
                    for (int i = 0; i < actionType.Length; i++)
                    {
                        if (probability < actionProbability[i])
                        {
                            Fsm.Event(actionType[i]);
                            break;
                        }
                    }

        }

        
    }
}
