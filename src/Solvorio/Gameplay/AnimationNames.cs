/*
 * Lowercase animation identifiers; calling ToString on a member returns its exact name, such as
 * jump_down.
 */
using UnityEngine;

namespace Solvorio.Gameplay {
    public enum AnimationNames {
        dead,
        grab,
        grabbed,
        hit,
        idle,
        jump_down,
        jump_land,
        jump_up,
        kick,
        punch,
        run,
        shoot
    }
}
