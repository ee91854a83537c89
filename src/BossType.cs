/*
 * Three boss variants, Boss1 through Boss3, with values 0 to 2.
 */
using UnityEngine;

public enum BossType {
    Boss1,
    Boss2,
    Boss3
}
