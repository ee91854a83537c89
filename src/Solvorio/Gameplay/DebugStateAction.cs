/*
 * Declares an empty state action that derives directly from FsmStateAction and has no behaviour of
 * its own.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Solvorio.Gameplay
{
    [ActionCategory("Solvorio")]
    public class DebugStateAction : FsmStateAction
    {

    }
}
