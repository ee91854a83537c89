/*
 * Dialog speakers are numbered from 0, with None at -1 and Count equal to 8, the number of
 * speakers.
 */
using UnityEngine;

public enum DialogCharacter {
    None = -1,
    Solvorio,
    Chika,
    Minion,
    Boss1,
    Boss2,
    Boss3,
    ChikaPhone,
    Kids,
    Count
}
