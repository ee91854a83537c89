using UnityEngine;

namespace Bedivere.FSM
{

    /// <summary>
    /// Enumerator that indicates why the current state was changed.
    /// </summary>
    public enum TransitionCause
    {
        /// <summary>
        /// The state was replaced via FSM.GotoState(System.String, System.Object)
        /// </summary>
        GoTo,
        /// <summary>
        /// The state was being replaced because a push to the FSM state stack, via FSM.Push(System.String,System.Object)
        /// </summary>
        Push,
        /// <summary>
        /// The state is being replaced because the current state signaled a PopDone object via IBFSMState.OnExit(TransitionCause).
        /// </summary>
        Pop,
    }

}
