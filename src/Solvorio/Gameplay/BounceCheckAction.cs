/*
 * Declares an empty Solvorio state action that adds no behaviour to CharacterFsmStateAction.
 */
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory("Solvorio")]
    public class BounceCheckAction : CharacterFsmStateAction
    {

    }
}
