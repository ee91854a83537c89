/*
 * Sound category: SFX at value 0 or Music at value 1.
 */
using UnityEngine;

public enum SoundType {
    SFX,
    Music
}
