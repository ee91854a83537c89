/*
 * Sets the unit's movement gravity to the configured value when the state is entered; nothing is
 * restored on exit.
 */
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory("Boss")]
    public class SetUnitGravity : CharacterFsmStateAction
    {
        public float gravity;

        public override void OnEnter()
        {
            base.OnEnter();
            unit.movement.SetGravity(gravity);
        }
    }
}
