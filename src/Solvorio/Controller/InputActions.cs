/*
 * Input actions, with NONE at 0, then jump, attack, shoot and switch.
 */
namespace Solvorio.Controller {
    public enum InputActions {
        NONE,
        JUMP,
        ATTACK,
        SHOOT,
        SWITCH
    }
}
