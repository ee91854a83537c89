/*
 * Four game states, with None at value 0 as the default, then Play, Pause and GameOver.
 */
using UnityEngine;

public enum ChaseGameState {
    None,
    Play,
    Pause,
    GameOver,
}
