/*
 * Chooses the boss's next attack from the previous one and sends onPunch, onGrab or onCharge; a
 * value outside the three cases sends nothing.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using MovementEffects;

namespace Solvorio.Gameplay
{
    [ActionCategory("Boss")]
    public class BossCheckHeroAction : CharacterFsmStateAction
    {

        public FsmEvent onPunch;
        public FsmEvent onCharge;
        public FsmEvent onGrab;

        [ObjectType(typeof(Boss1Attack))]
        public FsmEnum previousAttack;

        public override void OnEnter()
        {
            switch ((Boss1Attack) previousAttack.Value)
            {
                case Boss1Attack.Punch:
                    // The else-if test is a fresh roll, so after Punch the odds are 20% punch, 56%
                    // grab and 24% charge.
                    if (Random.Range(0, 100) < 20)
                    {
                        Fsm.Event(onPunch);
                    }
                    else if (Random.Range(0, 100) < 70)
                    {
                        Fsm.Event(onGrab);
                    }
                    else
                    {
                        Fsm.Event(onCharge);
                    }
                break;
                case Boss1Attack.Charge:
                    // After Charge the odds are 80% punch and 20% charge.
                    if (Random.Range(0, 100) < 80)
                    {
                        Fsm.Event(onPunch);
                    }
                    else
                    {
                        Fsm.Event(onCharge);
                    }
                break;
                case Boss1Attack.Grab:
                    // With the fresh second roll, the odds after Grab are 25% punch, 37.5% grab
                    // and 37.5% charge.
                    if (Random.Range(0, 100) < 25)
                    {
                        Fsm.Event(onPunch);
                    }
                    else if (Random.Range(0, 100) < 50)
                    {
                        Fsm.Event(onGrab);
                    }
                    else
                    {
                        Fsm.Event(onCharge);
                    }
                break;
            }
        }
    }
}
