/*
 * Sends one of several FSM events from a single roll between 0 and 1: the first event whose
 * eventProbability entry exceeds the roll wins, so the entries work as rising cumulative bounds,
 * and the first event is the fallback.
 */
using UnityEngine;
using DG.Tweening;
using HutongGames.PlayMaker;
using MovementEffects;
using Spine.Unity;

namespace Solvorio.Gameplay
{
    [ActionCategory("Boss")]
    public class BossChargeWallCheck : CharacterFsmStateAction
    {
        public FsmEvent[] fsmEvent;
        public float[] eventProbability;
        public override void OnEnter()
        {

            float percentage = Random.Range(0f, 1f);

            for (int i = 0; i < fsmEvent.Length; i++)
            {
                if (percentage < eventProbability[i])
                {
                    Fsm.Event(fsmEvent[i]);
                    return;
                }
            }
            Fsm.Event(fsmEvent[0]);
        }
    }
}
