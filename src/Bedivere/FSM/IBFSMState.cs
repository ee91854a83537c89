/*
 * FSM state hooks: entry gets the previous state, custom data and cause; exit gets the cause.
 */
using UnityEngine;

namespace Bedivere.FSM
{
    public interface IBFSMState
    {
        void OnEnter(IBFSMState previous, object customData, TransitionCause cause);
        void OnExit(TransitionCause cause);
    }
}
