/*
 * Sends one event from actionType on entry, picked using the integer weights in actionProbability,
 * which Awake turns into running totals in place.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using MovementEffects;

namespace Solvorio.Gameplay
{
    [ActionCategory("Boss")]
    public class BossCheckHeroAction3 : CharacterFsmStateAction
    {
        public FsmEvent[] actionType;

        public int[] actionProbability;

        /// <summary>
        /// This stays 0, and no event is sent, when every weight is 0.
        /// </summary>
        int totalProbability = 0;

        public override void Awake()
        {
            base.Awake();

            for (int i = 0; i < actionType.Length; i++)
            {
                // For example, weights 1 and 3 become 1 and 4 with a total of 4, so a roll of 0
                // gives the first event and rolls of 1 to 3 give the second.
                int weight = actionProbability[i];
                actionProbability[i] += totalProbability;
                totalProbability += weight;
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // The roll runs from 0 to total minus one, and the first running total above it
            // wins.
            int probability = UnityEngine.Random.Range(0, totalProbability);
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
